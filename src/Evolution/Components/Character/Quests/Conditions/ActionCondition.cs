using Evolution.Quests;

namespace Evolution.Components.Character.Quests.Conditions
{
	/// <summary>
	/// Completes when an action with the info's name and state arrives on the info's channel
	/// while the condition is started; it stays completed.
	/// </summary>
	internal class ActionCondition : Condition
	{
		private readonly ActionConditionInfo _Info;

		public ActionCondition(QuestContext context, ActionConditionInfo info)
			: base(context)
		{
			_Info = info;
		}

		protected override void Start()
		{
			base.Start();

			EvoApplication.ActionChannels[_Info.Channel].Add(HandleAction);
		}

		protected override void Stop()
		{
			base.Stop();

			EvoApplication.ActionChannels[_Info.Channel].Remove(HandleAction);
		}

		private void HandleAction(ActionData data)
		{
			if (data.Name == _Info.Name && data.State == _Info.State)
			{
				Completed = true;
			}
		}
	}
}
