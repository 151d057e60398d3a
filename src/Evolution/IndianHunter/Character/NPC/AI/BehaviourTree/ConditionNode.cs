/*
 * Base for condition nodes; adds only the name-taking constructor to Node.
 */
namespace Evolution.IndianHunter.Character.NPC.AI.BehaviourTree {
	public class ConditionNode : Node {
		public ConditionNode(string name = null):base(name){
			
		}
	}
}
