/*
 * Succeeds when the shared group blackboard reports a sensed enemy, and fails otherwise.
 */
using UnityEngine;
using Evolution.IndianHunter.Character;

namespace Evolution.IndianHunter.Character.NPC.AI.BehaviourTree
{
    internal class GroupSensedEnemyCondition : ConditionNode
    {
        public GroupSensedEnemyCondition(string name = null) : base(name) {
            State = NodeState.ready;
        }

        public override NodeState Execute() {

            if (State == NodeState.ready)
            {
                if (this.groupBlackboard.enemySensed)
                {
                    // Copies the group's foe onto this animal's internal blackboard, so nodes that
                    // read lastNoticedFoe there, such as FollowFoeAction and
                    // DistanceConditionNode, target that foe.
                    this.internalBlackboard.lastNoticedFoe = this.groupBlackboard.lastNoticedFoe;                    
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
