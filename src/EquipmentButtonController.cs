/*
 * Backs a shop button for one equipment item. Setting item copies the item's image, name,
 * description and condition text keys and its resource cost, then broadcasts the cost to
 * PopulateResourceGrid handlers. BuyItem adds the item to the inventory and deducts the resources
 * if the player has them; otherwise it opens the missing-resources popup. That popup's beaver-skin
 * callback does the same purchase, but passes true as RemoveResources' second argument. Both
 * successful paths destroy the button.
 */
using System.Collections.Generic;
using Evolution.Common;
using Evolution.Components;
using Evolution.Equipment;
using Evolution.IndianHunter;
using Evolution.IndianHunter.Types;
using Evolution.IndianHunter.Web;
using Evolution.IndianHunter.World;
using Evolution.IndianHunter.World.Items;
using Evolution.IndianHunter.World.Resources;
using UnityEngine;		

public class EquipmentButtonController : MonoBehaviour
{
	public Dictionary<ResourceType, int> resources;

	private EquipmentItem _item;

	public EquipmentItem item
	{
		set
		{
			_item = value;
			ImagePath = value.GetImagePath();
			TitleKey = value.GetNameTextKey();
			DescriptionKey = value.GetDescTextKey();
			resources = value.ResourceCost;
			// The condition key is the name key with "_CND" appended, so "X" becomes "X_CND".
			ConditionKey = value.GetNameTextKey() + "_CND";
			Debug.Log(resources);
			// BroadcastMessage calls PopulateResourceGrid on this object and on all of its
			// children.
			BroadcastMessage("PopulateResourceGrid", resources);
		}
	}

	public string ImagePath = string.Empty;
	public string TitleKey = string.Empty;
	public string DescriptionKey = string.Empty;
	public string ConditionKey = string.Empty;


	private GameObject _notEnoughResourcesPopup;
	public GameObject MissingResourcePopup;

	public void BuyItem()
	{
		if (ResourceManager.Instance.HasResources(resources))
		{
			IHWebserviceManager.Instance.Inventory.AddItem(_item);
			ResourceManager.Instance.RemoveResources(resources, false);
			Destroy(gameObject);
		}
		else
		{
			InstantiateNotEnoughResourcesPrefab(MissingResourcePopup);
		}
	}

	public void InstantiateNotEnoughResourcesPrefab(GameObject prefab)
	{
		_notEnoughResourcesPopup = EvoUIHelper.AddPopup(prefab);
		MissingResourcesPopupViewController scriptAttachedToPopup = _notEnoughResourcesPopup.GetComponent<MissingResourcesPopupViewController>();
		scriptAttachedToPopup.Resources = resources;
		scriptAttachedToPopup.PayWithBeaverskinAction += CtrlOnPayWithBeaverskinAction;
	}

	private void CtrlOnPayWithBeaverskinAction()
	{
		IHWebserviceManager.Instance.Inventory.AddItem(_item);
		ResourceManager.Instance.RemoveResources(resources, true);
		Debug.Log("Destroyign ths");
		Destroy(gameObject);
		Debug.Log("Destroyign done ");
	}

	// Use this for initialization
	private void Start()
	{
	}

	// Update is called once per frame
	private void Update()
	{
	}
}
