/*
 * Acts as a repeating selector that keeps one child as the running branch across ticks. Each tick
 * executes children from the first, with no skipping to a resume point. When a different child
 * returns running or success, the previously running child is stopped before the new result is
 * used. Stop forwards only to that remembered child.
 */
using UnityEngine;

namespace Evolution.IndianHunter.Character.NPC.AI.BehaviourTree
{
    /// <summary>
    /// Tries children in order until one succeeds or all have failed, then returns running and
    /// starts again from the first child on the next tick; a running child or an unknown state
    /// ends the tick at once.
    /// </summary>
    public class LoopSelector : Node
    {
        /// <summary>
        /// Child that returned running on the last tick, or null. It is cleared when that child is
        /// executed again and is used to stop it when another child takes over.
        /// </summary>
        Node lastRunningNode = null;

        public LoopSelector(string name = null) : base(name)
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
                NodeState childResult = child.Execute();
                if ( childResult == NodeState.running || childResult == NodeState.success)
                {
                    if(lastRunningNode != null && child != lastRunningNode)
                    {
                        lastRunningNode.Stop();
                    }
                }
               
                 
                if (child == lastRunningNode)
                {
                    lastRunningNode = null;
                }
                if (childResult == NodeState.success)
                {
                    break;
                }
                else if (childResult == NodeState.running)
                {
                    lastRunningNode = child;
                    return NodeState.running;
                }
                else if (childResult == NodeState.fail)
                {
                   continue;
                }
                else if (childResult == NodeState.error)
                {
                   // Unlike an unknown state, an error from a child is logged and the search moves
                   // on, so a pass where every child errors also ends in running.
                   Debug.LogWarning("Error in Selector Node child - continuing");
                   continue;
				
                }
                else
                {
                   Debug.LogWarning("Error in Selector Node child - returning error");
                   return NodeState.error;
                }
            }
            return NodeState.running;
        }
        public override void Stop()
        {
                if (lastRunningNode != null)
                    lastRunningNode.Stop();
        }
    }
}
