/*
 * Keeps the global inventory in step with the web service's GlobalInventory group. InitInventory
 * restores slots from stored name-count pairs, and every count change on a slot is written back
 * under the item's name. New slots can be registered with the service before the slot-added event
 * is raised.
 */
using Evolution.Components.Character;
using Evolution.IndianHunter;
using Evolution.IndianHunter.Character;
using Evolution.IndianHunter.Web;
using Evolution.IndianHunter.World.Resources;
using UnityEngine;

namespace Evolution.IndianHunter.World.Items
{
	public class GlobalInventory : Inventory
	{
		public bool Initialized;

		public void InitInventory()
		{
			// Initialized becomes true only if the response has at least one pair; an empty or
			// missing response leaves it false.
			IHWebserviceManager.Instance.GetGroupValues("GlobalInventory", delegate(IHWebserviceManager.GroupResponse response)
			{
				if (response.Pairs != null && response.Pairs.Count > 0)
				{
					foreach (global::System.Collections.Generic.KeyValuePair<string, string> pair in response.Pairs)
					{
						// Restored slots are not announced to the service, since their values came
						// from it.
						AddInventorySlot(ItemLibrary.GetItem(pair.Key), int.Parse(pair.Value), notifyWebService: false);
					}
					Initialized = true;
				}
			});
		}

		protected override void HandleItemCountChanged(InventorySlot slot, int count)
		{
			IHWebserviceManager.Instance.StoreValue(slot.Item.Name, count.ToString(), "GlobalInventory", true, null);
			base.HandleItemCountChanged(slot, count);
		}

		protected InventorySlot AddInventorySlot(ItemInfo itemType, int startAmount = 0, bool notifyWebService = true)
		{
			InventorySlot inventorySlot = new InventorySlot(itemType);
			_Items.Add(inventorySlot);
			// The count is set before the change handler is attached, so this start amount does
			// not go through HandleItemCountChanged.
			inventorySlot.Count = startAmount;
			Debug.Log("Adding NEw INventory Slot for : " + itemType + " with amount: " + startAmount);
			inventorySlot.ItemCountChanged += HandleItemCountChanged;
			if (notifyWebService)
			{
				// The service entry is created with 0 rather than startAmount, and listeners hear
				// of the slot only after the service answers.
				IHWebserviceManager.Instance.StoreValue(itemType.Name, 0.ToString(), "GlobalInventory", true, delegate
				{
					if (_ItemSlotAdded != null)
					{
						_ItemSlotAdded(inventorySlot, startAmount);
					}
				});
			}
			else if (_ItemSlotAdded != null)
			{
				_ItemSlotAdded(inventorySlot, startAmount);
			}
			return inventorySlot;
		}
	}
}
