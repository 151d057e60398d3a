/*
 * Closes the in-game menu when its button is clicked by switching the UI back to the game and
 * re-enabling the raycast listener. Time is unpaused only when no other sender holds a pause. The
 * holder is tracked from PAUSE channel actions and forgotten whenever a level starts loading.
 */
using System;

using UnityEngine;

using Lanvovio.Mobile;

namespace Evolution.IndianHunter.GUI.Behaviours
{
	public class CloseIngameMenuBehaviour : BehaviourGenericBase<Controls.IHButton>
	{
		protected override void Deinitialize (Controls.IHButton target)
		{
			target.Click -= this.HandleTargetClicked;
			EvoApplication.ActionChannels["PAUSE"].Remove(this.HandlePauseAction);
			StateManager.LevelLoading -= new Action<Level>(HandleLevelLoading);
		}

		protected override void Initialize (Controls.IHButton target)
		{
			target.Click += this.HandleTargetClicked;
			EvoApplication.ActionChannels["PAUSE"].Add(this.HandlePauseAction);
			StateManager.LevelLoading += new Action<Level>(HandleLevelLoading);
		}

		private void HandleTargetClicked ()
		{
			// A stop for "senses2" goes to the TUTORIAL channel on every click, even when the menu
			// is not open.
			new ActionData (this, "senses2", ActionState.Stop).Send ("TUTORIAL");
			REFACTOR_LEGACY_TODO.ButtonClicked();
			if (StateManager.UIType == UIType.IngameMenu)
			{
				StateManager.UIType = UIType.Game;
				// The time scale stays as it is while another sender still holds a pause.
				if (_PausedSourceName == null) {
					Time.timeScale = 1;		
				}
				World.RaycastListener.Instance.Active = true;
			}
		}

		private string _PausedSourceName;
		private void HandlePauseAction (ActionData data)
		{
			// Only one pause holder is tracked, by its sender type name; only the same type can
			// release it. The senders name a pause and its end in their own pairs.
			if ((data.State == ActionState.Pause || data.State == ActionState.On || data.State == ActionState.Enter || data.State == ActionState.Start) && _PausedSourceName == null)
			{
				_PausedSourceName = data.Sender.GetType().Name;
			}
			else if ((data.State == ActionState.Resume || data.State == ActionState.Off || data.State == ActionState.Exit || data.State == ActionState.End) && _PausedSourceName == data.Sender.GetType().Name)
			{
				_PausedSourceName = null;
			}
			else
			{
				// This branch covers a second pause while one is already held, and a release sent
				// by a different type; both only log.
				Debug.Log("Bug in Pause framework. Compared types: " + _PausedSourceName + " - " + data.Sender.GetType().Name);
			}
		}

		/// <summary>
		/// Clearing on level load stops a pause left over from the previous level from keeping time
		/// frozen after the menu closes.
		/// </summary>
		private void HandleLevelLoading (Level level)
		{
			_PausedSourceName = null;
		}
	}
}
