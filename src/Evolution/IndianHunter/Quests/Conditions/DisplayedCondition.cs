using Evolution.Quests;

namespace Evolution.IndianHunter.Quests.Conditions
{
	/// <summary>
	/// The condition of a DisplayedConditionInfo: it only carries display text, so it is completed
	/// as soon as it starts.
	/// </summary>
	internal class DisplayedCondition : Condition
	{
		public DisplayedCondition(QuestContext context)
			: base(context)
		{
		}

		protected override void Start()
		{
			base.Start();

			Completed = true;
		}
	}
}
