/*
 * Makes an NPC walk between far waypoints and never flee or attack. On arrival it turns to the
 * waypoint's look direction and plays the waypoint's arrival clip, with automatic idles paused
 * meanwhile. Collisions and trigger entries with objects on the configured layers ask those
 * objects to move aside.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Evolution.IndianHunter.Character.NPC
{
    [RequireComponent(typeof(NpcCharacter))]

    public class WombleeExtension : AttendiveBehaviour {

        /// <summary>
        /// Read from IHData.Instance when the component is created, before Awake, so that instance
        /// must already exist.
        /// </summary>
        public LayerMask DontPushNpcAtLayer = IHData.Instance.DontPushLayer;

        protected override void Awake() {
            base.Awake();
            AddWaypointsToContainer(WayPointTagName);
            SetWaypointDistance(0.02f);
        }

        void OnControllerColliderHit( ControllerColliderHit hit) {
            // The root object is used, so a hit on a child collider is judged by the root's layer.
            CheckAvoidance(hit.transform.root.gameObject);
        }

        void OnTriggerEnter(Collider other) {
            CheckAvoidance(other.transform.root.gameObject);
        }

        private void CheckAvoidance(GameObject other) {
            // Only objects on the DontPushNpcAtLayer layers are asked to step aside, along this
            // NPC's forward direction.
            var avoid = ((DontPushNpcAtLayer.value & (1 << other.layer)) != 0);

            // An object on layer 8, for example, is avoided only if bit 256 of the mask is set.
            if (avoid) {
                // BroadcastMessage reaches every component on the root and its children.
                // DontRequireReceiver keeps it from reporting an error when none has a
                // MoveOutOfWay method.
                other.transform.root.BroadcastMessage("MoveOutOfWay", transform.forward, SendMessageOptions.DontRequireReceiver);
            }
        }

        protected override BisonWaypoint GetNextWaypointFromHere() {
            BisonWaypoint returnWaypoint = null;

            // Always a far waypoint; there is no random choice of a near one.
            returnWaypoint = GetAFarWaypointFromHere(transform.position);

            return returnWaypoint;
        }

        protected override void DestinationReached(BisonWaypoint theWayPoint) {
            var wp = theWayPoint as WombleeBisonWaypoint;

            // Expects WombleeBisonWaypoint waypoints; it reads their look direction and arrival
            // clip.
            transform.LookAt(transform.position + wp.LookAtDirection, Vector3.up);

            StartCoroutine(_StartDestinationPointAnimation(wp.DestinationPointAnimation));
        }

        private IEnumerator _PlayAnimation(AnimationClip animationToPlay) {
            if (NPCPart != null && animationToPlay != null) {
                // Automatic idles are paused for one clip length so they do not override the
                // arrival animation.
                NPCPart.AllowAutomaticIdleAnimation = false;
                animation.CrossFade(animationToPlay.name, Random.Range(0.1f, 0.2f));

                yield return new WaitForSeconds(animationToPlay.length);
                NPCPart.AllowAutomaticIdleAnimation = true;
            }
        }

        private IEnumerator _StartDestinationPointAnimation(AnimationClip anim) {
            // Only returns the enumerator; the clip plays when StartCoroutine in
            // DestinationReached drives it.
            return _PlayAnimation(anim);
        }

        /// <summary>
        /// Left empty, so a foe reported through this call gets no reaction from this NPC.
        /// </summary>
        protected override void FleeOrAttack(GameObject theFoe) {
            
        }

        public List<GameObject> CollisionBodyParts;
    }
}
