namespace Evolution
{
    /// <summary>
    /// Lifecycle states of an action.
    /// </summary>
    public enum ActionState
    {
        Started,
        Stopped,
        Paused,
        Continued,
        Cancelled,
        Exclusive
    }
}
