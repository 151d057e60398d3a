/*
 * Base for decorator nodes; adds only the name-taking constructor to Node.
 */
namespace Evolution.IndianHunter.Character.NPC.AI.BehaviourTree {
	public class Decorator : Node {
		public Decorator(string name = null):base(name){
			
		}
	}
}
