/*
 * Time-boxes its first child. On each tick it executes the child until more than WaitTime seconds
 * have passed since the decorator left ready, then stops the child and reports success without
 * running it. A child's success or fail is passed up and returns the decorator to ready, so the
 * next tick restarts the clock. Running and error are passed up while the clock keeps going.
 */
using UnityEngine;

namespace Evolution.IndianHunter.Character.NPC.AI.BehaviourTree
{
	internal class CountDownDecorator : Decorator {
        public float WaitTime {
            get {
                return this.waitTime;
            }
            set {
                this.waitTime = value;
            }
        }
        private float waitTime = 3f;

        float StartTime;
		public CountDownDecorator(string name = null):base(name) {
            State = NodeState.ready;
            // Overwritten on the first Execute, which is when timing actually starts.
            StartTime = Time.time;
        }
		
		public override NodeState Execute() {

            if (State == NodeState.ready)
            {
                StartTime = Time.time;
                State = NodeState.running;
            }


            if (State == NodeState.running)
            {
                // Example: with WaitTime 3 and timing started at t=10, at t=13.05 the difference
                // of 3.05 exceeds 3, so success is returned.
                if (Time.time - StartTime > WaitTime)
                {
                    Stop();                    
                    State = NodeState.ready;
                    return NodeState.success;
                }
                else
                {
                    // Needs at least one child; an empty list throws here.
                    var childstate = children[0].Execute();

                    if (childstate != NodeState.running)
                    {
                        if (childstate == NodeState.success || childstate == NodeState.fail)
                        {
                            State = NodeState.ready;                            
                        }
                    }
                    return childstate;
                }
            }
            return NodeState.error;
        }
				

        public override void Stop()
        {
            if(children.Count > 0)
            {
                children[0].Stop();
            }
            State = NodeState.ready;
        } 
	}
}
