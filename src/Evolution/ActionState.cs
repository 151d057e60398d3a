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
        Exclusive,
        // The names the parts send and read: a state of its own, or the declared state it means
        // where a reader of that name hears a sender of the declared one.
        Start,
        Stop,
        Pause,
        Resume,
        End,
        On,
        Off,
        Enter,
        Exit,
        Inside,
        Outside,
        Update,
        Once,
        Execute,
        Init,
        Request,
        Active,
        Triggered,
        TriggeredOn,
        TriggeredOff,
        Finish,
        Finished,
        Ended,
        NONE,
        NotSet = Started,
        START = Started,
        STARTING = Started,
        STOPPED = Stopped,
        END = Stopped,
        Completed = Stopped,
        HasTakenPlace = Stopped,
        Done = Stopped,
        STOPPING = Cancelled
    }
}
