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
	/// Login button behaviour whose click handler does nothing, so a click only runs what the base
	/// class wires up.
	/// </summary>
	internal class IHLoginButtonBehaviour : LoginButtonBehaviour {
		protected override void Initialize (Button target)
		{
			base.Initialize (target);
		}

		
		/// <summary>
		/// Overriding with an empty body keeps the base click handling from running.
		/// </summary>
		protected override void HandleTargetClicked()
		{
			
		}
	}
}
