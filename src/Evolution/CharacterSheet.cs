using System.Collections;
using System.Collections.Generic;
using Evolution.Components.Character;

namespace Evolution {
	/// <summary>
	/// The slots a character can attach items to, built from a CharacterSheetInfo in its slot
	/// order.
	/// </summary>
	public class CharacterSheet : IEnumerable<CharacterSheetSlot> {

		private readonly List<CharacterSheetSlot> _Slots = new List<CharacterSheetSlot>();
		private readonly ICharacter _Owner;
		private CharacterSheetSlotChanged _SlotChanged = null;

		/// <summary>
		/// The slot with the given name, or null if the sheet has none.
		/// </summary>
		public CharacterSheetSlot this[string name] {
			get {
				foreach (var slot in _Slots) {
					if (slot.Info.Name == name) return slot;
				}
				return null;
			}
		}

		/// <summary>
		/// Raised with the slot whenever the item of any slot changes.
		/// </summary>
		public event CharacterSheetSlotChanged SlotChanged {
			add { _SlotChanged += value; }
			remove { _SlotChanged -= value; }
		}

		public CharacterSheet(CharacterSheetInfo info, ICharacter owner) {
			_Owner = owner;
			foreach (var slotInfo in info.Slots) {
				var slot = new CharacterSheetSlot(slotInfo);
				slot.Changed += HandleSlotChanged;
				_Slots.Add(slot);
			}
		}

		/// <summary>
		/// Puts the item into the given slot, replacing what it holds, or without a slot into the
		/// first empty one that accepts it. False if the slot rejects the item or none is free.
		/// </summary>
		public bool AttachItem(ItemInfo item, CharacterSheetSlot slot = null) {
			if (slot == null) {
				foreach (var candidate in _Slots) {
					if (candidate.Item == null && candidate.IsAssignable(item)) {
						slot = candidate;
						break;
					}
				}
				if (slot == null) return false;
			} else if (!slot.IsAssignable(item)) {
				return false;
			}
			slot.Item = item;
			return true;
		}

		/// <summary>
		/// Finds the first slot whose usage includes all flags of the given usage.
		/// </summary>
		public bool FindSlot(UsageType usage, out CharacterSheetSlot slot) {
			foreach (var candidate in _Slots) {
				if ((candidate.Info.SlotUsage & usage) == usage) {
					slot = candidate;
					return true;
				}
			}
			slot = null;
			return false;
		}

		/// <summary>
		/// Empties the slot.
		/// </summary>
		public void ClearSlot(CharacterSheetSlot slot) {
			slot.Item = null;
		}

		public IEnumerator<CharacterSheetSlot> GetEnumerator() {
			return _Slots.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}

		private void HandleSlotChanged(CharacterSheetSlot slot) {
			// Local copy guards against concurrent unsubscribe.
			var changed = _SlotChanged;
			if (changed != null) changed(slot);
		}

	}
}
