/*
 * Opens the platform leaderboard screen when the target button is clicked.
 */
using UnityEngine;

using Lanvovio.Mobile;

namespace Evolution.IndianHunter.GUI.Behaviours
{
	class ShowHighscoreBehaviour : BehaviourGenericBase<Controls.IHButton>
	{
		private Controls.IHButton _Target;
		
		protected override void Deinitialize (Controls.IHButton target)
		{
			target.Click -= HandleTargetClicked;
			this._Target = null;
		}
		
		protected override void Initialize (Controls.IHButton target)
		{
			this._Target = target;
			target.Click += HandleTargetClicked;
		}
		
		private void HandleTargetClicked ()
		{
			// Social shows the leaderboard of whichever social platform Unity has active.
			Social.ShowLeaderboardUI();
		}
	}
}
