/*
 * Lists the outcomes a behaviour tree node can report; success is zero, the default.
 */
namespace Evolution.IndianHunter.Character.NPC.AI.BehaviourTree
{
	public enum NodeState
	{
		success,
		fail,
		ready,
		running,
		error
	}
}
