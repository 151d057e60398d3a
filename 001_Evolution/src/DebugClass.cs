namespace Evolution
{
    /// <summary>
    /// Categories used to group debug output.
    /// </summary>
    public enum DebugClass
    {
        AI,
        UI,
        MISC,
        IAP,
        Collision
    }
}
