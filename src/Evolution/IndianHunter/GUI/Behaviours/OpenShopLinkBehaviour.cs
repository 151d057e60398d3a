/*
 * Opens one fixed store page address with Application.OpenURL on every click. Unlike
 * OpenLinkBehaviour, it has no settable address.
 */
using Lanvovio;
using Lanvovio.Mobile;
using Lanvovio.Mobile.UI;
using UnityEngine;
using Evolution.IndianHunter;
using Evolution.IndianHunter.Misc;
using Evolution.IndianHunter.GUI.Controls;

namespace Evolution.IndianHunter.GUI.Behaviours
{
	[BehaviourComponent(typeof(IHButton))]
	public class OpenShopLinkBehaviour : BehaviourGenericBase<IHButton>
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
			// The address is part of the code, so changing the target page means editing this
			// line.
			Application.OpenURL("https://itunes.apple.com/de/app/evolution-indian-hunter/idAPP_STORE_ID?mt=8");
		}

		#endregion
	}
}
