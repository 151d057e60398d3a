using System;

/// <summary>
/// Defines a transition between two states.
/// </summary>
public class StateTransition
{
    private Action<Action> _transition;
    private Action _transitionCompleted;

    /// <summary>
    /// Initializes a new state transition between two states. Allows attaching an optional transition.
    /// </summary>
    /// <param name="initialState">The state to transition from</param>
    /// <param name="nextState">The state to transition to</param>
    /// <param name="transition">An optional transition given that the state transition does "something", such as a linear transition</param>
    public StateTransition(State initialState, State nextState, Action<Action> transition = null)
    {
        InitialState = initialState;
        NextState = nextState;

        // A null transition leaves the delegate null, which makes Invoke fall back to raising
        // TransitionCompleted directly.
        Transition += transition;
    }

    /// <summary>
    /// Optional: An action that defines an animated transition between two states
    /// by passing an action callback "TransitionCompleted", that is to be called
    /// when the transition finishes. If not set, the transition completed action is
    /// being called.
    /// </summary>
    public event Action<Action> Transition
    {
        add
        {
            _transition += value;
        }
        remove
        {
            _transition -= value;
        }

    }

    /// <summary>
    /// The event that is raised if a transition is being invoked together
    /// with "TransitionCompleted" as an argument. This event is also automatically
    /// raised if not transition (action) is set.
    /// </summary>
    public event Action TransitionCompleted
    {
        add
        {
            _transitionCompleted += value;
        }
        remove
        {
            _transitionCompleted -= value;
        }
    }

    /// <summary>
    /// Gets the state where the transition comes from
    /// </summary>
    public State InitialState { get; private set; }

    /// <summary>
    /// Gets the state to which to transition to
    /// </summary>
    public State NextState { get; private set; }

    /// <summary>
    /// Gets the hash code for a two states.
    /// </summary>
    public static int GetHashCode(State initialState, State nextState)
    {
        // The key mixes both IDs, but different state pairs can produce the same value. For IDs 1
        // and 8 the key is 16, and so is it for IDs 2 and 0, so such pairs would share a
        // dictionary entry.
        return initialState.ID * 8 + nextState.ID;
    }

    /// <summary>
    /// With a transition set, completion depends on that transition calling the callback it is
    /// given. Without one, TransitionCompleted must have a subscriber, or invoking a null delegate
    /// throws.
    /// </summary>
    public void Invoke()
    {
        if (_transition != null)
            _transition(_transitionCompleted);
        else
            _transitionCompleted();
    }
}
