/*
 * A bison waypoint carrying an arrival animation and a facing direction, drawn in the editor as
 * its MaxDistance sphere and a direction line.
 */
using UnityEngine;

namespace Evolution.IndianHunter.Character.NPC {
    public class WombleeBisonWaypoint : BisonWaypoint {
        public AnimationClip DestinationPointAnimation;
        public Vector3 LookAtDirection;

        private void OnDrawGizmos() {
            Gizmos.DrawWireSphere(transform.position, MaxDistance);
            Gizmos.DrawLine(transform.position, transform.position + LookAtDirection);
        }
    }
}
