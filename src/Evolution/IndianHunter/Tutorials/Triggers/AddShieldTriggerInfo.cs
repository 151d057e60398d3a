/*
 * Stores a shield duration in days and hands itself to each AddShieldTrigger it creates.
 */
using Evolution.Components.Character.Quests;

namespace Evolution.IndianHunter.Tutorials.Triggers
{
	public class AddShieldTriggerInfo : TriggerInfo
    {
		/// <summary>
		/// Set only by the constructor.
		/// </summary>
		public int Days { get; private set; }
		
		public AddShieldTriggerInfo(int days)
		{
            Days = days;
        }
		
		protected override Evolution.Quests.Trigger CreateConditionObject(Evolution.Quests.QuestContext context)
		{
			return new AddShieldTrigger(context, this);
		}
    }
}
