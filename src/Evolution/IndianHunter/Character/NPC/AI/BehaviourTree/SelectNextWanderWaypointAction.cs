/*
 * Asks the body for its next wander waypoint and stores it as the NPC's next waypoint. It succeeds
 * even when the result is null, which is only logged as a warning.
 */
using UnityEngine;

namespace Evolution.IndianHunter.Character.NPC.AI.BehaviourTree
{
    class SelectNextWanderWaypointAction : ActionNode
    {
        public SelectNextWanderWaypointAction(string name = null) : base(name)
        {
            State = NodeState.ready;
        }

        public override NodeState Execute()
        {
            internalBlackboard.NextGotoBisonWaypoint = body.GetNextWanderWaypoint();

            if(internalBlackboard.NextGotoBisonWaypoint == null){
                Debug.LogWarning("NextGotoBisonWaypoint is null");
            }
            return NodeState.success;
        }
    }
}
