using Evolution.Quests;

namespace Evolution.Components.Character.Quests.Triggers
{
	/// <summary>
	/// Sends the action its ActionTriggerInfo describes, with itself as the sender.
	/// </summary>
	internal class ActionTrigger : Trigger
	{
		private readonly ActionTriggerInfo _Info;

		public ActionTrigger(QuestContext context, ActionTriggerInfo info)
			: base(context)
		{
			_Info = info;
		}

		protected override void Execute()
		{
			new ActionData(this, _Info.Name, _Info.State, _Info.Arguments).Send(_Info.Channel);
		}
	}
}
