/*
 * Each frame, asks PhysicsHelper for the launch velocity that carries Projectile to Target in
 * flightTime seconds, then draws that predicted path as red debug lines.
 */
using UnityEngine;

using Evolution.World;

public class BallisticTest : MonoBehaviour
{
	public Transform Target;

	public Transform Projectile;
	
	public float flightTime;

	public float timeIncrement = 0.02f;

	private Vector3 initialVelocity;

	 void Start ()
	{

	}
	
	// Update is called once per frame
	void Update ()
	{
		initialVelocity 
		 	=  PhysicsHelper.FindInitialVelocity(Projectile.position, 
		                                     Target.position, 
	              	                         flightTime);
		DebugDrawTrajectory(initialVelocity);
	}

	private void DebugDrawTrajectory(Vector3 velocity)
	{
		Vector3 start = Projectile.position;

		// time is a fraction from 0 to 1 of flightTime; an increment of 0.02 gives about 50
		// segments, and it must be positive or the loop never ends.
		for(float time = 0f; time <= 1f; time += timeIncrement)
		{
			Vector3 end 
				= PhysicsHelper.FindPositionAtTime(time * flightTime,
			                                   Projectile.position,
			                                   velocity);

			Debug.DrawLine(start, end, Color.red);
			start = end;
		}
	}
}
