/*
 * Opens the in-game menu either from a button click or from an ActionData named "toggleIngameMenu"
 * on the MISC channel. Both paths end in HandleTargetClicked.
 */
using Lanvovio.Mobile;
using Lanvovio.Mobile.UI;
using Evolution.IndianHunter.GUI.Controls;
using Evolution.IndianHunter.World;
using UnityEngine;

namespace Evolution.IndianHunter.GUI.Behaviours
{
	public class ToggleIngameMenuBehaviour : BehaviourGenericBase<IHButton>
	{
		protected override void Deinitialize(IHButton target)
		{
			target.Click -= HandleTargetClicked;
			EvoApplication.ActionChannels[ "MISC"].Remove(HandleActionData);
		}

		protected override void Initialize(IHButton target)
		{
			target.Click += HandleTargetClicked;
		    EvoApplication.ActionChannels["MISC"].Add(HandleActionData);
		}

        void HandleActionData(ActionData obj)
		{
            if (obj.Name == "toggleIngameMenu")
            {
                Debug.Log("TOGGLING INGAME MENU");
                HandleTargetClicked();    
            }
			
		}

		void HandleTargetClicked()
		{
			// This only opens the menu: if it is already showing, nothing happens. Opening also
			// freezes game time to 0 and switches off RaycastListener.
			if (StateManager.UIType != UIType.IngameMenu)
			{
				StateManager.UIType = UIType.IngameMenu;
				Time.timeScale = 0f;

				RaycastListener.Instance.Active = false;
			}
		}
	}
}
