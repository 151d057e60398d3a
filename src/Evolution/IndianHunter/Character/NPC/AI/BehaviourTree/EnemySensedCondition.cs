/*
 * Latches the body's PlayerSensed event. The handler sets State to success and records the foe and
 * its distance on the internal blackboard. The next Execute reports success once and rearms the
 * node to ready; every other tick in ready reports fail.
 */
using System;
using UnityEngine;
using Evolution.IndianHunter.Character;

namespace Evolution.IndianHunter.Character.NPC.AI.BehaviourTree
{
    internal class EnemySensedCondition : ConditionNode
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
                // Subscribes on each assignment, so setting Character twice makes the handler run
                // twice per event. The subscription uses body, which the base setter fills, so the
                // base setter must run first.
                body.PlayerSensed += new Action(HandlePlayerSensed);
                
            }
        }

        public EnemySensedCondition(string name = null) : base(name) {
            State = NodeState.ready;
        }

        public override NodeState Execute() {
            if (State == NodeState.success)
            {
                State = NodeState.ready;
                return NodeState.success;
            }
            else if(this.State == NodeState.ready)
            {

                return NodeState.fail;
            }
            return State;
        }   
        
        void HandlePlayerSensed()
        {
            Debug.Log(this.character.gameObject.name + "PLAYER SENCED");
            State = NodeState.success;
            // Needs InternalBlackboard assigned and body.lastNoticedFoe set by the time
            // PlayerSensed fires. The distance stored here is the baseline that
            // EnemyGotCloserCondition compares against.
            this.internalBlackboard.LastNoticedDistance = Vector3.Distance(this.body.transform.position, this.body.lastNoticedFoe.transform.position);
            this.internalBlackboard.lastNoticedFoe = this.body.lastNoticedFoe;
            
            
            
        }     
    }
}
