using System;

/// <summary>
/// Wrapper class around an Action. Provides an associated ID and logic hook to perform logic on enter, update and exit.
/// </summary>
public class State
{
    private readonly Action _enter;
    private readonly Action _exit;
    private readonly Action _update;

    /// <summary>
    /// Instantiates a state with a method to invoke on enter, exit and update
    /// </summary>
    public State(Action enter, Action update, Action exit)
    {
        // The ID comes from hashing a new Guid, so two states can share an ID, though that is
        // unlikely.
        ID = Guid.NewGuid().GetHashCode();
        
        _enter = enter;
        _update = update;
        _exit = exit;
    }

    /// <summary>
    /// Gets the unique identifier of this state (auto-generated on instantiating)
    /// </summary>
    public int ID { get; private set; }

    /// <summary>
    /// Invoke's the "logic" called upon on entering the state
    /// </summary>
    public void DoEnter()
    {
        // Every hook is optional; a null action makes the call do nothing.
        if (_enter != null)
            _enter();
    }

    /// <summary>
    /// Invoke's the "logic" called every frame while in the state
    /// </summary>
    public void DoUpdate()
    {
        if (_update != null)
            _update();
    }

    /// <summary>
    /// Invoke's the "logic" called upon on exiting the state
    /// </summary>
    public void DoExit()
    {
        if (_exit != null)
            _exit();
    }
}
