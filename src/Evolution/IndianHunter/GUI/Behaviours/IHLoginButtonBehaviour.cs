using Lanvovio;
using Lanvovio.Mobile;
using Lanvovio.Mobile.UI;
using UnityEngine;
using Evolution.IndianHunter.Misc;
using Lanvovio.Mobile.UI.Converter;
using Evolution.IndianHunter.GUI.Controls;

namespace Evolution.IndianHunter.GUI.Behaviours
{
	/// <summary>
	/// Login button behaviour: a click logs in with the mail and password typed on the login screen.
	/// </summary>
	internal class IHLoginButtonBehaviour : LoginButtonBehaviour {
		protected override void Initialize (Button target)
		{
			base.Initialize (target);
		}

		
		protected override void HandleTargetClicked()
		{
			Web.IHWebserviceManager.Instance.Login((UIContext.Instance["LoginUsername"] as TextField).Text, (UIContext.Instance["LoginPassword"] as TextField).Text);
		}
	}
}
