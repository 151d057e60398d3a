namespace Evolution.IndianHunter.Character.NPC.AI.BehaviourTree {
	public partial class Node {
		/// <summary>
		/// One tick of this node. A node without behaviour of its own (Random, ActionNode,
		/// AttackAction) runs nothing, not even its children, and reports error; a Selector logs
		/// that and tries its next child.
		/// </summary>
		public virtual NodeState Execute() {
			return NodeState.error;
		}
	}
}
