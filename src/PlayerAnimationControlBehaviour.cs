/*
 * Syncs the Animator each frame with the character's motor and its jump and driver state, and
 * clears one-shot Bool parameters once their target state is reached. Update reads the state of
 * layer 0 (base) and layer 1 (combat) and writes Speed and Direction. It raises JumpBool from Idle
 * or Locomotion while a jump is requested, then clears JumpBool and IsInJumpMode once the Jump
 * state is entered, so each request yields one jump.
 */
using UnityEngine;

public class PlayerAnimationControlBehaviour : MonoBehaviour {

    private Animator _animator;
    /// <summary>
    /// Snapshots taken at the top of Update; the Handle methods compare against these instead of
    /// querying the Animator again.
    /// </summary>
    private AnimatorStateInfo _combatLayerState, _curBaseLayerState;
    private PlayerCharacterExtensions _playerCharacterExtension;
    private CharacterMotor _motor;
	
    private bool jump;
	void Start () {
        _animator = GetComponent<Animator>();
        _playerCharacterExtension = GetComponent<PlayerCharacterExtensions>();
        _motor = GetComponent<CharacterMotor>();
	}
	
	// Update is called once per frame
	void Update () {
        _curBaseLayerState = _animator.GetCurrentAnimatorStateInfo(0);
        _combatLayerState = _animator.GetCurrentAnimatorStateInfo(1);

        UpdateParameters();
        HandleLocomotionState(jump);
        HandleIdleState(jump);
        HandleJumpState();
        HandleShootState();


    }

    void UpdateParameters()
    {
        // Speed is not written while IsDriver is true, so the animator keeps its last value.
        if (_playerCharacterExtension.IsDriver == false)
            _animator.SetFloat(AnimationHashIDs.SpeedFloat, _motor.SpeedNormalized);

        _animator.SetFloat(AnimationHashIDs.DirectionFloat, _motor.Direction);

        jump = _playerCharacterExtension.IsInJumpMode;
    }

    void HandleShootState()
    {
        if (!_animator.GetBool(AnimationHashIDs.FireBool))
            return;

        if(_curBaseLayerState.nameHash == AnimationHashIDs.SpearThrowState 
            || _curBaseLayerState.nameHash == AnimationHashIDs.TomahawkThrowState
            || _curBaseLayerState.nameHash == AnimationHashIDs.BowFireState)
        {
            // FireBool is cleared only once a throw or fire state is the settled current state,
            // not while the base layer is still blending into it.
            if (_animator.IsInTransition(0) == false)
                _animator.SetBool(AnimationHashIDs.FireBool, false);
        }
    }

    void HandleCombatModeState()
    {
        if (_playerCharacterExtension.State == Evolution.IndianHunter.Character.CharacterState.Combat)
        {
        }
    }

    void HandleTomahawkEquippedState()
    {
        // Polls the keyboard directly while the combat layer is in TomahawkAim: releasing Space
        // clears TomahawkIdle and pressing Return sets Fire.
        if (_combatLayerState.nameHash == AnimationHashIDs.TomahawkAimState)
        {
            Debug.Log("In tomahawk equipped state");
            if (Input.GetKeyUp(KeyCode.Space))
            {
                Debug.Log("Unequip tomahawk");
                _animator.SetBool("TomahawkIdle", false);
            }
            if (Input.GetKeyDown(KeyCode.Return))
            {
                Debug.Log("Shooting with tomahawk");
                _animator.SetBool("Fire", true);
            }
        }
    }

    void HandleJumpState()
    {
        // Clearing both the Bool and IsInJumpMode here stops Idle and Locomotion from raising
        // JumpBool again on the next frame.
        if (_curBaseLayerState.nameHash == AnimationHashIDs.JumpState && _animator.IsInTransition(0) == false)
        {
            _animator.SetBool(AnimationHashIDs.JumpBool, false);
            _playerCharacterExtension.IsInJumpMode = false;
        }
    }

    void HandleIdleState(bool jump)
    {
        if(_curBaseLayerState.nameHash == AnimationHashIDs.IdleState && jump)
        {
            _animator.SetBool(AnimationHashIDs.JumpBool, true);
        }
    }

    void HandleLocomotionState(bool jump)
    {
        if (_curBaseLayerState.nameHash == AnimationHashIDs.LocomotionState && jump)
        {
            _animator.SetBool(AnimationHashIDs.JumpBool, true);            
        }
    }
}
