/*
 * Serializable tuning values for CharacterMotor. Acceleration is clamped to 0..1 on every write,
 * including the motor's ramp.
 */
using UnityEngine;

[System.Serializable]
public class CharacterMotorSettings
{
	public Vector3 Gravity = Physics.gravity;

	public float MoveSpeed;

	public float TurnSpeed;

	public float JumpHeight;

	public float TurnSpeedBackwards;

	public float AccelerationDamping;

	private float _acceleration;
	public float Acceleration
	{
		get
		{ 
			return _acceleration; 
		}
		set
		{
			_acceleration = Mathf.Clamp01(value);
		}
	}

}
