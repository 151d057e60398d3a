/*
 * Runs children in order and returns success only when every child succeeds, passing up the first
 * fail, error or running. After running it resumes at that child on the next tick. Stop clears the
 * resume point and stops every child.
 */
using UnityEngine;

namespace Evolution.IndianHunter.Character.NPC.AI.BehaviourTree
{
    public class Sequence : Node
    {
        Node lastRunningNode = null;
        public Sequence(string name = null) : base(name)
        {
        }
        public override NodeState Execute()
        {
            if (children == null)
            {
                return NodeState.error;
            }
            foreach (Node child in children)
			{
                // Children before the resume point are skipped, not run again.
                if (lastRunningNode == null || child == lastRunningNode)
                {
					lastRunningNode = null;
					NodeState childResult = child.Execute();

					if (childResult == NodeState.running)
					{
						lastRunningNode = child;
						return NodeState.running;
					}
					else if (childResult == NodeState.fail)
					{
						return NodeState.fail;
					}
					else if (childResult == NodeState.error)
					{
						return NodeState.error;
					}
				}
			}
			return NodeState.success;
		}
		public override void Stop()
		{
			lastRunningNode = null;
			foreach (var child in children)
			{
				child.Stop();
			}
		}
	}
}
