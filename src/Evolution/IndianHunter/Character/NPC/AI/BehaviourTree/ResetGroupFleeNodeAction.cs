/*
 * Clears the group's flee flag and its shared waypoint on the group blackboard, logs the reset and
 * always succeeds, undoing what TellGroupToFleeAction and SetGroupFleeNodeAction set.
 */
using UnityEngine;

namespace Evolution.IndianHunter.Character.NPC.AI.BehaviourTree
{
    class ResetGroupFleeNodeAction: ActionNode
    {
        public ResetGroupFleeNodeAction(string name = null):base(name)
        {
            State = NodeState.ready;
        }

        public override NodeState Execute()
        {
            Debug.Log("Resetting Group Flee-Node");
            groupBlackboard.shouldFlee = false;
            groupBlackboard.NextGroupBisonWaypoint = null;
            return NodeState.success;
        }
    }
}
