/*
 * Marks the group blackboard as having sensed an enemy and copies this NPC's last noticed foe into
 * it; it always succeeds.
 */
namespace Evolution.IndianHunter.Character.NPC.AI.BehaviourTree
{
    class TellGroupEnemySensed: ActionNode
    {
        public TellGroupEnemySensed(string name = null):base(name)
        {
            State = NodeState.ready;
        }

        public override NodeState Execute()
        {
            groupBlackboard.enemySensed = true;
            groupBlackboard.lastNoticedFoe = internalBlackboard.lastNoticedFoe;
            return NodeState.success;
        }
    }
}
