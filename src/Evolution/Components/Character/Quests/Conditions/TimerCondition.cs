using System.Collections;
using Evolution.Quests;
using Lanvovio;
using UnityEngine;

namespace Evolution.Components.Character.Quests.Conditions
{
	/// <summary>
	/// Completes when the info's Time has passed since Start. Start sends TIMER "timer" with state
	/// Start and the info as Tag; Stop sends "timer" with state Stop.
	/// </summary>
	internal class TimerCondition : Condition
	{
		private readonly TimerConditionInfo _Info;
		private bool _Running;
		/// <summary>
		/// Counts the starts, so a countdown left over from an earlier start does nothing.
		/// </summary>
		private int _Run;

		public TimerCondition(QuestContext context, TimerConditionInfo info)
			: base(context)
		{
			_Info = info;
		}

		protected override void Start()
		{
			base.Start();

			_Running = true;
			_Run++;
			new ActionData(this, "timer", ActionState.Start, _Info).Send("TIMER");
			// This class is not a MonoBehaviour, so the TouchManager instance runs the countdown.
			TouchManager.Instance.StartCoroutine(CountDown(_Run));
		}

		/// <summary>
		/// Only a running countdown sends "timer" Stop, so stopping a condition that never started
		/// does not hide another timer.
		/// </summary>
		protected override void Stop()
		{
			base.Stop();

			if (_Running)
			{
				_Running = false;
				new ActionData(this, "timer", ActionState.Stop).Send("TIMER");
			}
		}

		private IEnumerator CountDown(int run)
		{
			yield return new WaitForSeconds(_Info.Time);

			if (_Running && run == _Run)
			{
				Completed = true;
			}
		}
	}
}
