/*
 * Succeeds when the shared group blackboard has shouldFlee set and fails otherwise, so every
 * member of a herd reacts to one flag. Execute never changes State. Needs GroupBlackboard to be
 * assigned.
 */
using UnityEngine;
using Evolution.IndianHunter.Character;

namespace Evolution.IndianHunter.Character.NPC.AI.BehaviourTree
{
    internal class GroupFleesCondition : ConditionNode
    {
        public GroupFleesCondition(string name = null) : base(name) {
            State = NodeState.ready;
        }

        public override NodeState Execute() {

            if (State == NodeState.ready)
            {
                if (this.groupBlackboard.shouldFlee)
                {
                    return NodeState.success;
                }
                else
                {
                    return NodeState.fail;
                }
            }
            return NodeState.error;
        }
    }
}
