namespace Evolution
{
    /// <summary>
    /// How one team regards another.
    /// </summary>
    public enum TeamRelationship
    {
        Neutral,
        Allied,
        Enemy,

        // The same relationships under the names the AI and Teams use; never turned into
        // strings, and Team's setter accepts them (Enum.IsDefined checks the value).
        Friendly = Allied,
        Hostile = Enemy
    }
}
