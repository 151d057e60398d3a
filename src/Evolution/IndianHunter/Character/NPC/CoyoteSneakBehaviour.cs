/*
 * A coyote moved by outside code through SneakToTarget, and it ignores its senses. SneakTo loops
 * without end: it sneak-follows the target for 3 s, stops, plays "Attack", sneak-follows for
 * another 3 s, stops and idles. A hit raises GotHit, stops every coroutine on the component, which
 * ends the loop, and then passes the hit to the base. The attacker is replaced with null when the
 * struck collider is named "FleeCollider".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Evolution.IndianHunter.Character.NPC;

namespace Evolution.IndianHunter.Character.NPC
{
    class CoyoteSneakBehaviour : AttackBehaviour
    {
        private Action _GotHit;


        public event Action GotHit
        {
            add
            {
                _GotHit += value;
            }
            remove
            {
                _GotHit -= value;
            }
        }

        public void SneakToTarget(GameObject target)
        {
            StartCoroutine(SneakTo(target));
        }


        /// <summary>
        /// Left empty so that sight, hearing and smell never start an alert or flee that would
        /// disrupt the scripted sneak.
        /// </summary>
        protected override void ReactAsFoeWasNoticed(GameObject foe)
        {

        }

        public IEnumerator SneakTo(GameObject target)
        {
            if (NPCPart != null)
            {
                while (true)
                {
                    LookToFoe(target);
                    NPCPart.MovementState = MovementState.Sneak;

                    // Running and waypoint travel are stopped before each new follow leg starts.
                    StopFollowing();
                    StartCoroutine(FollowGameObject(target, 3f, 1.5f, false, false));

                    yield return new WaitForSeconds(3);

                    NPCPart.Speed = 0; NPCPart.MovementState = MovementState.Idle;
                    StopCoroutine("FollowGameObject");

                    PlayAnimation("Attack", false);
                    // The wait uses the length of the Animation component's default clip, not
                    // necessarily the length of "Attack".
                    yield return new WaitForSeconds(animation.clip.length);

                    NPCPart.MovementState = MovementState.Sneak;
                    StartCoroutine(FollowGameObject(target, 3f, 1.5f, false, false));

                    yield return new WaitForSeconds(3);

                    NPCPart.Speed = 0; NPCPart.MovementState = MovementState.Idle;
                    StopCoroutine("FollowGameObject");

                    PlayAnimation("", true);
                    yield return new WaitForSeconds(animation.clip.length);
                }
            }
        }

        public override bool WeWereHit(GameObject hitBy, GameObject which, Vector3 point, Vector3 direction)
        {
            if (_GotHit != null)
            {
                _GotHit();
            }

            // Runs after GotHit has been raised and ends SneakTo along with any follow or flee
            // coroutines on this component.
            StopAllCoroutines();


            if (which.name == "FleeCollider")
            {
                return base.WeWereHit(null, which, point, direction);
            }
            else
            {
                return base.WeWereHit(hitBy, which, point, direction);
            }
        }
    }
}
