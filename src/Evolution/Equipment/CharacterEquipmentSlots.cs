/*
 * Tracks which equipment item occupies each slot of one character and applies changes to the
 * character's transform. AttachItem empties the slot, calls the item's own Attach, records the
 * item as Equipped and then refreshes visibility. DetachItem reverses this and can put the slot's
 * default item back. After every change, CheckHideMask hides the items whose slots appear in the
 * combined hide masks of all equipped items.
 */
namespace Evolution.Equipment
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;
	
	[Serializable]
	public class CharacterEquipmentSlots 
	{
		/// <summary>
		/// Fallback item per slot, and the same item objects are shared by every instance. Slots
		/// missing here, such as Face or Pinny, stay empty when cleared.
		/// </summary>
		public static Dictionary<EquipmentSlot, EquipmentItem> DefaultSlotItems = new Dictionary<EquipmentSlot, EquipmentItem>()
		{
			{EquipmentSlot.Head, new EquipmentItem("avatar_a_head_all_01_01", true)},
			{EquipmentSlot.Body, new EquipmentItem("avatar_a_body_all_01_01", true)},
			{EquipmentSlot.Pants, new EquipmentItem("avatar_a_pants_all_01_01", true)},
			{EquipmentSlot.Shoes, new EquipmentItem("avatar_a_shoes_all_01_01", true)}
		};

		
		public Dictionary<EquipmentSlot, EquipmentItem> Slots = new Dictionary<EquipmentSlot, EquipmentItem>();

		public EquipmentWearable Wearable;
		
		public Transform Charakter; // _Character object
		
		public CharacterEquipmentSlots(Transform charakter, EquipmentWearable wearable)
		{
			Charakter = charakter;
			Wearable = wearable;
		}
		
		public bool CanAttachItem(EquipmentItem item)
		{
			return true;
		}
		
		/// <summary>
		/// Returns null for an empty slot instead of throwing, and the other methods test for that
		/// null.
		/// </summary>
		public EquipmentItem GetItemAtSlot(EquipmentSlot slot)
		{
			EquipmentItem item;
			var success = Slots.TryGetValue(slot, out item);
			
			if (!success)
				return null;
			
			return item;
		}
		
		public bool HasItemAttached(EquipmentSlot slot)
		{
			return (GetItemAtSlot(slot) != null);
		}
		
		// returns true if attachment was successful
		public bool AttachItem(EquipmentItem item, bool ignoreWearableMask = false)
		{
			if (!ignoreWearableMask && !this.CanAttachItem(item)) {
				Debug.LogWarning("Can't attach Item (Wrong wearable Mask): " + item.ToString());
				return false;
			}
			
			// The old item is detached with attachDefaultItem false, so DetachItem never calls
			// back into AttachItem here. If item.Attach then fails, the slot stays empty, because
			// the old item is already gone.
			EquipmentSlot slot = item.Slot;
			
			// Detach if already attached
			this.DetachItem(slot, false);						
			
			// Attach
			bool attachSuccess = item.Attach(Charakter);
			
			if (!attachSuccess)
			{
				Debug.LogWarning("Attaching Item failed: " + item.ToString());
				return false;
			}
			
			item.State = ItemState.Equipped;
			Slots[slot] = item;
			
			// Re-runs the Face item's Attach after a head change, and its result is ignored.
			if (slot == EquipmentSlot.Head) // when attaching head, reattach face if exists 
			{
				EquipmentItem faceItem;
				if (this.Slots.TryGetValue(EquipmentSlot.Face, out faceItem))
				{
					faceItem.Attach(Charakter);		
				}
			}
			
			
			this.CheckHideMask();
			
			return true;
		}
		
		public bool DetachItem(EquipmentItem item, bool attachDefaultItem = true)
		{
			if (item == null) {
				return false;
			}
			
			return this.DetachItem(item.Slot, attachDefaultItem);
		}

		/// <summary>
		/// Detaches the slot's item. Then, when attachDefaultItem is true and the slot has a
		/// default, it attaches that default and returns that result. Otherwise it returns true,
		/// also for a slot that was already empty. Detaching the default body itself therefore
		/// re-attaches the same default object.
		/// </summary>
		public bool DetachItem(EquipmentSlot slot, bool attachDefaultItem = true)
		{	
			var item = this.GetItemAtSlot(slot);

			if (item != null)
			{
				item.Detach(Charakter);
				item.State = ItemState.Available;
				Slots.Remove(slot);
				this.CheckHideMask();
			}
			
			if (attachDefaultItem)
			{
				EquipmentItem defaultItem;
				CharacterEquipmentSlots.DefaultSlotItems.TryGetValue(slot, out defaultItem);
				
				if (defaultItem != null) 
				{
					bool attachSuccess = this.AttachItem(defaultItem, false);
					return attachSuccess;
				}
			}

			
			return true;
		}
		
		public void AttachAllItems(List<EquipmentItem> items)
		{
			foreach (EquipmentItem item in items)
			{
				this.AttachItem(item);
			}
		}
		
		public void DetachAllItems()
		{
			// Loops over a copy because DetachItem removes entries and may re-add defaults while
			// the loop runs. Slots that have a default end up holding it again.
			foreach (KeyValuePair<EquipmentSlot, EquipmentItem> pair in new Dictionary<EquipmentSlot, EquipmentItem>(Slots))
			{
				EquipmentItem item = pair.Value;
				bool detachSuccess = this.DetachItem(item);
			}
		}

		/// <summary>
		/// User items go first, so the default pass only fills the slots they left empty.
		/// </summary>
		public void AttachUserAndDefaultItems(List<string> userItems)
		{
            List<EquipmentItem> items = getUserItems(userItems);
            this.AttachAllItems(items);

            this.AttachAllDefaultItems();
        }

	    public void AttachAllDefaultItems()
	    {
			foreach(KeyValuePair<EquipmentSlot, EquipmentItem> defaultSlotItem in CharacterEquipmentSlots.DefaultSlotItems)
			{
				EquipmentSlot slot = defaultSlotItem.Key;
				EquipmentItem item = defaultSlotItem.Value;

				if (!this.Slots.ContainsKey(slot)) 
                {
					this.AttachItem(item);
                }
			}
        }

        /// <summary>
        /// IDs whose item construction throws are logged and dropped, so the list can be shorter
        /// than the input.
        /// </summary>
        private List<EquipmentItem> getUserItems(List<string> userItems)
        {
            List<EquipmentItem> itemList = new List<EquipmentItem>();
            
            EquipmentItem item;
            foreach (string id in userItems)
           	{
           		try
           		{
            		item = new EquipmentItem(id);
					itemList.Add(item);
           		}
           		catch (Exception e) 
           		{
					Debug.LogWarning("Can't create Item by ID(" + id + "), probably not found. Exception: " + e.ToString());	
           		} 
            }

            return itemList;
        }

		/// <summary>
		/// Toggling the item that is already in its slot removes it, possibly restoring the
		/// default. Any other item replaces the slot's content.
		/// </summary>
		public bool ToggleItem(EquipmentItem item, bool attachDefaultItem = true, bool ignoreWearableMask = false)
		{
			if (item == null) {
				return false;
			}

			EquipmentSlot slot = item.Slot;
			EquipmentItem itemAtSlot = this.GetItemAtSlot(slot);
			
			if (item.Equal(itemAtSlot)) {
				return this.DetachItem(itemAtSlot, attachDefaultItem);
			}
			else {
				return this.AttachItem(item, ignoreWearableMask);
			}
		}

		public bool IsItemAttached(EquipmentItem item)
		{
			var slot = item.Slot;
			EquipmentItem itemAtSlot = this.GetItemAtSlot(slot);
			
			return item.Equal(itemAtSlot);
		}
		
		public List<string> AttachedItemsToArray(bool ignoreDefaultItems = true)
		{
			List<string> itemIDs = new List<string>();
			
			foreach (KeyValuePair<EquipmentSlot, EquipmentItem> pair in Slots)
			{
				EquipmentItem item = pair.Value;
				
				if (item == null) {
					continue;
				}
				
				if (ignoreDefaultItems && item.Default) {
					continue;
				}
				
				itemIDs.Add(item.ID);
			}
			
			return itemIDs;
		}
		
		/// <summary>
		/// Joins the IDs with quote-comma-quote inside brackets. IDs a and b give ["a","b"], and an
		/// empty list gives [].
		/// </summary>
		public string AttachedItemsToJSON(bool ignoreDefaultItems = true)
		{
			List<string> itemIDs = this.AttachedItemsToArray(ignoreDefaultItems);
			
			
			String json = "[";
			
			if (itemIDs.Count > 0) {
				json += "\"";
				json += String.Join("\",\"", itemIDs.ToArray());
				json += "\"";
			}
			
			json += "]";
			
			
			return json;
		}

		/// <summary>
		/// Treats EquipmentSlot values as bit flags: a slot is hidden when its bit is in HideMask
		/// and shown otherwise. Example: a head item whose HideSlotMask has the Face bit hides the
		/// Face item until that head is removed and this runs again.
		/// </summary>
		public void CheckHideMask()
		{
            int hideSlot = Convert.ToInt32(this.HideMask);
			
			foreach (KeyValuePair<EquipmentSlot, EquipmentItem> pair in Slots)
			{
				EquipmentSlot slot = pair.Key;
				EquipmentItem item = pair.Value;
				
				if (item == null) {
					continue;
				}
				
				bool hideItem = (Convert.ToInt32(slot) & hideSlot) > 0;
				
				if (hideItem) {
					item.Hide();
				}
				else {
					item.Show();
				}
			}
		}

		/// <summary>
		/// ORs every equipped item's HideSlotMask into one value. With no items the result is 0 and
		/// nothing is hidden.
		/// </summary>
		public EquipmentSlot HideMask
		{
			get
			{
				int hideMask = 0;
				
				foreach (KeyValuePair<EquipmentSlot, EquipmentItem> pair in Slots)
				{
					EquipmentItem item = pair.Value;
					
					hideMask |= Convert.ToInt32(item.HideSlotMask);
				}
				
				return (EquipmentSlot)hideMask;
			}
		}	
	}
}
