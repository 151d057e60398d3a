using Evolution.Quests;

namespace Evolution.Components.Character.Quests.Conditions
{
	/// <summary>
	/// Describes the action (channel, name and state) whose arrival completes an ActionCondition.
	/// </summary>
	public class ActionConditionInfo : ConditionInfo
	{
		public string Channel { get; private set; }
		public string Name { get; private set; }
		public ActionState State { get; private set; }

		public ActionConditionInfo(string channel, string name, ActionState state)
		{
			Channel = channel;
			Name = name;
			State = state;
		}

		protected override Condition CreateConditionObject(QuestContext context)
		{
			return new ActionCondition(context, this);
		}
	}
}
