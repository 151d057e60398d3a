/*
 * Picks where this NPC should flee and stores it as the next waypoint on its internal blackboard,
 * succeeding even when nothing was found.
 */
using UnityEngine;

namespace Evolution.IndianHunter.Character.NPC.AI.BehaviourTree
{
    class SelectFleeNodeAction : ActionNode
    {
        public SelectFleeNodeAction(string name = null) : base(name)
        {
            State = NodeState.ready;
        }

        public override NodeState Execute()
        {
            Debug.Log("Selecting FLee Node");
            BisonWaypoint bisonWaypoint = null;
            // The hiding place wins unless it is already the waypoint nearest to the NPC;
            // otherwise the waypoint farthest from the current position is used.
            if(body.HidingPlace != null && body.GetNearestWaypointFromHere(body.gameObject.transform.position) != body.HidingPlace){
                bisonWaypoint = body.HidingPlace;
            }
            else{
                bisonWaypoint = body.GetFarthestWaypointFromHere(body.gameObject.transform.position);
                if(bisonWaypoint != null)
                    Debug.Log(bisonWaypoint.gameObject.name + " at position " + bisonWaypoint.transform.position);
            }
            
            // A null result is still written, replacing any earlier target.
            if(bisonWaypoint == null){
                Debug.LogWarning("No Fleepoint found");
            }
            internalBlackboard.NextGotoBisonWaypoint = bisonWaypoint;
            return NodeState.success;
        }
    }
}
