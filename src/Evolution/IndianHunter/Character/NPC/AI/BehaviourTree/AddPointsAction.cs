/*
 * Behaviour-tree leaf that, when executed from the ready state, adds its Value to the level's hunt
 * points and reports success. In any other state it adds nothing and reports error. Execute never
 * changes State, so the node stays ready.
 */
using UnityEngine;

namespace Evolution.IndianHunter.Character.NPC.AI.BehaviourTree{
	public class AddPointsAction : ActionNode {
    private float value = 100f;

    public float Value {
      get {
        return this.value;
      }
      set {
        this.value = value;
      }
    }
	
		public AddPointsAction(string name = null):base(name) {
      State = NodeState.ready;
    }
		
		public override NodeState Execute() {
							
      if(State == NodeState.ready) {               

        // The cast truncates toward zero, so a Value of 99.9 adds 99 points.
        StateManager.LevelStates.HuntPoints += (int)value;				           
				
        return NodeState.success;
      }              
      return NodeState.error;
		}
		
		public override void Stop() {
			base.Stop ();
		}
	}
}
