/*
 * Inverts the result of its first child: success becomes fail and fail becomes success, while
 * running and error pass through unchanged. Stop forwards to that child when one exists.
 */
using UnityEngine;

namespace Evolution.IndianHunter.Character.NPC.AI.BehaviourTree
{
    class NotDecorator : Decorator
    {
        float lastExecTimestamp;
        private float waitTime = 10f;

        public float WaitTime { get => waitTime; set => waitTime = value; }

        public NotDecorator(string name = null) : base(name)
        {
        }

        public override NodeState Execute()
        {
            // Execute requires at least one child; any further children are ignored.
            NodeState result = children[0].Execute();
            if (result == NodeState.success)
            {
                return NodeState.fail;
            }
            else if (result == NodeState.fail)
            {
                return NodeState.success;
            }
            return result;
        }
        public override void Stop()
        {
            if (children.Count > 0)
            {
                children[0].Stop();
            }
        }

    }

}
