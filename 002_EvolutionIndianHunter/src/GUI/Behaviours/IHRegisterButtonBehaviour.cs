using Lanvovio;
using Lanvovio.Mobile;
using Lanvovio.Mobile.UI;
using UnityEngine;
using Evolution.IndianHunter.Misc;
using Evolution.IndianHunter.GUI.Controls;

namespace Evolution.IndianHunter.GUI.Behaviours
{
	/// <summary>
	/// Register button behaviour with an empty click handler.
	/// </summary>
	internal class IHRegisterButtonBehaviour : RegisterButtonBehaviour
	{
		#region Methods

		/// <summary>
		/// Wires the click manually because this overload takes an IHButton rather than the base
		/// target type.
		/// </summary>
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

		/// <summary>
		/// Empty override, so a click has no effect beyond the subscription.
		/// </summary>
		protected override void HandleTargetClicked()
		{
		}

		#endregion
	}
}
