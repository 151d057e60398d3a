/*
 * Chases the internal blackboard's last noticed foe with a coroutine started on the character,
 * while Execute only polls flags. From ready, Execute starts FollowGameObject and reports running.
 * The coroutine re-targets the foe once per second and ends either by setting reachedFoe, when
 * within Distance, or by setting escaped, when the foe is farther than MaxDistance or
 * MaxTimeToFollow seconds have passed. The next Execute sees the flag, calls Stop, and reports
 * success or fail.
 */
using UnityEngine;
using System.Collections;
using Evolution.IndianHunter.Character;

namespace Evolution.IndianHunter.Character.NPC.AI.BehaviourTree
{
    public class FollowFoeAction : ActionNode
    {
        float speed;
        bool _CharToFollowIsMoving;
        float _lastFollowTimeStamp;
        bool reachedFoe = false;        
        float distance;

        public float Speed
        {
            get
            {
                return this.speed;
            }
            set
            {
                this.speed = value;
            }
        }

        public float MaxTimeToFollow
        {
            get
            {
                return this.maxTimeToFollow;
            }
            set
            {
                this.maxTimeToFollow = value;
            }
        }

        public float MaxDistance
        {
            get
            {
                return this.maxDistance;
            }
            set
            {
                this.maxDistance = value;
            }
        }        
        
        public float Distance
        {
            get
            {
                return this.distance;
            }
            set
            {
                this.distance = value;
            }
        }
        private float maxTimeToFollow = 15; //max time to execute Follow in SECONDS, if target moves faster than animal he can get away
        bool follow = true;
        float maxDistance = 25; //this is the distance to if you want it to follow and from far away reset.
        bool escaped = false;
        Coroutine followRoutine;

        public FollowFoeAction(string name = null) : base(name)
        {
            State = NodeState.ready;
        }

        public override NodeState Execute()
        {
            // The flags are checked before State, so an outcome from the coroutine takes priority
            // over the running state.
            if (reachedFoe)
            {
                State = NodeState.ready;
                reachedFoe = false;
                Stop();
                return NodeState.success;
            }
            if (escaped)
            {
                State = NodeState.ready;
                reachedFoe = false;
                escaped = false;
                Stop();
                return NodeState.fail;

            }
            if (State == NodeState.ready)
            {
                character.movementBlocked = false;
                follow = true;
                State = NodeState.running;
                // The foe and the three limits are passed by value at the start, so changing
                // Distance, MaxTimeToFollow or MaxDistance mid-chase affects only the next chase.
                // If the foe is already within Distance, the loop never runs and reachedFoe is set
                // before StartCoroutine returns.
                followRoutine = character.StartCoroutine(FollowGameObject(this.internalBlackboard.lastNoticedFoe, this.maxTimeToFollow, this.distance, this.maxDistance));
                return NodeState.running;
            }
            else if (State == NodeState.running)
            {
                return NodeState.running;
            }
            return NodeState.error;
        }

        public IEnumerator FollowGameObject(GameObject theCharToFollow, float maxTimeToFollow, float stoppingDistance, float maxDistance)
        {
            escaped = false;
            reachedFoe = false;
            float startTime = Time.time;

            // The loop stops on any of three conditions: arrival within stoppingDistance, follow
            // cleared by Stop, or escape.
            while (Vector3.Distance(theCharToFollow.transform.position, this.character.transform.position) > stoppingDistance && follow == true && escaped == false)
            {
                Debug.Log(startTime);
                // Example: with maxTimeToFollow 15, the first check after 15 seconds marks the
                // escape. The destination is still set once more on this pass, and the loop exits
                // after the one-second wait.
                if (Vector3.Distance(theCharToFollow.transform.position, this.character.transform.position) > (maxDistance) || (Time.time - startTime) > maxTimeToFollow)
                {
                    Debug.Log("Player Esaped: " + Vector3.Distance(theCharToFollow.transform.position, this.character.transform.position));
                    escaped = true;
                }
                character.SetDestination(theCharToFollow.transform.position, stoppingDistance, speed);                
                yield return new WaitForSeconds(1f);
            }
            // Reached only on arrival, because Stop halts the coroutine and an escape skips this
            // block.
            if (escaped == false)
            {
                character.ResetCurrentPath();
                reachedFoe = true;
            }



        }


        /// <summary>
        /// Stops the running coroutine by its handle; clearing follow also ends it at its next check.
        /// </summary>
        public override void Stop()
        {
            // Clearing both flags keeps a stale outcome from being reported by the next Execute.
            reachedFoe = false;
            escaped = false;
            follow = false;            
            if (followRoutine != null)
            {
                character.StopCoroutine(followRoutine);
                followRoutine = null;
            }
            State = NodeState.ready;
            base.Stop();
        }

    }
}
