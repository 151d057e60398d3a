/*
 * Checks line of sight from the NPC body to the foe on the internal blackboard. It casts one ray
 * of unlimited length that only the three named layers can stop, with both ends raised one unit
 * above their transform positions.
 */
using UnityEngine;

namespace Evolution.IndianHunter.Character.NPC.AI.BehaviourTree
{
    class LOSCondition : ConditionNode
    {
        public override NpcCharacter Character {
            get {
                return base.Character;
            }
            set {
                base.Character = value;
            }
        }

        public LOSCondition(string name = null):base(name)
        {
            State = NodeState.ready;
        }

        public override NodeState Execute() {
            LayerMask mask = LayerMask.GetMask("Player", "T4MObj", "Obstacle");
            RaycastHit hit;

            Vector3 startPoint = body.transform.position;
            Vector3 my = new Vector3(startPoint.x, startPoint.y + 1, startPoint.z);

            Vector3 foe = new Vector3(internalBlackboard.lastNoticedFoe.transform.position.x, internalBlackboard.lastNoticedFoe.transform.position.y + 1, internalBlackboard.lastNoticedFoe.transform.position.z);
            Vector3 direction = foe - my;

            if(Physics.Raycast(my, direction, out hit, Mathf.Infinity, mask)){
                // Only a first hit whose transform equals the foe's transform counts as sight. Any
                // other collider in front returns fail, and a ray that hits nothing at all returns
                // error.
                if(hit.transform == internalBlackboard.lastNoticedFoe.transform){
                    return NodeState.success;
                }
                Debug.Log("FAILED!!!!!!" + hit.transform.name + "      " + internalBlackboard.lastNoticedFoe.transform.name);
                return NodeState.fail;
            }
            else{
                return NodeState.error;
            }
        }
    }
}
