namespace Evolution.Components.Character {
	/// <summary>
	/// Describes one slot of a character sheet: its name, the bone items are attached to and the
	/// usages it accepts.
	/// </summary>
	public class CharacterSheetSlotInfo {

		public uint ID { get; private set; }
		public string Name { get; set; }
		/// <summary>Name of the attachment bone; null for slots without a model, like ABILITIES.</summary>
		public string TransformName { get; set; }
		/// <summary>Usages the slot accepts; several flags may be set.</summary>
		public UsageType SlotUsage { get; set; }

		public CharacterSheetSlotInfo(uint id) {
			ID = id;
		}

		/// <summary>
		/// True for an attachable item whose usage shares at least one flag with the slot's usage.
		/// </summary>
		public bool IsAssignable(ItemInfo item) {
			return item.IsAttachable && (SlotUsage & item.UsageType) != UsageType.None;
		}

	}
}
