/*
 * An action node that adds nothing to ActionNode beyond its name-taking constructor.
 */
namespace Evolution.IndianHunter.Character.NPC.AI.BehaviourTree{
	public class AttackAction : ActionNode {
		public AttackAction(string name = null):base(name){}
	}
}
