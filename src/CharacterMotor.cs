/*
 * Moves a CharacterController from input, relative to the main camera. Move turns input into an
 * intended direction and a signed Direction value. FixedUpdate applies gravity, turns toward that
 * direction while grounded, and pushes the controller. Both share _moveDirection,
 * _intendedMoveDirection and Settings.Acceleration. Start must run first, because Move reads
 * _camera.
 */
using UnityEngine;

[RequireComponent(typeof(CharacterController))]
public class CharacterMotor : MonoBehaviour
{
	public CharacterMotorSettings Settings;

	protected Vector3 _inputMoveDirection;

	protected Vector3 _intendedMoveDirection;

	protected Vector3 _moveDirection;

	protected Quaternion _referentialShift;

	protected bool _isJumping;

	public float Direction { get; protected set; }

	protected CharacterController _characterController;
	protected CollisionFlags _collisionFlags;

	private float _speedNormalized;
	protected Transform _camera;

	public bool useGravity = true;
	
	public virtual void Start()
	{
		_characterController = GetComponent<CharacterController>();
		_camera = Camera.main.transform;
	}

	public bool IsGrounded 
	{
		get { return _characterController.isGrounded; }
	}

	public bool IsMoving
	{
		get
		{
			var moveDir = new Vector2(_moveDirection.x, _moveDirection.z);
			return moveDir.magnitude > 0f;
		}
	}

	public float SpeedNormalized
	{
		get
		{ 
			return Settings.Acceleration;
		}
	}

	public virtual void FixedUpdate()
	{
		// Skips the step when time is paused; this also prevents the division by deltaTime below.
		if(Time.deltaTime <= 0f) {
			return;
		}

		// Gravity only builds up while airborne, because the grounded branch reassigns all of
		// _moveDirection and drops it.
		ApplyGravity();

		if(IsGrounded)
		{
			transform.rotation = Turn(_intendedMoveDirection);

			_moveDirection 
				= transform.forward 
					* Settings.MoveSpeed 
					* Settings.Acceleration;

			// A per-second velocity that moves the controller down by one stepOffset this frame,
			// keeping it pressed to the ground: stepOffset 0.3 at deltaTime 0.02 gives -15, and
			// -15 × 0.02 = -0.3.
			var hackStep = (-_characterController.stepOffset / Time.deltaTime);
			_moveDirection += new Vector3(0, hackStep, 0);
			
			if(_isJumping)
			{
				// Replaces the downward push, so JumpHeight acts as the upward speed; the flag is
				// only cleared while grounded.
				_moveDirection.y = Settings.JumpHeight;
				_isJumping = false;
			}

		}

		_collisionFlags
			= 	_characterController.Move(
					_moveDirection * Time.deltaTime);
	}

	public virtual void Move(float horizontal, float vertical, float acceleration = 1f)
	{
		if(acceleration < 0.001f) {
			Settings.Acceleration = 0f;
			_inputMoveDirection = Vector3.zero;
		}

		// Ramps up slowly from rest, then snaps to the input. With damping 0.02 and input 1, the
		// value goes 0.02, 0.04, 0.06, then jumps to 1 on the next call.
		if(Settings.Acceleration < 0.05f) 
		{
			Settings.Acceleration += 
				acceleration * Settings.AccelerationDamping;
		}
		else {
			Settings.Acceleration = acceleration;
		}

		_inputMoveDirection = new Vector3(horizontal, 0, vertical);

		// Flattens the camera's forward so that camera pitch doesn't tilt the movement direction.
		var referentialForward = _camera.forward;
		referentialForward.y = 0;
		var rotRotation = Quaternion.LookRotation(referentialForward);

		_referentialShift 
				= Quaternion.Slerp(_referentialShift, rotRotation,
				Time.deltaTime * 3f);

		_intendedMoveDirection 
					= _referentialShift * _inputMoveDirection;


		var cross 
			= Vector3.Cross(_intendedMoveDirection, transform.forward);

		Debug.DrawRay(transform.position, 
		              _intendedMoveDirection, 
		              Color.red);

		// Direction runs from -1 to 1, with right positive. Input 45° to the right gives 0.5.
		// Anything past 90° clamps to ±1. Straight behind gives a zero cross product, whose sign
		// Mathf.Sign treats as positive, so the result is -1.
		var angle 
			= Mathf.Clamp(Vector3.Angle(transform.forward, _intendedMoveDirection), 0f, 90f);
		angle *= Mathf.Sign(cross.y) * -1;

		Direction = angle / 90f;

	}

	/// <summary>
	/// Sets the target direction without updating Direction. If pos is the current position, the
	/// direction is zero and Turn keeps the current rotation.
	/// </summary>
	public virtual void MoveTo(Vector3 pos, float acceleration)
	{
		Vector3 direction = pos - transform.position;
		direction.Normalize();

		Settings.Acceleration = acceleration;
		_intendedMoveDirection = direction;
	}

	/// <summary>
	/// Only blocked when airborne with a jump already pending; otherwise the flag stays set until
	/// FixedUpdate next runs grounded.
	/// </summary>
	public virtual void Jump()
	{
		if(!IsGrounded && _isJumping)
		{
			return;
		}
		_isJumping = true;
	}

	protected Quaternion Turn(Vector3 direction)
	{
		if(direction == Vector3.zero || Settings.Acceleration < 0.01f) {
			return transform.rotation;
		}

		var rot = Quaternion.LookRotation(direction, Vector3.up);
		// Keeps only the y and w components, so the rotation is about the vertical axis only.
		rot.x = 0f;
		rot.z = 0f;

		// The turn fraction scales with Acceleration, so light input turns the character more
		// slowly.
		return Quaternion.Slerp(
				transform.rotation,
				rot,
				Settings.Acceleration 
					*Settings.TurnSpeed 
					* Time.deltaTime);
	}

	protected void ApplyGravity()
	{
		if(!useGravity) {
			return;
		}
		_moveDirection += Settings.Gravity * Time.deltaTime;
	}

	private float CalculateDirection(Vector3 direction, float horizontalInput)
	{
		var signedAngle
			= Mathf.Clamp(Vector3.Angle(direction, transform.forward), 0f , 90f);
		signedAngle *= Mathf.Sign(horizontalInput);

		return signedAngle * (1f / 90f);
	}
}
