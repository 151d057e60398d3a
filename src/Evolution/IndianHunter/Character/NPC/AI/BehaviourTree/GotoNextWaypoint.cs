/*
 * Walks the character to the internal blackboard's NextGotoBisonWaypoint and stops within that
 * waypoint's MaxDistance. The first tick from ready issues the destination and then falls through
 * to the arrival check, so a character that is already close succeeds on the same tick. Arrival
 * calls body.StopGotoWayPoint2 and rearms the node to ready.
 */
using UnityEngine;

using Evolution.IndianHunter.Character;
using Evolution.IndianHunter.Components;

namespace Evolution.IndianHunter.Character.NPC.AI.BehaviourTree{
	public class GotoNextWaypoint : ActionNode {
		
		float speed;
        BisonWaypoint _gotoBisonWaypoint;

		public float Speed {
			get {
				return speed;
			}
			set {
				speed = value;
			}
		}

        public GotoNextWaypoint(string name = null):base(name){
            State = NodeState.ready;
        }
        
		public override NodeState Execute() {
            // With no waypoint the node fails and rearms, even in the middle of a move.
            if (this.internalBlackboard.NextGotoBisonWaypoint == null)
            {
                State = NodeState.ready;
                return NodeState.fail;
            }
            if (State == NodeState.ready) {   
				
				character.movementBlocked = false;
				character.SetDestination(this.internalBlackboard.NextGotoBisonWaypoint.transform.position, this.internalBlackboard.NextGotoBisonWaypoint.MaxDistance, speed);				
				_gotoBisonWaypoint = internalBlackboard.NextGotoBisonWaypoint;                
				State = NodeState.running;
			}
			
			if (State == NodeState.running) {
                // Reads the blackboard's current waypoint, not the one stored when the move began.
                // Having neither a path nor a pending one also counts as arrival. Example: with
                // MaxDistance 2, a character 1.5 units away succeeds.
                if (Vector3.Distance(this.internalBlackboard.NextGotoBisonWaypoint.transform.position, this.character.transform.position) <= this.internalBlackboard.NextGotoBisonWaypoint.MaxDistance || (character.HasPath == false && character.PathPending == false))
                {
                    body.StopGotoWayPoint2();
                    State = NodeState.ready;
                    return NodeState.success;
                }
				else {
					return NodeState.running;
				}
			}			
			return NodeState.error;
		}
		
		public override void Stop(){
			// StopGotoWayPoint2 is called only if a move is under way.
			if(State == NodeState.running)
			{
				body.StopGotoWayPoint2();
			}
			State = NodeState.ready;
		}
		
	}
}
