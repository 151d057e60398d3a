/*
 * Crafting UI kinds: Nothing is 0, Arrow is 1, and the rest count up to Item at 5.
 */
namespace Evolution.IndianHunter.Types
{
	public enum CraftingUIType : int
	{
		Nothing = 0,
		Arrow = 1,
		Spear,
		Bow,
		Tomahawk,
		Item
	}
}
