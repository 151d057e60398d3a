/*
 * Sets the button's label at initialization: a stored username is shown as plain text, and
 * otherwise the localised log-in key is used.
 */
using Evolution.IndianHunter.GUI.Controls;
using Evolution.IndianHunter.Preloader;
using Lanvovio;
using Lanvovio.Mobile;
using UnityEngine;

namespace Evolution.IndianHunter.GUI.Behaviours
{
	[BehaviourComponent(typeof(IHButton))]
	internal class LoggedInBehaviour : BehaviourGenericBase<IHButton>
	{
		#region Methods

		protected override void Initialize(IHButton target)
		{
			target.Click += HandleTargetClicked;
			// GetString returns the given default, null, when the key was never saved, which
			// selects the log-in label.
			string username = PlayerPrefs.GetString("IH_USERNAME", null);
			if (username != null)
			{
				target.Text = username;
				target.TextKey = null;
			}
			else
			{
				target.TextKey = "IH_MENU_SERVER_LOG_IN";
			}
		}

		protected override void Deinitialize(IHButton target)
		{
			target.Click -= HandleTargetClicked;
		}

		#endregion

		#region Event-Handling

		private void HandleTargetClicked()
		{
		}

		#endregion
	}
}
