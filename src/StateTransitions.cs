using System.Collections.Generic;

/// <summary>
/// Provides a list interface for binding state transitions.
/// </summary>
public class StateTransitions : Dictionary<int, StateTransition>
{
    /// <summary>
    /// Gets or sets a transition that is associated between two states
    /// </summary>
    public StateTransition this[State initialState, State nextState]
    {
        get
        {
            var hash = StateTransition.GetHashCode(initialState, nextState);
            // A missing pair returns null instead of throwing.
            return this.ContainsKey(hash) ? base[hash] : default(StateTransition);
        }

        set
        {
            // The setter replaces any transition already stored under the same key.
            base[StateTransition.GetHashCode(initialState, nextState)] = value;
        }
    }

    /// <summary>
    /// Adds a state transition, keyed by its initial and next state
    /// </summary>
    public void Add(StateTransition transition)
    {
        // Unlike the indexer, this throws when a transition with the same key already exists.
        base.Add(StateTransition.GetHashCode(transition.InitialState, transition.NextState), transition);
    }
}
