/*
 * Copies the group's shared waypoint into this NPC's next waypoint and always succeeds. It makes
 * the same assignment as SelectGroupFleeNodeAction.
 */
using UnityEngine;

namespace Evolution.IndianHunter.Character.NPC.AI.BehaviourTree
{
    class SelectGroupWanderWaypointAction: ActionNode
    {
        public SelectGroupWanderWaypointAction(string name = null) : base(name)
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
