/*
 * Clears the group's move flag and shared waypoint on the group blackboard and always succeeds,
 * undoing TellGroupToMoveAction and SetGroupWaypointAction.
 */
namespace Evolution.IndianHunter.Character.NPC.AI.BehaviourTree
{
    class TellGroupToStopAction : ActionNode
    {
        public TellGroupToStopAction(string name = null) : base(name)
        {
            State = NodeState.ready;
        }

        public override NodeState Execute()
        {
            groupBlackboard.shouldMove = false;
            groupBlackboard.NextGroupBisonWaypoint = null;
            return NodeState.success;
        }
    }
}
