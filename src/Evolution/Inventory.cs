using System.Collections;
using System.Collections.Generic;
using Evolution.Components.Character;

namespace Evolution {
	/// <summary>
	/// The items a character carries, as slots with counts, and the count changes of all of them.
	/// </summary>
	public class Inventory : IEnumerable<InventorySlot> {

		protected List<InventorySlot> _Items = new List<InventorySlot>();
		/// <summary>Called with the new slot and its count when a slot is added.</summary>
		protected InventoryChangeHandler _ItemSlotAdded = null;
		private InventoryChangeHandler _ItemCountChanged = null;

		/// <summary>
		/// Raised with the slot and its new count when the count of any slot changes.
		/// </summary>
		public event InventoryChangeHandler ItemCountChanged {
			add { _ItemCountChanged += value; }
			remove { _ItemCountChanged -= value; }
		}

		/// <summary>
		/// Returns the slot holding the item, adding an empty one if there is none. A new slot is
		/// reported through _ItemSlotAdded when notify is set.
		/// </summary>
		public InventorySlot CreateSlot(ItemInfo item, bool notify = true) {
			foreach (var existing in _Items) {
				if (existing.Item == item) return existing;
			}
			var slot = new InventorySlot(item);
			_Items.Add(slot);
			slot.ItemCountChanged += HandleItemCountChanged;
			if (notify && _ItemSlotAdded != null) _ItemSlotAdded(slot, slot.Count);
			return slot;
		}

		/// <summary>
		/// Passes a slot's count change on to ItemCountChanged.
		/// </summary>
		protected virtual void HandleItemCountChanged(InventorySlot slot, int count) {
			// Local copy guards against concurrent unsubscribe.
			var changed = _ItemCountChanged;
			if (changed != null) changed(slot, count);
		}

		public IEnumerator<InventorySlot> GetEnumerator() {
			return _Items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}

	}
}
