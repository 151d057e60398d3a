/*
 * A composite that runs every child on each tick, in list order, and tolerates up to FailCount - 1
 * child failures per tick. When failures reach FailCount it stops all children, skips the
 * remaining ones and reports fail. Otherwise it reports running, so it never reports success
 * itself.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Evolution.IndianHunter.Character.NPC.AI.BehaviourTree
{
    public class Concurrent : Node
    {
        public int FailCount { get { return _failCount; } set { _failCount = value; } }
        private int _failCount = 2;

        public Concurrent(string name = null) : base(name)
        {            
        }

        public override NodeState Execute()
        {
            // Counted afresh on each tick, so failures from earlier ticks do not add up.
            int failCount = 0;

            if (children == null)
            {
                return NodeState.error;
            }

            foreach (Node child in children)
            {
                NodeState result = child.Execute();

                switch (result)
                {
                    case NodeState.success:
                        {

                            // Do nothing
                        }
                        break;

                    case NodeState.running:
                        {
                            // Do nothing
                        }
                        break;

                    case NodeState.fail:
                        {
                            failCount++;
                            // With the default FailCount of 2, children returning fail, success,
                            // fail stop the node at the third child. A FailCount of 1 or less ends
                            // the tick on the first failure.
                            if (failCount >= FailCount)
                            {
                                Stop();
                                return NodeState.fail;
                            }
                        }
                        break;

                    // An error from a child is only logged; it neither counts as a failure nor
                    // ends the tick.
                    case NodeState.error:
                        {
                            Debug.LogWarning("Error in Selector " + name + " in Child: " + child.name);
                        }
                        break;

                    // Any other state, such as ready, aborts the tick with error and leaves the
                    // later children unrun.
                    default:
                        {
                            Debug.LogWarning("Error in Selector Node child - returning error");
                            return NodeState.error;
                        }
                }
            }

            return NodeState.running;

        }

        /// <summary>
        /// Stops every child but leaves this node's own State as it was.
        /// </summary>
        public override void Stop()
        {
            foreach(Node child in this.children)
            {
                child.Stop();
            }
        }
    }
}
