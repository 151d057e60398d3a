using UnityEngine;

namespace Evolution.Components.Character {
	/// <summary>
	/// Base description of an item: its id, name, icons and how it can be used. Items are compared
	/// by reference, so the catalogue instance is the item.
	/// </summary>
	public class ItemInfo {

		public uint ID { get; private set; }
		public string Name { get; set; }

		/// <summary>Small icon, e.g. on the weapon button.</summary>
		public Texture Icon { get; set; }
		/// <summary>Resource path of the large picture (learn box, blueprint).</summary>
		public string IconLarge { get; set; }
		/// <summary>Where the icon is placed on the blueprint once the item is built.</summary>
		public Vector2 IconPosition { get; set; }

		/// <summary>Usage flags; a sheet slot accepts the item when one of them is in its SlotUsage.</summary>
		public UsageType UsageType { get; protected set; }
		/// <summary>Only attachable items can be put into a sheet slot.</summary>
		public bool IsAttachable { get; protected set; }

		public ItemInfo(uint id) {
			ID = id;
		}

		protected ItemInfo() { }

		public override string ToString() {
			return Name;
		}

	}
}
