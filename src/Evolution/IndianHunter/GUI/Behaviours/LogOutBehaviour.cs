/*
 * On click, hides its own button and sets the active UI to the connection error state. Initialize
 * keeps a reference to the button for this.
 */
using Evolution.IndianHunter.GUI.Controls;
using Lanvovio;
using Lanvovio.Mobile;
using UnityEngine;
using Evolution.IndianHunter.Preloader;
using Evolution.IndianHunter;

namespace Evolution.IndianHunter.GUI.Behaviours
{
	[BehaviourComponent(typeof(IHButton))]
	internal class LogOutBehaviour : BehaviourGenericBase<IHButton>
	{
		#region Methods

        /// <summary>
        /// Set in Initialize; the click handler reads it, so Initialize must run before any click.
        /// </summary>
        private IHButton thisButton;

		protected override void Initialize(IHButton target)
		{
            thisButton = target;
			target.Click += HandleTargetClicked;
		}

		protected override void Deinitialize(IHButton target)
		{
			target.Click -= HandleTargetClicked;
		}

		#endregion

		#region Event-Handling

		private void HandleTargetClicked()
		{
            thisButton.Visible = false;
            StateManager.ActiveUI = UIState.ConnectionError;
		}

		#endregion
	}
}
