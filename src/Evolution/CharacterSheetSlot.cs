/*
 * Holds one item for a character-sheet slot, accepting null or any item its Info allows, and
 * raises Changed after each real replacement.
 */
using Item = Evolution.Components.Character.ItemInfo;
using Info = Evolution.Components.Character.CharacterSheetSlotInfo;

namespace Evolution {
	public class CharacterSheetSlot {

		private CharacterSheetSlotChanged _Changed = null;
		private Item _Item = null;

		public Info Info { get; private set; }
		public Item Item {
			get { return _Item; }
			set {
				// Reassigning the current item does nothing, so no event fires.
				if (_Item != value) {
					if (value == null || Info.IsAssignable(value)) {
						_Item = value;
						// Copying the delegate first avoids a null call if the last handler
						// unsubscribes concurrently.
						var changed = _Changed;
						if (changed != null) changed(this);
					} else {
						throw new CharacterSheetException(string.Format("Item '{0}' cannot be assigned to the '{1}'-slot", value, Info.Name));
					}
				}
			}
		}

		public event CharacterSheetSlotChanged Changed {
			add { _Changed += value; }
			remove { _Changed -= value; }
		}

		internal CharacterSheetSlot(Info info) {
			Info = info;
		}

		public bool IsAssignable(Item item) {
			return Info.IsAssignable(item);
		}

	}

}
