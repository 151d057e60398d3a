/*
 * Copies the group's shared waypoint into this NPC's own next waypoint and always succeeds; a null
 * group waypoint is copied as null.
 */
using UnityEngine;

namespace Evolution.IndianHunter.Character.NPC.AI.BehaviourTree
{
    class SelectGroupFleeNodeAction: ActionNode
    {
        public SelectGroupFleeNodeAction(string name = null):base(name)
        {
            State = NodeState.ready;
        }

        public override NodeState Execute()
        {
            internalBlackboard.NextGotoBisonWaypoint = groupBlackboard.NextGroupBisonWaypoint;
            return NodeState.success;
        }
    }
}
