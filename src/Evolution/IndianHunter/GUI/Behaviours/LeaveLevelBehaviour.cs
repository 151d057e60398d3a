/*
 * Leaves the current level through StateManager.LeaveLevel whenever the button is clicked. The
 * handler is attached in Initialize and detached in Deinitialize.
 */
using Evolution.IndianHunter.GUI.Controls;
using Lanvovio;
using Lanvovio.Mobile;
using Lanvovio.Mobile.UI;
using UnityEngine;

namespace Evolution.IndianHunter.GUI.Behaviours
{
	[BehaviourComponent(typeof(IHButton))]
	public class LeaveLevelBehaviour : BehaviourGenericBase<IHButton>
	{
		#region Methods

		protected override void Deinitialize(IHButton target)
		{
			target.Click -= HandleTargetClicked;
		}

		protected override void Initialize(IHButton target)
		{
			target.Click += HandleTargetClicked;
		}

		#endregion

		#region Event-Handling

		private void HandleTargetClicked()
		{
            // Both flags are fixed values; the button supplies no data.
            StateManager.LeaveLevel(true, false);
		}

		#endregion
	}
}
