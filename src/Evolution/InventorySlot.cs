using Evolution.Components.Character;

namespace Evolution {
	/// <summary>
	/// One item of an inventory and how many of it are held.
	/// </summary>
	public class InventorySlot {

		private InventoryChangeHandler _ItemCountChanged = null;
		private int _Count = 0;

		public ItemInfo Item { get; private set; }

		/// <summary>
		/// Setting a different value raises ItemCountChanged with the new count.
		/// </summary>
		public int Count {
			get { return _Count; }
			set {
				// Same count again: no change, no event.
				if (_Count != value) {
					_Count = value;
					// Local copy guards against concurrent unsubscribe.
					var changed = _ItemCountChanged;
					if (changed != null) changed(this, value);
				}
			}
		}

		public event InventoryChangeHandler ItemCountChanged {
			add { _ItemCountChanged += value; }
			remove { _ItemCountChanged -= value; }
		}

		public InventorySlot(ItemInfo item) {
			Item = item;
		}

	}
}
