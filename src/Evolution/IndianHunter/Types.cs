/*
 * Holds project-wide enums for item identifiers, UI context kinds and NPC kinds. None of them
 * assigns explicit values, so each member's integer is its position counting from zero. The first
 * member of each enum is what an unassigned field of that type holds. Any value stored or
 * serialized as an integer depends on this order, so adding members only at the end keeps existing
 * stored values valid.
 */
namespace Evolution.IndianHunter
{
	// put all global enums and constants here
	public enum IH_ItemType
	{
		/// <summary>
		/// TEST_Stone is value 0 and therefore the default; IH_CHIEFCARD_20_YOUNGMAN, the last
		/// member, is 96.
		/// </summary>
		TEST_Stone,
		WEAPON_Spear_0,
		WEAPON_Spear_1,
		WEAPON_Bow,
		WEAPON_Tomahawk,
		TRAIL,
		IH_LEVEL_01_BONFIRE,
		IH_LEVEL_01_WAMBLEE,
		IH_LEVEL_01_TIPI,
		IH_LEVEL_01_SHOOTTARGET,
		IH_LEVEL_01_WEIDENRING,
		IH_LEVEL_02_PRAERIE_STONE,
		IH_LEVEL_02_RIVER,
		IH_LEVEL_02_TRAMBLING_ASPEN,
		IH_LEVEL_03_BISON_TRACK,
		IH_LEVEL_03_GRANNENKIEFER,
		IH_LEVEL_03_JIMSONWEED,
		IH_LEVEL_03_WILDER_SALBEI,
		IH_LEVEL_03_SASKATOON_BERRIES,
		IH_LEVEL_05_BISON_DEAD,
		IH_LEVEL_05_BISON_SKIN,
		IH_LEVEL_05_BISON_BONE,
		IH_LEVEL_08_CROW_TRACK,
		ITEM_WATERBAG,
		ITEM_Bowstring,
		ITEM_Bowwood,
		/// <summary>
		/// Entries are not grouped by level or prefix: IH_LEVEL_02_CREEPING_JUNIPER follows
		/// ITEM_Bowwood, so moving a member next to its group would renumber every member after it.
		/// </summary>
		IH_LEVEL_02_CREEPING_JUNIPER,
		IH_LEVEL_03_WILDE_ZWIEBEL,
		IH_LEVEL_05_BOTTLE_BAND,
		IH_LEVEL_05_BOTTLE_KOERPER,
		IH_LEVEL_05_BOTTLE_KORDEL,
		IH_LEVEL_05_BOTTLE_MAIN,
		IH_LEVEL_05_BOTTLE_STOEPSEL,
		IH_LEVEL_04_BLUE_GRAMA,
		IH_LEVEL_04_BUFFALO_GRASS,
		IH_LEVEL_04_WIND,
		IH_LEVEL_04_THE_BISON,
		IH_LEVEL_04_WHITE_BISON,
		IH_LEVEL_04_BISON_HUNT,
		IH_LEVEL_04_BISON_USAGE,
		IH_LEVEL_07_BOW_WOOD,
		IH_LEVEL_07_BOW_LINEN,
		IH_LEVEL_07_BOW_STRING,
		IH_LEVEL_07_BOW_ORNAMENTS,
		IH_LEVEL_07_BOW,
		IH_LEVEL_03_TRACKS,
		IH_LEVEL_03_DOGWOOD,
		IH_LEVEL_05_TUMBLEWEED,
		IH_LEVEL_06_PURPLE_CONE_FLOWER,
		IH_LEVEL_06_HICKORY_TREE,
		IH_LEVEL_06_WILDE_ZWIEBEL,
		IH_LEVEL_08_KRIEGE_DER_INDIANER,
		IH_LEVEL_08_DIE_CROW,
		IH_LEVEL_08_PURPLE_PRARIE_CLOVER,
		IH_LEVEL_09_GRIZZLY,
		IH_LEVEL_09_WAPITI,
		IH_LEVEL_09_WAFFEN_DER_INDIANER,
		IH_LEVEL_10_TUGENDEN_DER_LAKOTA,
		IH_LEVEL_10_MUTPROBEN_UND_RITUALE,
		IH_LEVEL_10_DOTTED_BLAZING_STAR,
		IH_LEVEL_11_KUNST_DER_TARNUNG,
		IH_LEVEL_11_DAS_LEBEN_DER_CROW,
		IH_LEVEL_11_EICHE,
		IH_LEVEL_04_PFERD,
		IH_LEVEL_02_ROTSCHWANZFALKE,
		IH_LEVEL_08_INFOWOLF,
		/// <summary>
		/// WEAPON_Arrow has value 66, apart from the other WEAPON_ members at 1 to 4.
		/// </summary>
		WEAPON_Arrow,
		IH_LEVEL_07_KOYOTE,
		IH_LEVEL_13_PRAERIEHUND,
		IH_LEVEL_10_KLAPPERSCHLANGE,
		IH_LEVEL_02_WASCHBAER,
		IH_LEVEL_07_BIBER,
		IH_LEVEL_16_SCHWARZBAER,
		IH_LEVEL_15_EAGLE,
		/// <summary>
		/// The three potion members take values 74 to 76.
		/// </summary>
		IH_HEALING_POTION,
		IH_REROLL_POTION,
		IH_POISON_POTION,
		/// <summary>
		/// The twenty chief-card members run consecutively from 77 to 96.
		/// </summary>
		IH_CHIEFCARD_01_BARBONCITO,
		IH_CHIEFCARD_02_BIGFOOT,
		IH_CHIEFCARD_03_BLACKCOAL,
		IH_CHIEFCARD_04_BLACKKETTLE,
		IH_CHIEFCARD_05_CHOCHISE,
		IH_CHIEFCARD_06_CRAZYHORSE,
		IH_CHIEFCARD_07_GERONIMO,
		IH_CHIEFCARD_08_IGNACIO,
		IH_CHIEFCARD_09_JOSEPH,
		IH_CHIEFCARD_10_JOSEPHBRANT,
		IH_CHIEFCARD_11_LONGDOG,
		IH_CHIEFCARD_12_OBJIIBWA,
		IH_CHIEFCARD_13_POUNDMAKER,
		IH_CHIEFCARD_14_QUANAHPARKER,
		IH_CHIEFCARD_15_REDCLOUD,
		IH_CHIEFCARD_16_SHARITARISH,
		IH_CHIEFCARD_17_SITTINGBULL,
		IH_CHIEFCARD_18_WASHAKIE,
		IH_CHIEFCARD_19_WOVOKA,
		IH_CHIEFCARD_20_YOUNGMAN
	}

	public enum UIType
	{
		Undefined,
		UI,
		Game,
		IngameMenu
	}

	public enum NPC
	{
		Akecheta,
		Animal,
		Crow,
		Bird,
		/// <summary>A human hunter NPC; NpcCharacter puts it on the player's team.</summary>
		Hunter
	}
}
