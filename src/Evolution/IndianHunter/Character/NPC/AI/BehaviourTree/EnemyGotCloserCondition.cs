/*
 * Checks whether the last noticed foe has come nearer than it was when LastNoticedDistance was
 * recorded, using Threshold as the margin. Both values are read from the internal blackboard, and
 * this node never updates them.
 */
using UnityEngine;
using Evolution.IndianHunter.Character;

namespace Evolution.IndianHunter.Character.NPC.AI.BehaviourTree
{
    internal class EnemyGotCloserCondition : ConditionNode
    {
        public float Threshold
        {
            get
            {
                return this.threshold;
            }
            set
            {
                this.threshold = value;
            }
        }
        private float threshold = 0.2f;
        public EnemyGotCloserCondition(string name = null) : base(name) {
            State = NodeState.ready;


        }

        public override NodeState Execute()
        {


            if (State == NodeState.ready)
            {

                // Succeeds if the distance shrank by more than threshold, or if the foe is now
                // within threshold. Example with LastNoticedDistance 10 and threshold 0.2: at 9.7,
                // 9.9 < 10 so it succeeds; at 9.85, 10.05 is not less than 10 so it fails.
                if (Vector3.Distance(this.body.transform.position, this.internalBlackboard.lastNoticedFoe.transform.position) + threshold < this.internalBlackboard.LastNoticedDistance || Vector3.Distance(this.body.transform.position, this.internalBlackboard.lastNoticedFoe.transform.position) < threshold)
                {

                    return NodeState.success;
                }
                else
                {
                    return NodeState.fail;
                }
            }
            return NodeState.error;
        }
    }
}
