namespace Evolution.Components.Character {
	/// <summary>
	/// Describes a character sheet: the slots a CharacterSheet is built with, in order.
	/// </summary>
	public class CharacterSheetInfo {

		public uint ID { get; private set; }
		public CharacterSheetSlotInfo[] Slots { get; private set; }

		public CharacterSheetInfo(uint id, CharacterSheetSlotInfo[] slots) {
			ID = id;
			Slots = slots;
		}

	}
}
