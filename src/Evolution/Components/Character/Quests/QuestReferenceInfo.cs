using Evolution.Quests;

namespace Evolution.Components.Character.Quests
{
	/// <summary>
	/// Names a quest of the same quest tree; a plain string converts to it.
	/// </summary>
	public class QuestReferenceInfo
	{
		private readonly string _Name;

		public QuestReferenceInfo(string name)
		{
			_Name = name;
		}

		public static implicit operator QuestReferenceInfo(string name)
		{
			return new QuestReferenceInfo(name);
		}

		/// <summary>
		/// Returns the quest of the context with this name, or null when there is none.
		/// </summary>
		public Quest GetReference(QuestContext context)
		{
			return context.GetQuest(_Name);
		}
	}
}
