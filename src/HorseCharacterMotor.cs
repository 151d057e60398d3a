/*
 * Extends CharacterMotor so that releasing input makes the horse coast down along a curve, and
 * copies its normalized speed onto the Horse after each physics step.
 */
using UnityEngine;

[RequireComponent(typeof(CharacterController))]
public class HorseCharacterMotor : CharacterMotor 
{
    public AnimationCurve DecelerationCurve;
    private Horse _horse;

    #region Unity Methods
    public override void Start () 
    {
        _horse = GetComponent<Horse>();
        base.Start();
	}
	
	public override void FixedUpdate ()
    {
        base.FixedUpdate();
        _horse.SpeedNormalized = this.SpeedNormalized;
	}
    #endregion

    public override void Move(float horizontal, float vertical, float acceleration = 1)
    {
        if (Mathf.Approximately(acceleration, 0F)  && SpeedNormalized > 0F)
        {
            // Example: a curve value of 2 at acceleration 0.5 with deltaTime 0.02 lowers
            // acceleration to 0.46.
            Settings.Acceleration -= DecelerationCurve.Evaluate(Settings.Acceleration) * Time.deltaTime;
            return;
        }

        base.Move(horizontal, vertical, acceleration);
    }
}
