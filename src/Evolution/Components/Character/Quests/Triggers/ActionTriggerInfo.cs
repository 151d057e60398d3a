using Evolution.Quests;

namespace Evolution.Components.Character.Quests.Triggers
{
	/// <summary>
	/// Describes an action that an ActionTrigger sends on a channel: its name, state and tag.
	/// </summary>
	public class ActionTriggerInfo : TriggerInfo
	{
		public string Channel { get; private set; }
		public string Name { get; private set; }
		public ActionState State { get; private set; }
		/// <summary>
		/// Sent as the Tag of the action; can be null.
		/// </summary>
		public object Arguments { get; private set; }

		public ActionTriggerInfo(string channel, string name, ActionState state = ActionState.Started, object arguments = null)
		{
			Channel = channel;
			Name = name;
			State = state;
			Arguments = arguments;
		}

		protected override Trigger CreateConditionObject(QuestContext context)
		{
			return new ActionTrigger(context, this);
		}
	}
}
