/*
 * Projectile kinematics under Unity's Physics.gravity without drag: the launch velocity for a
 * given flight time, positions and velocity along the arc, and range-based angle and flight time.
 */
using UnityEngine;
 
namespace Evolution.World
{
    public class PhysicsHelper
    {
        public static Vector3 FindInitialVelocity(Vector3 from, Vector3 to, float timeOfFlight)
        {          
            Vector3 diffVec = to - from;
            Vector3 planarDiffVec = new Vector3(diffVec.x, 0, diffVec.z);
            float verticalOffset = diffVec.y;
            float planarDist = planarDiffVec.magnitude;
            float t = timeOfFlight;
            // Solves y = v·t − g·t²/2 for v. From the origin to (10, 0, 0) in 2 s with g 9.81,
            // this gives planar speed 5 and vertical speed 9.81, so (5, 9.81, 0). A time of 0
            // divides by zero.
            float verticalSpeed = ( verticalOffset / t + 0.5f * Physics.gravity.magnitude * t);
            float planarSpeed = planarDist / t;
            // A target straight above or below gives a zero planar vector, which normalizes to
            // zero and leaves only the vertical speed.
            Vector3 returnVelocity = planarDiffVec.normalized;
            returnVelocity *= planarSpeed;
            returnVelocity.y = verticalSpeed;
            return returnVelocity;
        }
     
        public static Vector3 FindPositionAtTime(float t, Vector3 from, Vector3 velocity)
        {
            Vector3 pos = /*v0 */ from + velocity * t + 0.5f * Physics.gravity * t * t;
            // Any NaN component yields Vector3.zero instead of the position.
            if (!float.IsNaN(pos.x) && !float.IsNaN(pos.y) && !float.IsNaN(pos.z))
                return pos;
            return Vector3.zero;
        }

        public static Vector3 FindPositionAtTimeWithForce(float t, Vector3 from, Vector3 velocity, Vector3 force, Quaternion orientation )
        {
            // Force components are read in the orientation's local axes: x along its right, y up
            // and z forward.
            Vector3 forwardVector = orientation*Vector3.forward;
            Vector3 rightVector = orientation*Vector3.right;
            Vector3 upVector = orientation * Vector3.up;

            Vector3 pos = /*v0 */ from + velocity * t +
                            0.5f * Physics.gravity*t*t;

            pos += (force.x*rightVector + force.y*upVector + force.z*forwardVector) * t * t;

            if (!float.IsNaN(pos.x) && !float.IsNaN(pos.y) && !float.IsNaN(pos.z) )
                return pos;
            Debug.LogWarning("PHYSICSHELPER: Returning Vector3.zero");
            return Vector3.zero;
        }

        public static float FindAngleOfReach(float distance, float velocity)
        {
            // Result is in radians: with g 9.81, distance 5 and velocity 10, it is
            // 0.5·asin(0.4905) ≈ 0.256. When g·distance exceeds velocity², the asin argument
            // passes 1 and the result is NaN.
            return 0.5f * Mathf.Asin(Physics.gravity.magnitude * distance / (velocity * velocity));
        }

        public static float FindTimeOfFlight(float distance, float velocity, float angle)
        {             
            // Expects the angle in radians, as returned by FindAngleOfReach.
            return distance/(velocity*Mathf.Cos(angle));                       
        }
     
        public static Vector3 FindVelocityAtTime(float t, Vector3 initialVelocity)
        {
            //v(t) = vo + at where vo is the initial velocity
            float verticalComponent = Physics.gravity.y * t;
            return initialVelocity + new Vector3(0, verticalComponent, 0);
        }
     
    }
}
