/*
 * Buys a shield lasting Days in exchange for Cost beaver skins. BuyShield checks the resources,
 * shows a confirmation popup, and on confirmation asks the web service to add the shield. Only
 * when that call's callback runs are the skins removed and the popup destroyed.
 */
using UnityEngine;
using System.Collections.Generic;
using Evolution.IndianHunter.Types;
using Evolution.IndianHunter.Web;
using Evolution.IndianHunter;
using Evolution.IndianHunter.World.Resources;

/// <summary>
/// Shield cell view.
/// </summary>
public class ShieldCellViewController : MonoBehaviour {
	public int Cost = 100;
	public string CostString = string.Empty;
	public int Days = 1;	
	private bool IsBuying;
	public GameObject ConfirmPuchasePopup;
	
	/// <summary>
	/// Buys the shield.
	/// </summary>
	public void BuyShield()
	{
		IsBuying = true;
	
		// Checked before the popup opens; the skins are removed only later, in the web service
		// callback, where the removal is checked again.
		if (ResourceManager.Instance.HasResources (new Dictionary<ResourceType, int> () { { ResourceType.BeaverSkin, Cost } }) == false)
		{
			PopupManager.Instance.Alert("IH_NOT_ENOUGH_BEAVERSKINS_DESC","IH_NOT_ENOUGH_BEAVERSKINS_TITLE");
			IsBuying = false;
			return;
		}
		
		GameObject popupGO = EvoUIHelper.AddPopup (ConfirmPuchasePopup);
		PopUpBase popup = popupGO.GetComponent <PopUpBase> ();
		popup.OnConfirmAction = () => 
		{
			IHWebserviceManager.Instance.AddShield(
				Days, 
				(int x) => 
				{
					// A failed removal shows the alert but leaves the popup open; either way
					// IsBuying is cleared.
					if (ResourceManager.Instance.RemoveResources (new Dictionary<ResourceType, int> () { { ResourceType.BeaverSkin, Cost } }, false) == false)
					{
						PopupManager.Instance.Alert("IH_NOT_ENOUGH_BEAVERSKINS_DESC","IH_NOT_ENOUGH_BEAVERSKINS_TITLE");
					}
					else
					{
						Destroy (popupGO);
					}
					IsBuying = false;
					return;
				});
		};
	}
	
	private void Awake()
	{
		// Example: Cost 100 gives CostString "100".
		this.CostString = string.Empty + this.Cost;
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
}
