/*
 * Marks one waypoint on a fish route, with a reach radius, jump offsets, animation names and a
 * stay time for the fish that follow it.
 */
using UnityEngine;

namespace Evolution.IndianHunter.AI
{
    public class FishWaypoint : MonoBehaviour
    {

        public float ReachedAtDistance;
	
        public float JumpSpeed;
        public Vector3 JumpOut;
        public Vector3 JumpIn;

        public string ToAnim = "Swim";
        public string AtAnim = "";
        public float StayTime = 4.0f;
	
    
        float _CurDistance;

        public bool WaypointReached(GameObject gameObject) {
            _CurDistance = Vector3.Distance(gameObject.transform.position, transform.position);
            // The test is inclusive, so an object exactly ReachedAtDistance away already counts as
            // arrived; the distance is kept in _CurDistance as well.
            if (_CurDistance<=ReachedAtDistance)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
   
        void OnDrawGizmos() {
            Gizmos.color = Color.yellow;
            // Both jump vectors are offsets from this waypoint: yellow runs out to JumpOut, red
            // runs from JumpOut to JumpIn.
            Gizmos.DrawLine(transform.position, transform.position + JumpOut);
            Gizmos.color = Color.red;
            Gizmos.DrawLine(transform.position + JumpOut, transform.position + JumpIn);
        }
    }
}
