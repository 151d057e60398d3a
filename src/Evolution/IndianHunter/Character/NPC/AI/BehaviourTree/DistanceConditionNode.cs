/*
 * Succeeds while the body is strictly closer than Distance to the internal blackboard's last
 * noticed foe, and fails otherwise. Execute never changes State.
 */
using UnityEngine;
using Evolution.IndianHunter.Character;

namespace Evolution.IndianHunter.Character.NPC.AI.BehaviourTree{
	public class DistanceConditionNode : ConditionNode { 
		/*
		 * Should check wether the player is in close proximity to animal 
		 * */	   
		private float distance;
	    
    public float Distance {
      get {
        return this.distance;
      }
      set {
        this.distance = value;
      }
    }
		public DistanceConditionNode(string name = null):base(name) {
            State = NodeState.ready;
            
        }
	
		public override NodeState Execute() {
			
                 
            if(State == NodeState.ready)
            {

                // Needs lastNoticedFoe to be set, for instance by EnemySensedCondition or
                // GroupSensedEnemyCondition. With Distance left at 0 the test can never pass,
                // because a distance is never negative.
                if (Vector3.Distance(this.body.transform.position, this.internalBlackboard.lastNoticedFoe.transform.position) < this.distance)
                {

                    return NodeState.success;
                }
                else
                {
                    return NodeState.fail;
                }                
            }
			return NodeState.error;
		}
	}
}
