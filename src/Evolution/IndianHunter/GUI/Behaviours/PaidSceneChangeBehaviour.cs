/*
 * Scene change button for paid levels. A bought level loads directly; otherwise, when an
 * IAPManager instance exists, the button is switched to its purchased mode. It replaces the base
 * Initialize so it can keep the target for that step.
 */
using Evolution.IndianHunter.GUI.Controls;
using Evolution.IndianHunter.Misc;
using Evolution.IAP;
using UnityEngine;
using Evolution.IndianHunter;

namespace Evolution.IndianHunter.GUI.Behaviours
{
	public class PaidSceneChangeBehaviour : SceneChangeBehaviour
	{
		public string Scene { get; set; }
		private bool isAlreadyBought = false;
		private IHButton _target;

		public bool IsAlreadyBought 
		{
			get 
			{
				return isAlreadyBought;
			}
			set 
			{
				isAlreadyBought = value;
			}
		}

		protected override void Deinitialize(IHButton target)
		{
			target.Click -= HandleTargetClicked;
		}

		protected override void Initialize(IHButton target)
		{
			_target = target;
			target.Click += HandleTargetClicked;
		}

		protected override void HandleTargetClicked()
		{
			Debug.Log("Called HandleTargetClicked in PaidSceneBehaviour");
			if (isAlreadyBought)
			{
				StateManager.LoadLevel((Level)Scene, true);
			}
			else
			{
				IAPManager iap = IAPManager.Instance;
				// The cast requires the target to be a PaidLevelButton; any other IHButton throws
				// here.
				if (iap != null)
				{
                    ((PaidLevelButton)_target).ConfigurePurchasedMode();
				}
			}
		}
	}
}
