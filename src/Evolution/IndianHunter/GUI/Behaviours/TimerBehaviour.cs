/*
 * Shows a countdown in mm:ss on a button, driven by TIMER channel actions. "timer" Start reads the
 * duration from a TimerConditionInfo tag, records the start time and shows the button, and "timer"
 * Stop hides it. "timerpoints" Start adds a bonus based on the remaining time to TimerPoints and
 * hides the button. InternalUpdate refreshes the text each frame and hides the button once the
 * time runs out.
 */
using System;
using Evolution.IndianHunter.GUI.Controls;

using Lanvovio.Mobile;
using Evolution.Components.Character.Quests.Conditions;

using UnityEngine;

namespace Evolution.IndianHunter.GUI.Behaviours
{
	class TimerBehaviour : BehaviourGenericBase<IHButton>
	{
		private float _StartTime;
		private float _CountDownTime;
		private IHButton _Target;
		
		protected override void Deinitialize (IHButton target)
		{
			EvoApplication.ActionChannels ["TIMER"].Remove (this.HandleAction);
			this._Target.Visible = false;
			_Target = null;
		}
		
		protected override void Initialize (IHButton target)
		{
			EvoApplication.ActionChannels ["TIMER"].Add (this.HandleAction);
			_Target = target;
			this._Target.Visible = false;
		}
		
		private void HandleAction (ActionData data)
		{
			// The cast needs the tag of a "timer" Start to be a TimerConditionInfo.
			if ("timer" == data.Name && data.State == ActionState.Start) {
				TimerConditionInfo info = (TimerConditionInfo)data.Tag;
				_CountDownTime = info.Time;
				Debug.Log ("set timer to " + _CountDownTime + " from " + data.Sender);
				this._Target.Visible = true;
				_StartTime = Time.time;
			}
			if ("timer" == data.Name && data.State == ActionState.Stop) {
				this._Target.Visible = false;
			}
			if ("timerpoints" == data.Name && data.State == ActionState.Start && data.Tag is System.Int32) {
				// One second is added to the remaining time: a 30-second timer with 10 seconds
				// elapsed gives 21.
				float remainingTime = _CountDownTime - ((Time.time - _StartTime) - 1);
				// Bonus is remaining × tag ÷ min(0.5, TimeAdjustment), truncated and floored at 0;
				// for example 21 × 2 ÷ 0.5 gives 84.
				StateManager.LevelStates.TimerPoints += Mathf.Max(0,(int) (remainingTime* (int) data.Tag / Mathf.Min(0.5f,Difficulty.Chosen.TimeAdjustment)));
				this._Target.Visible = false;
			}
		}
		
		protected override void InternalUpdate ()
		{
			float remainingTime = _CountDownTime - ((Time.time - _StartTime) - 1);
			if (remainingTime >= 0) {
				// For example, 125.7 seconds gives 2 minutes and 5 seconds, shown as "02:05".
				var minutes = Mathf.Max (0, (int)(remainingTime / 60));
				var seconds = (int)Mathf.Max (0, remainingTime - minutes * 60);
				this._Target.Text = minutes.ToString ("D2") + ":" + seconds.ToString ("D2");
			}
			// After expiry the button is hidden again on every frame, even after a Stop.
			if (remainingTime < 0) {
				this._Target.Visible = false;
			}
		}
	}
}
