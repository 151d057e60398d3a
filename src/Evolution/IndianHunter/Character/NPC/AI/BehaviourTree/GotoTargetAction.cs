/*
 * Moves the character toward the scene object named TargetName, which is looked up with
 * GameObject.Find on every tick. A missing target makes the node fail and rearm to ready.
 */
using UnityEngine;
using Evolution.IndianHunter.Character;

namespace Evolution.IndianHunter.Character.NPC.AI.BehaviourTree{
	/// <summary>
	/// Stop is inherited from Node, so State is not reset when the tree stops this node.
	/// </summary>
	public class GotoTargetAction : ActionNode {
		float distance;
		float speed;
		string targetName;

        public float Speed {
			get {
				return speed;
			}
			set {
				speed = value;
			}
		}

		public float Distance {
			get {
				return distance;
			}
			set {
				distance = value;
			}
		}
		
		public string TargetName {
			get {
				return targetName;
			}
			set {
				targetName = value;
			}
		}
		
		public GotoTargetAction(string name = null):base(name){
            State = NodeState.ready;
		}
		
		public override NodeState Execute() {
			
			
			GameObject target = GameObject.Find(targetName);
			if(target == null){
				Debug.Log("Cannot find target with name: " + targetName);
                State = NodeState.ready;
				return NodeState.fail;
			}
			
			// The destination is set only when leaving ready, with a stopping distance of half
			// Distance. With Distance 4 the agent aims to stop at 2, but success comes as soon as
			// it is within 4. The check below uses the target's current position, so a target that
			// moves is measured but not re-targeted.
			if(State == NodeState.ready) {
				// Go toward target
                character.SetDestination(target.transform.position, distance/2.0f, speed);                
				State = NodeState.running;
			}
			
			if (State == NodeState.running) {
				// Having neither a path nor a pending one also counts as done.
				if((Vector3.Distance(target.transform.position, character.transform.position) <= distance) ||
                    (character.HasPath == false && character.PathPending == false))
				{
                    State = NodeState.ready;
                    return NodeState.success;
				}
				else {
					return NodeState.running;
				}			
			}
			
			return NodeState.error;
		}
		
		
	}
}
