/*
 * Chooses a flee waypoint for the whole group, writes it to the group blackboard and always
 * succeeds. The hiding place is used unless it is already nearest to the NPC; otherwise the body
 * supplies a far waypoint. A null choice is written unchanged.
 */
using UnityEngine;

namespace Evolution.IndianHunter.Character.NPC.AI.BehaviourTree
{
    class SetGroupFleeNodeAction: ActionNode
    {
        public SetGroupFleeNodeAction(string name = null):base(name)
        {
            State = NodeState.ready;
        }

        public override NodeState Execute()
        {
            Debug.Log("Selecting Group Flee-Node");
            BisonWaypoint bisonWaypoint = null;
            if(body.HidingPlace != null && body.GetNearestWaypointFromHere(body.gameObject.transform.position) != body.HidingPlace)
                bisonWaypoint = body.HidingPlace;
            else
                bisonWaypoint = body.GetAFarWaypointFromHere(body.gameObject.transform.position);
            
            groupBlackboard.NextGroupBisonWaypoint = bisonWaypoint;
            
            return NodeState.success;
        }
    }
}
