/*
 * Tries children in order each tick and remembers which child returned running. Only the selector
 * named Root stops a previously running child when a different child returns running or success.
 * An error from a child is logged and the search continues, so a pass where every child fails or
 * errors ends in fail.
 */
using UnityEngine;

namespace Evolution.IndianHunter.Character.NPC.AI.BehaviourTree
{
    /// <summary>
    /// Returns success when a child succeeds
    /// Returns fail when all children fail or when there are no children
    /// Returns error if there are no children or a child returns an unknown state
    /// </summary>
    public class Selector : Node
    {
        /// <summary>
        /// Child that returned running on the last tick. Stop forwards only to it, and it is
        /// cleared once that child is executed again.
        /// </summary>
        Node lastRunningNode = null;

        public Selector(string name = null) : base(name)
        {
        }

        public override NodeState Execute()
        {
            // With DebugOutput on, the selector's name and its children's names are logged before
            // any child runs.
            if(DebugOutput){
                Debug.Log("I am a Selector  and i got Called: "+name);
                Debug.Log("ChildCount: " + children.Count);
                foreach (var child in children)
                {
                    Debug.Log("Child: " + child.name);
                }
            }
            
            if (children == null)
            {
                
                return NodeState.error;
            }
            // Every tick starts at the first child, so a higher-priority child can take over from
            // one that was running.
            foreach (Node child in children)
            {
                NodeState childResult = child.Execute();
                if(name == "Root"){
                    if (childResult == NodeState.running || childResult == NodeState.success)
                    {
                        if(lastRunningNode != null && child != lastRunningNode)
                        {
                            lastRunningNode.Stop();
                        }
                    }
                }
               
                 
                if (child == lastRunningNode)
                {
                    lastRunningNode = null;
                }
                if (childResult == NodeState.success)
                {
                    return NodeState.success;
                }
                else if (childResult == NodeState.running)
                {
                    lastRunningNode = child;
                    return NodeState.running;
                }
                else if (childResult == NodeState.fail)
                {
                   
                }
                else if (childResult == NodeState.error)
                {
                   Debug.LogWarning("Error in Selector " + name +" in Child: " +child.name);
                }else{
                   Debug.LogWarning("Error in Selector Node child - returning error");
                    return NodeState.error;
                }
            }
            return NodeState.fail;
        }
        public override void Stop()
        {
                if (lastRunningNode != null)
                    lastRunningNode.Stop();
        }
    }
}
