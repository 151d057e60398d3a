namespace Evolution.IndianHunter.Character.NPC.AI.BehaviourTree
{
    /// <summary>
    /// Tells the group to flee; GroupFleesCondition reads the flag.
    /// </summary>
    class TellGroupToFleeAction: ActionNode
    {
        public TellGroupToFleeAction(string name = null):base(name)
        {
            State = NodeState.ready;
        }
        public override NodeState Execute()
        {
            groupBlackboard.shouldFlee = true;
            return NodeState.success;
        }
    }
}
