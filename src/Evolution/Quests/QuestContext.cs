using System.Collections.Generic;

namespace Evolution.Quests
{
	/// <summary>
	/// The shared registry of one quest tree: every quest of the tree registers here, and
	/// QuestReferenceInfo finds quests here by name.
	/// </summary>
	public class QuestContext
	{
		private readonly List<Quest> _Quests = new List<Quest>();

		public QuestManager Manager { get; private set; }

		public QuestContext(QuestManager manager)
		{
			Manager = manager;
		}

		public void Register(Quest quest)
		{
			_Quests.Add(quest);
		}

		/// <summary>
		/// Returns the first registered quest with this name (a parent registers before its
		/// children), or null when there is none.
		/// </summary>
		public Quest GetQuest(string name)
		{
			return _Quests.Find(quest => quest.Info.Name == name);
		}
	}
}
