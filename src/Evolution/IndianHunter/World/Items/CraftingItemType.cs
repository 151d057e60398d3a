/*
 * Enumerates craftable weapons, quivers, skills, ammo and potions. Values run from zero in
 * declaration order, so Undefined is the default and inserting a member shifts every later value.
 */
namespace Evolution.IndianHunter.World.Items
{
	/// <summary>
	/// The identifiers how the items can be distinguished
	/// </summary>
	public enum CraftingItemType
	{
		Undefined,
		Bow,
		Arrow,
		Tomahawk,
		Spear,
		BowQuiver,
		TomahawkQuiver,
		SpearQuiver,
		HealingPotionQuiver,
		PoisonPotionQuiver,
		MultiplayerPotionQuiver,
		VigiliantLynx,
		EagleEye,
		WindInHisHair,
		SlyFox,
		Riding,
		Jumping,
		SpiritsBreath,
		WoodCutterAxe,
		HerbSickle,
		Toxicology,
		Worker,
		BowAmmo,
		TomahawkAmmo,
		SpearAmmo,
		HealingPotion,
		PoisonPotion,
		MultiplayerPotion
	}
}
