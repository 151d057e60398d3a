/*
 * Moves between states only through transitions looked up in a StateTransitions table. ChangeState
 * subscribes to the found transition and invokes it. Until it completes, Update skips DoUpdate and
 * further ChangeState calls are ignored. Completion exits the old state, enters the transition's
 * NextState, then notifies StateChanged listeners.
 */
using System;

public class FiniteStateMachine
{
    StateTransitions _stateTransitions;
    bool _isInTransition = false;

	public FiniteStateMachine( State initialState, StateTransitions transitions)
	{

		_activeState = initialState;
        _stateTransitions = transitions;
	}

	public event Action<State> StateChanged
	{
		add
		{ 
			_stateChanged += value;
		}

		remove
		{ 
			_stateChanged -= value;
		}
	}

    State _activeState;
    public State ActiveState
    {
        get
        {
            return _activeState;
        }
    }
	
	StateTransition _transition;
	public void ChangeState( State nextState)
	{
        // Requests made while a transition runs are dropped, not queued.
        if (_isInTransition)
        {
			return;
		}

        if (nextState == _activeState)
        {
			return;
		}

		StateTransition stateTransition = _stateTransitions[_activeState, nextState];
        if (stateTransition == null)
        {
			UnityEngine.Debug.Log("FINITESTATEMACHINE: Could not find transition for " + _activeState + " to " + nextState);
            return;
		}

        _transition = stateTransition;
		_transition.TransitionCompleted += OnTransitionCompleted;
      
		_isInTransition = true;
		_transition.Invoke();
	}

	public void Update()
	{
		if( !_isInTransition)
		{
			_activeState.DoUpdate();
		}
	}

	void OnTransitionCompleted()
	{
        _activeState.DoExit();
        _activeState = _transition.NextState;
		// ChangeState subscribes on every call, so without this a later run of the same transition
		// object would call this handler twice.
		_transition.TransitionCompleted -= OnTransitionCompleted;

        _activeState.DoEnter();
		_isInTransition = false;

		if( _stateChanged != null)
		{
            _stateChanged(_activeState);
		}
	}

	Action<State> _stateChanged;
}
