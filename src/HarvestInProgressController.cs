/*
 * Lets the player skip a running harvest by paying beaver skins. Start takes the harvest info from
 * ResourceManager.actualInfo. Each frame, Update recomputes the skins needed for the remaining
 * time and whether the player holds that many. The pay method collects the harvest, deducts that
 * cost, logs the spend to the web service and closes the popup, or shows a not-enough alert.
 */
using Evolution.IndianHunter;
using Evolution.IndianHunter.Types;
using Evolution.IndianHunter.Web;
using Evolution.IndianHunter.World;
using Evolution.IndianHunter.World.Items;
using Evolution.IndianHunter.World.Resources;
using UnityEngine;

public class HarvestInProgressController : MonoBehaviour
{
	public int BeaverskinCount = 0;
	public string BeaverskinCountString;
	private HarvestableInfo info;
	public bool EnoughBeaverskins = true;

	// Use this for initialization
	private void Start()
	{
		info = ResourceManager.Instance.actualInfo;
	}

	// Update is called once per frame
	private void Update()
	{
		if (info != null)
		{
			BeaverskinCount = ResourceManager.Instance.GetMissingBeaverskinsForTime(ResourceManager.Instance.GetRemainingTime(info));
			BeaverskinCountString = BeaverskinCount.ToString();
			EnoughBeaverskins = ResourceManager.Instance.GetResourceCount(ResourceType.BeaverSkin) >= BeaverskinCount;
		}
	}

	public void UseBeaverSkinsToFinishCrafting()
	{
		// Uses the flag and count from the last Update, so the amount charged is the one currently
		// displayed.
		if (EnoughBeaverskins)
		{
			ResourceManager.Instance.TryCollect(info);
			ResourceManager.Instance.RemoveResources(new System.Collections.Generic.Dictionary<ResourceType, int>()
				 { {ResourceType.BeaverSkin, BeaverskinCount } }, false);
			IHWebserviceManager.Instance.StoreValue("BEAVERSKINSUSED_SKIPTIME_HARVESTING", BeaverskinCount.ToString(), "TRANSACTIONS");
			Destroy(gameObject);
		}
		else
		{
			PopupManager.Instance.Alert("IH_NOT_ENOUGH_BEAVERS_DESC", "IH_NOT_ENOUGH_BEAVERS_TITLE");
		}
	}
}
