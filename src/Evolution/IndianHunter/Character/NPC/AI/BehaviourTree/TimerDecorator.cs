/*
 * Runs its first child only once WaitTime seconds, 10 by default, have passed since construction
 * or since the child's last success. Before then it fails without executing the child.
 */
using UnityEngine;

namespace Evolution.IndianHunter.Character.NPC.AI.BehaviourTree
{
    class TimerDecorator : Decorator
    {
        float lastExecTimestamp;
        private float waitTime = 10f;

        public float WaitTime { get => waitTime; set => waitTime = value; }

        public TimerDecorator(string name= null) : base(name)
        {
            lastExecTimestamp = Time.time;
        }

        public override NodeState Execute()
        {
            if (Time.time - lastExecTimestamp < WaitTime)
            {
                return NodeState.fail;
            }
            NodeState result = children[0].Execute();

            if (result == NodeState.success)
            {
                // Only success restarts the wait. With WaitTime 10 and a success at 12 s, ticks
                // fail until 22 s.
                lastExecTimestamp = Time.time;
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
