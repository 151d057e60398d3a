using Evolution.Quests;

namespace Evolution.Components.Character.Quests
{
	/// <summary>
	/// Decides the outcome of a quest from its conditions and child quests.
	/// </summary>
	public class QuestStateManager
	{
		/// <summary>
		/// Failed when a child quest has failed; Completed when every condition and every child
		/// quest is completed. Otherwise, and always for a quest that is not Active, it returns
		/// Active, which leaves the quest as it is.
		/// </summary>
		public QuestState IsQuestCompleted(Quest quest)
		{
			if (quest.State != QuestState.Active)
			{
				return QuestState.Active;
			}

			bool completed = true;
			foreach (Quest child in quest.Childs)
			{
				if (child.State == QuestState.Failed)
				{
					return QuestState.Failed;
				}
				completed &= (child.State == QuestState.Completed);
			}

			foreach (Condition condition in quest.Conditions)
			{
				completed &= condition.Completed;
			}

			return completed ? QuestState.Completed : QuestState.Active;
		}
	}
}
