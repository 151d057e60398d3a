namespace Evolution
{
    /// <summary>
    /// How one team regards another.
    /// </summary>
    public enum TeamRelationship
    {
        Neutral,
        Allied,
        Enemy
    }
}
