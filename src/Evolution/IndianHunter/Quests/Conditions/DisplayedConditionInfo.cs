using Evolution.Components.Character.Quests;
using Evolution.Quests;

namespace Evolution.IndianHunter.Quests.Conditions
{
	/// <summary>
	/// Carries the text that the mission goal displays put in place of the first "[..]" of the
	/// quest's goal text. Its DisplayedCondition never holds the quest back.
	/// </summary>
	public class DisplayedConditionInfo : ConditionInfo
	{
		public string StringToDisplay { get; private set; }

		public DisplayedConditionInfo(string stringToDisplay)
		{
			StringToDisplay = stringToDisplay;
		}

		protected override Condition CreateConditionObject(QuestContext context)
		{
			return new DisplayedCondition(context);
		}
	}
}
