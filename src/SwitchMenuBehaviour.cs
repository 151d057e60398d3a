/*
 * Switches the UI to StateToSwitchTo on click. For some active states an intermediate state is
 * assigned first: the listed equipment slot states go to EquipmentShopSlotBoots, and
 * HuntingTipiSelection goes to TipiMainMenu.
 */
using UnityEngine;
using Evolution.IndianHunter;
using Evolution.IndianHunter.GUI;

public class SwitchMenuBehaviour : MonoBehaviour
{
	public UIState StateToSwitchTo;

    public int switchToState;
	
	// Use this for initialization
	void Start()
	{
		
	}
	
	// Update is called once per frame
	void Update()
	{
		
	}

	void OnClick()
	{
		if (((int)StateManager.ActiveUI & 47) > 0)
		{
	        switch (StateManager.ActiveUI)
	        {
	        case UIState.EquipmentShopSlotGauntlet:
	        case UIState.EquipmentShopSlotJacket:
	        case UIState.EquipmentShopSlotCoats:
	        case UIState.EquipmentShopSlotBandana:
	        case UIState.EquipmentShopSlotEarring:
	            StateManager.ActiveUI = UIState.EquipmentShopSlotBoots;
	            break;
	        case UIState.HuntingTipiSelection:
	            StateManager.ActiveUI = UIState.TipiMainMenu;
	            break;
	        }
		}

		// Runs on every click after any intermediate assignment, so StateToSwitchTo is the last
		// value assigned.
		StateManager.ActiveUI = StateToSwitchTo;
	}
}
