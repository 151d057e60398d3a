using Evolution.Quests;

namespace Evolution.Components.Character.Quests.Triggers
{
	/// <summary>
	/// Describes a change (pause, resume, stop or complete) that a QuestStateTrigger applies to
	/// another quest of the same quest tree.
	/// </summary>
	public class QuestStateTriggerInfo : TriggerInfo
	{
		public QuestStateChange Change { get; private set; }
		public QuestReferenceInfo QuestReference { get; private set; }

		public QuestStateTriggerInfo(QuestStateChange change, QuestReferenceInfo quest)
		{
			Change = change;
			QuestReference = quest;
		}

		protected override Trigger CreateConditionObject(QuestContext context)
		{
			return new QuestStateTrigger(context, this);
		}
	}
}
