using System.Collections.Generic;
using System.Text;
using Evolution.Quests;

namespace Evolution.IndianHunter.GUI.Controls
{
	/// <summary>
	/// Text block listing each quest that changed state since the level loaded, one
	/// "name: state" line per quest in the order they first changed.
	/// </summary>
	public class QuestStateDisplay : IHTextBlock
	{
		private readonly List<Quest> _Quests = new List<Quest>();

		public QuestStateDisplay(string name = null) : base(name)
		{
			EvoApplication.ActionChannels["QUESTS"].Add(HandleQuestData);
			StateManager.LevelLoading += HandleLevelLoading;
		}

		public override void Dispose()
		{
			StateManager.LevelLoading -= HandleLevelLoading;
			EvoApplication.ActionChannels["QUESTS"].Remove(HandleQuestData);
			base.Dispose();
		}

		private void HandleQuestData(ActionData data)
		{
			Quest quest = data.Sender as Quest;
			if (quest != null && data.Name == "STATE_CHANGE")
			{
				if (!_Quests.Contains(quest))
				{
					_Quests.Add(quest);
				}
				UpdateText();
			}
		}

		private void HandleLevelLoading(Level level)
		{
			_Quests.Clear();
			UpdateText();
		}

		private void UpdateText()
		{
			StringBuilder text = new StringBuilder();
			foreach (Quest quest in _Quests)
			{
				text.Append(quest.Info.Name).Append(": ").Append(quest.State).Append('\n');
			}
			Text = text.ToString();
		}
	}
}
