/*
 * Behaviour-tree leaf that asks the animal body to add its waypoints to a container, passing the
 * string "BadgerWaypoint", when the body has any waypoints. It reports success either way.
 */
using UnityEngine;

namespace Evolution.IndianHunter.Character.NPC.AI.BehaviourTree{
	internal class AddWayPointsToContainerAction : ActionNode {
	
		public AddWayPointsToContainerAction(string name = null):base(name) {
      State = NodeState.ready;
    }
		
		public override NodeState Execute() {
			

            if (body.Waypoints != null)
            {
                body.AddWaypointsToContainer("BadgerWaypoint");
            }
						
				
        return NodeState.success;
      
		}
	}
}
