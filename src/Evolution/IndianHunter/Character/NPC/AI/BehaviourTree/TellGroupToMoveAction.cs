/*
 * Sets the group blackboard's move flag without touching the shared waypoint and always succeeds;
 * TellGroupToStopAction clears the flag.
 */
namespace Evolution.IndianHunter.Character.NPC.AI.BehaviourTree
{
    class TellGroupToMoveAction: ActionNode
    {
        public TellGroupToMoveAction(string name = null):base(name)
        {
            State = NodeState.ready;
        }

        public override NodeState Execute()
        {
            groupBlackboard.shouldMove = true;
            return NodeState.success;
        }
    }
}
