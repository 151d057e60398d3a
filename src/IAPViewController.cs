/*
 * Drives one in-app purchase button for the product named by Identifier. Start subscribes to
 * IAPManager's purchase, cancel, failure and product-list events, and OnDestroy removes the same
 * handlers. Start also tries to load the product's title, price and description, which the
 * product-list event reloads later. Buy refuses while a purchase is pending; otherwise it marks
 * one in progress and requests a single unit. A detailed success for this product grants Amount
 * beaver skins, stores the transaction info and unlocks an avatar item. Failure or cancel only
 * resets the flags.
 */
using Evolution.IAP;
using Evolution.IndianHunter;
using Evolution.IndianHunter.Types;
using Evolution.IndianHunter.Web;
using Evolution.IndianHunter.World.Resources;
using UnityEngine;

public class IAPViewController : MonoBehaviour
{
	public IAPIdentifier Identifier;
	public int Amount;

	public bool BuyingInProgress;
	public bool ReadyToBuy;

	public string Price = string.Empty;
	public string Description = string.Empty;
	public string Name = string.Empty;
	public string AmountString
	{
		get
		{
			return Amount.ToString(); ;
		}
	}

	public void Buy()
	{
		// A second tap before the store answers only shows an alert, so one button cannot have two
		// purchases pending.
		if (BuyingInProgress)
		{
			PopupManager.Instance.Alert("IH_BUYING_IN_PROGRESS_DESC", "IH_BUYING_IN_PROGRESS_TITLE");
			return;
		}

		BuyingInProgress = true;
		ReadyToBuy = false;
		IAPManager.Instance.purchaseProduct(Identifier, 1);
	}

	private void Start()
	{
		IAPManager.Instance.ProductSuccessfullyPurchased += InstanceOnProductSuccessfullyPurchased;
		IAPManager.Instance.ProductPurchaseCancelled += InstanceOnProductPurchaseCancelled;
		IAPManager.Instance.ProductPurchaseFailed += InstanceOnProductPurchaseFailed;
		IAPManager.Instance.ProductListReceivedFromServer += InstanceOnProductListReceivedFromServer;
		IAPManager.Instance.ProductSuccessfullyPurchasedDetailed += InstanceOnProductSuccessfullyPurchasedDetailed;
		// Product data may not be available yet, so a failure here is only logged and the
		// product-list handler fills the fields later.
		try
		{
			Name = IAPManager.Instance.GetProductTitle(Identifier);
			Price = IAPManager.Instance.GetProductPrize(Identifier);
			Description = IAPManager.Instance.GetProductDescription(Identifier);
		}
		catch (System.Exception)
		{
			Debug.LogWarning("Failed to load Productdata in Start");
		}
	}

	private void InstanceOnProductSuccessfullyPurchasedDetailed(IAPIdentifier productIdentifier, int quantity, string transactionInfo)
	{
		// Every button receives every purchase event, so only the button whose Identifier matches
		// grants the reward.
		if (productIdentifier == Identifier)
		{
			BuyingInProgress = false;
			ReadyToBuy = true;
			// Adds Amount to the current count: for example, 20 skins with an Amount of 50 sets
			// the count to 70.
			ResourceManager.Instance.SetResourceCount(ResourceType.BeaverSkin, ResourceManager.Instance.Resources[ResourceType.BeaverSkin] + Amount);
			// Appending the Unix time gives purchases made at different times different keys.
			IHWebserviceManager.Instance.StoreValue("Purchase_" + ResourceManager.Instance.GetUnixTime(), transactionInfo, "TRANSACTIONS");
			IHWebserviceManager.Instance.Inventory.AddUnlockedItem("avatar_a_headdress_all_07_01");
		}
	}

	private void OnDestroy()
	{
		IAPManager.Instance.ProductSuccessfullyPurchased -= InstanceOnProductSuccessfullyPurchased;
		IAPManager.Instance.ProductPurchaseCancelled -= InstanceOnProductPurchaseCancelled;
		IAPManager.Instance.ProductPurchaseFailed -= InstanceOnProductPurchaseFailed;
		IAPManager.Instance.ProductListReceivedFromServer -= InstanceOnProductListReceivedFromServer;
		IAPManager.Instance.ProductSuccessfullyPurchasedDetailed -= InstanceOnProductSuccessfullyPurchasedDetailed;
	}



	private void InstanceOnProductListReceivedFromServer()
	{
		Name = IAPManager.Instance.GetProductTitle(Identifier);
		Price = IAPManager.Instance.GetProductPrize(Identifier);
		Description = IAPManager.Instance.GetProductDescription(Identifier);
		Debug.Log(string.Format("Productlistrecieved setting PRice: {0}", Price));
	}

	/// <summary>
	/// This handler and the cancel handler do not check the product, so any failed or cancelled
	/// purchase re-enables every button.
	/// </summary>
	private void InstanceOnProductPurchaseFailed(string reason)
	{
		BuyingInProgress = false;
		ReadyToBuy = true;
	}

	private void InstanceOnProductPurchaseCancelled(string reason)
	{
		BuyingInProgress = false;
		ReadyToBuy = true;
	}

	private void InstanceOnProductSuccessfullyPurchased(IAPIdentifier productIdentifier, int quantity)
	{

	}

	private void Update()
	{

	}
}
