namespace Evolution.IndianHunter.Character.NPC.AI.BehaviourTree
{
    /// <summary>
    /// Sets the same flag as TellGroupToMoveAction, shouldMove.
    /// </summary>
    class TellGroupToFleeAction: ActionNode
    {
        public TellGroupToFleeAction(string name = null):base(name)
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
