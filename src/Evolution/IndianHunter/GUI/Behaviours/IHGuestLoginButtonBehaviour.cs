/*
 * Handles the guest login click: it runs the base guest login, resets the main menu name button to
 * its log-in label, and then switches the active UI to the main menu.
 */
using Lanvovio;
using Lanvovio.Mobile;
using Lanvovio.Mobile.UI;
using UnityEngine;
using Evolution.IndianHunter.Misc;
using Evolution.IndianHunter.GUI.Controls;

namespace Evolution.IndianHunter.GUI.Behaviours
{
	internal class IHGuestLoginButtonBehaviour : GuestLoginBehaviour
	{
		#region Methods

		protected void Initialize(IHButton target)
		{
			target.Click += this.HandleTargetClicked;
		}

		protected void Deinitialize(IHButton target)
		{
			target.Click -= this.HandleTargetClicked;
		}

		#endregion

		#region Event-Handling

		protected override void HandleTargetClicked()
		{
			base.HandleTargetClicked();
			((UIContext.Instance["MainMenuNameButton"] as IHButton)).TextKey = "";
			((UIContext.Instance["MainMenuNameButton"] as IHButton)).TextKey = "IH_MENU_SERVER_LOG_IN";
			StateManager.ActiveUI = UIState.MainMenu;
		}

		#endregion
	}
}
