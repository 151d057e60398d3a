using Evolution.Quests;

namespace Evolution.Components.Character.Quests.Triggers
{
	/// <summary>
	/// Applies the change of its QuestStateTriggerInfo to the referenced quest. A name that
	/// resolves to no quest is skipped, as Quest does with its follow-up quests.
	/// </summary>
	internal class QuestStateTrigger : Trigger
	{
		private readonly QuestStateTriggerInfo _Info;

		public QuestStateTrigger(QuestContext context, QuestStateTriggerInfo info)
			: base(context)
		{
			_Info = info;
		}

		protected override void Execute()
		{
			Quest quest = _Info.QuestReference.GetReference(Context);
			if (quest == null)
			{
				return;
			}

			switch (_Info.Change)
			{
				case QuestStateChange.Pause:
					quest.Pause();
					break;
				case QuestStateChange.Resume:
					quest.Resume();
					break;
				case QuestStateChange.Stop:
					quest.Stop();
					break;
				case QuestStateChange.Completed:
					quest.Complete();
					break;
			}
		}
	}
}
