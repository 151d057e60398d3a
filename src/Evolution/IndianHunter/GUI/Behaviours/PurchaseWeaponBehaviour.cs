/*
 * Weapon shop button behaviour. A click on an available weapon, or on one of four specific bow
 * entries, makes that weapon the single active one in its list.
 */
using System;
using Lanvovio;
using Lanvovio.Mobile;
using Lanvovio.Mobile.UI;
using UnityEngine;
using Evolution.IndianHunter.GUI.Controls;
using Evolution.IndianHunter.Misc;
using Evolution.IndianHunter.Types;
using Evolution.IAP;
using System.Collections.Generic;
using Evolution.IndianHunter;

namespace Evolution.IndianHunter.GUI.Behaviours
{
	[BehaviourComponent(typeof(WeaponShopButton))]
	public class PurchaseWeaponBehaviour : BehaviourGenericBase<WeaponShopButton>
	{
		#region Fields

		private WeaponShopButton _Target;
		private Action _ActiveWeaponChanged;

		#endregion

		#region Methods

		protected override void Deinitialize(WeaponShopButton target)
		{
			target.Click -= HandleTargetClicked;
			_Target = null;
		}

		protected override void Initialize(WeaponShopButton target)
		{
			target.Click += HandleTargetClicked;
			_Target = target;
		}

		#endregion

		#region Event-Handling

		private void HandleTargetClicked ()
		{
			if(_Target == null) {
				Debug.LogWarning("No Target in + " + this);
			}
			// Bow3, Bow4, BowSkin3 and BowSkin4 pass this check even when IsUpgradeAvailable is
			// false. Any other unavailable upgrade ends the click with no change.
			if(	!REFACTOR_LEGACY_TODO.IsUpgradeAvailable(_Target.Identifier) 
			   && this._Target.Identifier != UpgradeIdentifier.Bow3
			   && this._Target.Identifier != UpgradeIdentifier.Bow4
			   && this._Target.Identifier != UpgradeIdentifier.BowSkin3 
			   && this._Target.Identifier != UpgradeIdentifier.BowSkin4 )
			{
				
				IAPManager iap = IAPManager.Instance;

				return;
			}
			// Every weapon in the list is switched off before the target is switched on, so the
			// target ends up the only active one. Clicking an already active weapon changes
			// nothing.
			if (_Target.IsActive == false) {
				IEnumerable<WeaponShopButton> weapons = _Target.GetWeaponList();
				foreach (WeaponShopButton weaponButton in weapons) {
					weaponButton.IsActive = false;
				}
				_Target.IsActive = true;
			}
		}
		#endregion
	}
}
