/*
 * Latches the body's GotHit event. The handler sets State to success and copies the body's last
 * noticed foe to the internal blackboard. The next Execute reports success once and rearms the
 * node to ready. The Character setter subscribes again on every assignment.
 */
using UnityEngine;
using Evolution.IndianHunter.Character;
using System;

namespace Evolution.IndianHunter.Character.NPC.AI.BehaviourTree
{
    internal class GotHitCondition : ConditionNode
    {
        public override NpcCharacter Character
        {
            get
            {
                return base.Character;
            }
            set
            {
                base.Character = value;
                body.GotHit += new Action(HandleGotHit);
            }
        }
        public GotHitCondition(string name = null) : base(name) {
            State = NodeState.ready;
        }

        public override NodeState Execute() {
            if (State == NodeState.success)
            {
                State = NodeState.ready;
                return NodeState.success;
            }
            else if (State == NodeState.ready)
            {

                return NodeState.fail;
            }
            return State;
        }

        void HandleGotHit()
        {
            State = NodeState.success;
            // Needs InternalBlackboard assigned before GotHit fires.
            this.internalBlackboard.lastNoticedFoe = this.body.lastNoticedFoe;
            
        }
    }
}
