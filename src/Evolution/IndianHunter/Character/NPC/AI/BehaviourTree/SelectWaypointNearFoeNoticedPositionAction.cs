/*
 * Stores a waypoint that the body picks near the foe's current position as the NPC's next waypoint
 * and always succeeds. It needs a foe on the internal blackboard.
 */
using UnityEngine;

namespace Evolution.IndianHunter.Character.NPC.AI.BehaviourTree
{
    class SelectWaypointNearFoeNoticedPositionAction : ActionNode
    {
        public SelectWaypointNearFoeNoticedPositionAction(string name = null) : base(name)
        {
            State = NodeState.ready;
        }
        public override NodeState Execute() 
        {
            internalBlackboard.NextGotoBisonWaypoint = body.GetANearWaypointFromHere(internalBlackboard.lastNoticedFoe.transform.position);
            return NodeState.success;
        }
    }
}
