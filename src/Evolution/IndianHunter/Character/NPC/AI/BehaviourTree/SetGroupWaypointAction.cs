/*
 * Asks the body for its next wander waypoint and shares it with the group through the group
 * blackboard. It succeeds even when the waypoint is null, which is only logged.
 */
using UnityEngine;

namespace Evolution.IndianHunter.Character.NPC.AI.BehaviourTree
{
    class SetGroupWaypointAction: ActionNode
    {
        public SetGroupWaypointAction(string name = null) : base(name)
        {
            State = NodeState.ready;
        }

        public override NodeState Execute()
        {
            groupBlackboard.NextGroupBisonWaypoint = body.GetNextWanderWaypoint();

            if(groupBlackboard.NextGroupBisonWaypoint == null){
                Debug.LogWarning("NextGotoBisonWaypoint is null");
            }
            return NodeState.success;
        }
    }
}
