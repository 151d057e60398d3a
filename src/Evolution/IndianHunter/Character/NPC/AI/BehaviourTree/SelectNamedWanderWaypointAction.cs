/*
 * Finds a scene object by the configured name and stores its waypoint component as the NPC's next
 * waypoint, always succeeding. The name must be set before Execute, and the lookup runs on every
 * call.
 */
using UnityEngine;

namespace Evolution.IndianHunter.Character.NPC.AI.BehaviourTree
{
    class SelectNamedWanderWaypointAction : Node
    {
        string waypointName;
        public string WaypointName { get => waypointName; set => waypointName = value; }

        public SelectNamedWanderWaypointAction(string name = null) : base(name)
        {
            State = NodeState.ready;
        }

        public override NodeState Execute()
        {
            internalBlackboard.NextGotoBisonWaypoint = GameObject.Find(waypointName).GetComponent<BisonWaypoint>();
            return NodeState.success;
        }
    }
}
