/*
 * Drives the player through the character controller on each physics step while grounded. The
 * motor turns toward the intended direction and moves forward at the speed from Settings. In
 * combat state, negative forward input makes the character back up instead of turning around. Move
 * flags the animator's walk-backwards bool before passing input to the base motor. Start must run
 * before FixedUpdate or Move, since both use the cached player and animator components.
 */
using UnityEngine;
using Evolution;
using Evolution.IndianHunter.Character;

public class PlayerCharacterMotor : CharacterMotor
{
    private bool isInCombatMode = false;

    private PlayerCharacterExtensions _player;
    private Animator _animator;

    public override void Start()
    {
        base.Start();

        _player = GetComponent<PlayerCharacterExtensions>();
        _animator = GetComponent<Animator>();
    }

    public override void FixedUpdate()
    {
        // Skips paused or zero-length frames, which would also divide by zero in the step-down
        // term below.
        if (Time.deltaTime <= 0.0f)
            return;

        ApplyGravity();

        if (IsGrounded)
        {
            if (_player.State == CharacterState.Combat)
            {
                transform.rotation = _inputMoveDirection.z >= 0.0f ? Turn(_intendedMoveDirection) : TurnBackwards(_intendedMoveDirection);
                // The sign of forward input flips the velocity, so z below zero moves the
                // character backwards along its current facing.
                _moveDirection = transform.forward * Settings.MoveSpeed * Mathf.Sign(_inputMoveDirection.z) * Settings.Acceleration;
            }
            else
            {
                transform.rotation = Turn(_intendedMoveDirection);
                _moveDirection = transform.forward * Settings.MoveSpeed * Settings.Acceleration;
            }

            // Adds a downward speed that, multiplied by deltaTime in Move, lowers the character by
            // one step offset per frame, keeping it on the ground when walking down slopes or
            // stairs.
            float yStep = -_characterController.stepOffset / Time.deltaTime;
            _moveDirection += new Vector3(0, yStep, 0);

            if (_isJumping)
            {
                // Overwrites the whole vertical component, step-down term included, so the jump is
                // not reduced by it.
                _moveDirection.y = Settings.JumpHeight;
                _isJumping = false;                
            }
        }

        _collisionFlags = _characterController.Move(_moveDirection * Time.deltaTime);
    }

    public override void Move(float horizontal, float vertical, float acceleration = 1)
    {
        _animator.SetBool(AnimationHashIDs.WalkBackwardsBool, vertical < 0.0f);

        base.Move(horizontal, vertical, acceleration);
    }

    /// <summary>
    /// Rotates the character while walking backwards in combat mode
    /// </summary>
    private Quaternion TurnBackwards(Vector3 intendedMoveDirection)
    {
        // Takes the angle between the character's back and the intended direction and signs it by
        // sideways input; for example, x of -1 and an angle of 30 gives a heading of -30.
        var heading = Mathf.Sign(_inputMoveDirection.x) * Vector3.Angle(-transform.forward, intendedMoveDirection);
        var normalizedDirection = Quaternion.Euler(0, heading, 0) * transform.forward;
        Debug.DrawRay(transform.position, normalizedDirection, Color.blue);

        var lookRotation = Quaternion.LookRotation(normalizedDirection);
        return Quaternion.Slerp(transform.rotation, lookRotation, Settings.Acceleration * Settings.TurnSpeedBackwards * Time.deltaTime);
    }
}
