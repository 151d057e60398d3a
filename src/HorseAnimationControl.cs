/*
 * Drives the horse's Animator from its motor and mount state, and cycles through idle variations.
 * Each frame it reads the current state on layer 0 and pushes speed, direction and the mounting
 * flag. It then either counts time in an idle state or, in locomotion, sets the idle variation
 * back to 1.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(Horse))]
public class HorseAnimationControl : MonoBehaviour
{   
    private Horse _horse;
    private CharacterMotor _motor;

    private Animator _animator;
    private AnimatorStateInfo _animatorState;

    private float _curIdleDelayTime;
    private float _changeIdleDelay;

    #region Unity Methods
    void Start()
    {
        _animator = GetComponent<Animator>();
        _horse = GetComponent<Horse>();
        _motor = GetComponent<CharacterMotor>();
        _changeIdleDelay = _animator.GetCurrentAnimatorStateInfo(0).length;
    }	
	
	void Update ()
    {
	   _animatorState = _animator.GetCurrentAnimatorStateInfo(0);
       UpdateParameters();

       HandleIdleState();
       HandleLocomotionState();
	}
    #endregion

    #region States
    /// <summary>
    /// Updates the macro animator parameters based on the character motor/state.
    /// </summary>
    void UpdateParameters()
    {
        _animator.SetFloat(AnimationHashIDs.SpeedFloat, _motor.SpeedNormalized);
        _animator.SetBool(AnimationHashIDs.HorseIsBeingMountedBool, _horse.IsBeingMounted);
        _animator.SetFloat(AnimationHashIDs.DirectionFloat, _motor.Direction);
        _animator.SetBool(AnimationHashIDs.HorseIsDeadBool, false);
    }

    void HandleIdleState()
    {
        if (_animatorState.nameHash != AnimationHashIDs.HorseIdleAState
            && _animatorState.nameHash != AnimationHashIDs.HorseIdleBState)
        {
            return;
        }

        // Read again on every idle frame so the wait matches whichever idle clip is playing; with
        // a 2 s clip, a new variation is picked after about 2 s.
        _changeIdleDelay = _animator.GetCurrentAnimatorStateInfo(0).length;
               
        _curIdleDelayTime += Time.deltaTime;

		if(_curIdleDelayTime < _changeIdleDelay)
			return;
		
		// The integer Range excludes its upper bound, so the result is 0 or 1.
		int variation = UnityEngine.Random.Range(0, 2);
       
        _animator.SetInteger(AnimationHashIDs.HorseIdleVariationInt, variation);

        _curIdleDelayTime = 0.0f;
    }

    private void HandleLocomotionState()
    {
        if (_animatorState.nameHash != AnimationHashIDs.HorseLocoState)
        {            
            return;
        }

        if(!_animator.IsInTransition(0))
        {
            // Resetting the timer here means that a return to idle starts a full wait before the
            // next random pick.
            _animator.SetInteger(AnimationHashIDs.HorseIdleVariationInt, 1);
            _curIdleDelayTime = 0.0f;
        }
    }

    #endregion
}
