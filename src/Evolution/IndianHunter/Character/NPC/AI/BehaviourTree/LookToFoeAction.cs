/*
 * Turns the NPC to face the foe over one second, as a node that runs across several ticks. The
 * first Execute starts a coroutine on the character and marks the node running. The coroutine sets
 * State to success when the time is up, and the next Execute reports success once and resets to
 * ready.
 */
using System.Collections;
using UnityEngine;

namespace Evolution.IndianHunter.Character.NPC.AI.BehaviourTree
{
    class LookToFoeAction : ActionNode
    {
        public LookToFoeAction(string name = null) : base(name)
        {
            State = NodeState.ready;
        }

        public override NodeState Execute()
        {
            if(body.lastNoticedFoe == null){
                return NodeState.fail;
            }   
            if(State == NodeState.ready){
                character.StartCoroutine(RotateTo(internalBlackboard.lastNoticedFoe.transform, 1f));
                State = NodeState.running;
            }
            if(State == NodeState.running){
                return NodeState.running;
            }
            State = NodeState.ready;
            return NodeState.success;
        }

        private IEnumerator RotateTo(Transform target, float time){
            yield return 0;
            
            var endTime = Time.timeSinceLevelLoad + time;
            var lookPos = target.position - character.transform.position;
            lookPos.y = 0;
            var rotation = Quaternion.LookRotation(lookPos);
            do{
                // The blend factor grows toward 1 as the remaining time shrinks. With a time of 1
                // and 0.25 s left it is 0.75, and Slerp clamps it at 1 once the end time has
                // passed.
                character.transform.rotation = Quaternion.Slerp(character.transform.rotation, rotation, 1f - (endTime - Time.timeSinceLevelLoad) / time);
                yield return 0;
            }while(Time.timeSinceLevelLoad < endTime);
            State = NodeState.success;
        }
    }
}
