namespace Evolution.IndianHunter.World.Items
{
	/// <summary>
	/// The identifiers how the items can be distinguished
	/// </summary>
	public enum CraftingItemTypeOld
	{
		/// <summary>
		/// Each tag is a single power of two, so tags can be combined with bitwise OR. For example,
		/// Weapon | Bow gives 33, and Nothing (0) means no tag.
		/// </summary>
		Nothing = 0,

		/* some items belong together, these tags represent the "combination" property of items
		 */
		Weapon = 1,
		Crafting = 2,
		Spear = 4,
		Tomahawk = 8,
		Arrow = 16,
		Bow = 32
	}
}
