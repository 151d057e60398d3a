/*
 * Drives the popup shown while an item is crafting, which offers to skip the wait for beaver
 * skins. Setting Item reads the crafting status. If crafting is not finished, it stores the
 * remaining time and starts a coroutine. Every 0.1 s the coroutine refreshes the remaining time,
 * its display string, the skin cost for that time and whether the player can afford it. The popup
 * destroys itself once the time reaches zero. UseBeaverskins finishes crafting, deducts the
 * current cost, logs the spend and closes the popup.
 */
using Evolution;
using Evolution.IndianHunter;
using Evolution.IndianHunter.Types;
using Evolution.IndianHunter.Web;
using Evolution.IndianHunter.World;
using Evolution.IndianHunter.World.Items;
using Evolution.IndianHunter.World.Resources;
using UnityEngine;
using System.Collections;

public class CraftingInProgressViewController : MonoBehaviour
{
	public int BeaverskinCount = 0;
	public string BeaverskinCountString = "0";
	public bool EnoughBeaverskins = true;
	public int RemainingTime = 1;
	public string RemainingTimeString = "0";

	private CraftingItem _item;
	public CraftingItem Item
	{
		set
		{
			Debug.LogWarning("Setting item");
			_item = value;
			var craftingStatus = CraftingManager.Instance.GetCraftingStatus(_item.Type);
			if (!CraftingManager.Instance.CraftingFinished(_item.Type, craftingStatus))
			{
				RemainingTime = CraftingManager.Instance.CraftingFinishedTime(_item.Type, 
					CraftingManager.Instance.GetCraftingStatus(_item.Type));
				StartCoroutine(CheckCraftingFinished());
			}
		}
	}

	// Use this for initialization
	private void Start()
	{
	}

	public void UseBeaverskins()
	{
		if (EnoughBeaverskins)
		{
			Debug.Log("Clicked");
			CraftingManager.Instance.FinishCrafting(_item.Type);
			ResourceManager.Instance.RemoveResources(new System.Collections.Generic.Dictionary<ResourceType, int>()
				 { {ResourceType.BeaverSkin, BeaverskinCount } }, false);
			// The logged value is the item's name key and the skin count joined by a comma.
			IHWebserviceManager.Instance.StoreValue("BEAVERSKINSUSED_SKIPTIME_CRAFTING", _item.GetNameKey() + "," + BeaverskinCount, "TRANSACTIONS");
			Destroy(gameObject);
		}
		else
		{
			PopupManager.Instance.Alert("IH_NOT_ENOUGH_BEAVERS_DESC", "IH_NOT_ENOUGH_BEAVERS_TITLE");
		}
	}

	private IEnumerator CheckCraftingFinished()
	{
		// The time is re-queried at the top of each pass, so the pass that reaches zero still
		// updates the fields before the loop ends and the popup is destroyed.
		while (RemainingTime > 0)
		{
			RemainingTime = CraftingManager.Instance.CraftingFinishedTime(_item.Type, CraftingManager.Instance.GetCraftingStatus(_item.Type));
			RemainingTimeString = EvoApplication.GetTimeStringFromSeconds(RemainingTime);

			if (_item != null)
			{
				BeaverskinCount = ResourceManager.Instance.GetMissingBeaverskinsForTime(RemainingTime);
				BeaverskinCountString = BeaverskinCount.ToString();
				EnoughBeaverskins = ResourceManager.Instance.GetResourceCount(ResourceType.BeaverSkin) >= BeaverskinCount;
			}


			yield return new WaitForSeconds(0.1f);
		}
		Destroy(gameObject);
	}

}
