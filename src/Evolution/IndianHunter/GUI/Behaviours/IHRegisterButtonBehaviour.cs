/*
 * Sends a registration request on click, using the name, password and mail typed into three named
 * text fields. Initialize and Deinitialize attach the handler to an IHButton and remove it.
 */
using Lanvovio;
using Lanvovio.Mobile;
using Lanvovio.Mobile.UI;
using UnityEngine;
using Evolution.IndianHunter.Misc;
using Evolution.IndianHunter.GUI.Controls;

namespace Evolution.IndianHunter.GUI.Behaviours
{
	/// <summary>
	/// Register button behaviour: a click registers the name, mail and password typed on the form.
	/// </summary>
	internal class IHRegisterButtonBehaviour : RegisterButtonBehaviour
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
			// The arguments go in the order name, password, mail. A missing control, or one that
			// is not a TextField, makes its cast yield null, and reading Text then throws.
			Web.IHWebserviceManager.Instance.Register((UIContext.Instance["RegisterUsername"] as TextField).Text, (UIContext.Instance["RegisterPassword"] as TextField).Text, (UIContext.Instance["RegisterMail"] as TextField).Text);
		}

		#endregion
	}
}
