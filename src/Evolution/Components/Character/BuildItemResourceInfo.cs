using UnityEngine;

namespace Evolution.Components.Character {
	/// <summary>
	/// One part of an item's recipe and where it is placed on the item's blueprint image.
	/// </summary>
	public class BuildItemResourceInfo {

		public ItemInfo Item { get; private set; }
		public Vector2 BuildPosition { get; private set; }

		public BuildItemResourceInfo(ItemInfo item, Vector2 buildPosition) {
			Item = item;
			BuildPosition = buildPosition;
		}

	}
}
