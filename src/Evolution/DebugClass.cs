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
        Collision,

        // Categories the game parts log under. The name becomes the CSS class of the entry in
        // the HTML log file, so each is a member of its own.
        ERROR,
        Warning,
        TEST_LOG,
        Debug
    }
}
