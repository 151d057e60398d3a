/*
 * Repeats its children as a sequence that never finishes. A fail or error from any child is passed
 * straight up, while a complete pass only yields running, so the parent keeps ticking it. The only
 * state kept between ticks is the child to resume at, which Stop clears before stopping every
 * child.
 */
using UnityEngine;

namespace Evolution.IndianHunter.Character.NPC.AI.BehaviourTree
{
    /// <summary>
    /// Runs children in order and, once all of them succeed, returns running and starts over from
    /// the first child on the next tick; resumes at the child that last returned running.
    /// </summary>
    public class Loop : Node
    {
        /// <summary>
        /// Child to resume at on the next tick; null means start from the first child.
        /// </summary>
        Node lastRunningNode = null;
        public Loop(string name = null) : base(name)
        {
        }

        public override NodeState Execute()
        {
            if (children == null)
            {
                Debug.LogWarning("No Valid Children in SequenceNode");
                return NodeState.error;
            }
            foreach (Node child in children)
            {
                // While a resume point is set, children before it are skipped without being
                // executed. Clearing it at the match lets every later child run in the same tick.
                if (lastRunningNode == null || child == lastRunningNode)
                {
                    lastRunningNode = null;
                    NodeState childResult = child.Execute();

                    if(child.name.Length > 0 && DebugOutput)
                        Debug.Log("Called Named Child: " + child.name);

                    if(childResult == NodeState.success && name == "AttackAnimationSequence")
                        Debug.Log("Called child in Sequence " + child.ToString() + " " + childResult.ToString());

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
            return NodeState.running;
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
