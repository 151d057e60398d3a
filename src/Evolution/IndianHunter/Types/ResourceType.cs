namespace Evolution.IndianHunter.Types
{
	public enum ResourceType : int
	{
		Feather = 0,
		Skin = 1,
		Food = 2,
		Bone = 3,
		Worker = 4,
		BeaverSkin = 5,
		/// <summary>
		/// Time and later members follow from BeaverSkin = 5, so Time is 6.
		/// </summary>
		Time,
		RerollPotion,
		MedicalPlant,
		PoisonousPlant,
		Wood,

		// Resources the game parts name that have no member above. Names become web keys
		// ("<name>_HARVESTED"), are parsed from server replies and become texture paths, and
		// CombatMessageViewController walks the values 0..count-1, so each is a member of its
		// own, appended without explicit values so the values stay contiguous.
		// Harvesting (ResourceManager).
		Flora,
		Iron,
		Stone,
		Silex,
		Obsidian,
		Copper,
		Beads,
		// Crafting costs (CraftingManager).
		Ivory,
		BeaverFur,
		GoldBars,
		SilverBars,
		// Consumable costs (ConsumableItem).
		Tobacco,
		FishMeat,
		Berries,
		MammotRedHair,
		BoarHair,
		MammotMeat,
		// Feather rewards (StateManager.GiveUserRewards).
		Eyeball,
		EyeTurkey,
		Rattlesnake,
		Eagle,
		Golem,
		// Cheats and the resource panel (ResourcePanelViewController).
		Killpoint,
		HARVESTABLE_ITEMS,
		// Crafting costs of the tipi loader (TipiController).
		Adelaer,
		Ameise,
		Biber,
		Bison,
		Fasan,
		Fischer,
		Hase,
		Highland,
		Hirsch,
		Lachs,
		Weissfisch,
	}
}
