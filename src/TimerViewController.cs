/*
 * Counts down a quest timer and formats the time left into Text every frame. Actions arrive on the
 * "TIMER" channel: a "timer" execute starts the countdown from the condition's Time, completion
 * stops it, and "timerpoints" awards points scaled by the time left.
 */
using UnityEngine;
using System.Collections.Generic;
using Evolution.Components.Character.Quests.Conditions;
using Evolution;
using Evolution.IndianHunter;

public class TimerViewController : MonoBehaviour 
{
	float _startTime = 0;
	float _countDownTime = 0;
	
	public bool Active = false;
	public string Text = "0:00:0";

	void Update ()
	{
		InternalUpdate();
	}
	
	void OnDestroy()
	{
		EvoApplication.ActionChannels["TIMER"].Remove(HandleAction);
	}
	
	void Awake()
	{
		EvoApplication.ActionChannels["TIMER"].Add(HandleAction);
	}
	
	void HandleAction(ActionData data)
	{

		Debug.Log("Got HGere" + data);
		if ("timer" == data.Name && data.State == ActionState.Execute) 
		{
			TimerConditionInfo cond = (TimerConditionInfo)data.Tag;
			_countDownTime = cond.Time;
			
			Debug.Log("set timer to " + _countDownTime + " from " + data.Sender);
			
			Active = true;	
			_startTime = Time.time;
		}
		
		if ("timer" == data.Name && data.State == ActionState.Completed) 
		{
			Active = false;
		}
		
		if ("timerpoints" == data.Name && data.State == ActionState.Execute && data.Tag is int) 
		{
			var remainingTimeInSeconds = _countDownTime - (Time.time - _startTime) + 1;
			// With 60 s set, 30 s elapsed and a Tag of 10, remaining is 31 and the divisor is at
			// most 0.5, giving 620 points; negative results count as zero.
			StateManager.LevelStates.TimerPoints += Mathf.Max(0,(int)(remainingTimeInSeconds*(int)data.Tag/Mathf.Min(0.5f,Difficulty.Chosen.TimeAdjustment)));
			Active = false;
		}
	}
	
	protected void InternalUpdate()
	{
		// Adds one second to the time left, so 75.4 splits into 1 minute and 15 seconds and shows
		// as "01:15".
		var seconds = _countDownTime - (Time.time - _startTime) + 1;
				
		if( seconds >=0 ) 
		{
			var minutes = Mathf.Max(0, (int)(seconds / 60));
			var remainingSeconds =  (int)Mathf.Max(0,(seconds - (minutes * 60)));
			Text =  minutes.ToString ("D2") + ":" +  remainingSeconds.ToString ("D2");
		}
		
		// Text keeps its last value once seconds go negative.
		if (seconds<0) 
		{
			Active = false;
		}

	}
}
