using System.Collections.Generic;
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

		private readonly List<BuildItemResourceInfo> _BuildItemResources = new List<BuildItemResourceInfo>();

		/// <summary>The recipe: the parts the item is built from, in build order.</summary>
		public List<BuildItemResourceInfo> BuildItemResources {
			get { return _BuildItemResources; }
		}

		/// <summary>True when the item has a recipe.</summary>
		public bool HasBuildResources {
			get { return BuildItemResources.Count > 0; }
		}

		public ItemInfo(uint id) {
			ID = id;
		}

		protected ItemInfo() { }

		/// <summary>
		/// True when the character's inventory holds at least one of every recipe part.
		/// </summary>
		public bool HasAllBuildResources(ICharacter character) {
			foreach (var part in BuildItemResources) {
				bool found = false;
				foreach (var slot in character.Inventory) {
					if (slot.Item == part.Item && slot.Count > 0) found = true;
				}
				if (!found) return false;
			}
			return true;
		}

		/// <summary>
		/// Takes one of every recipe part from the character's inventory and adds the item to it.
		/// </summary>
		public void Build(ICharacter character) {
			foreach (var part in BuildItemResources) {
				character.Inventory.CreateSlot(part.Item).Count--;
			}
			character.Inventory.CreateSlot(this).Count++;
		}

		public override string ToString() {
			return Name;
		}

	}
}
