using Evolution.Quests;

namespace Evolution.Components.Character.Quests.Conditions
{
	/// <summary>
	/// Describes a countdown: the TimerCondition completes Time seconds after it starts. It is
	/// also the Tag of the TIMER "timer" action, from which the HUD shows the countdown.
	/// </summary>
	public class TimerConditionInfo : ConditionInfo
	{
		/// <summary>
		/// Countdown length in seconds of game time.
		/// </summary>
		public float Time { get; private set; }

		public TimerConditionInfo(float time)
		{
			Time = time;
		}

		protected override Condition CreateConditionObject(QuestContext context)
		{
			return new TimerCondition(context, this);
		}
	}
}
