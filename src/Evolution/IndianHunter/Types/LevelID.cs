namespace Evolution.IndianHunter.Types
{
	public enum LevelID : int
	{
		Level_01,
		Level_02,
		Level_03,
		Level_04,
		Level_05,
		Level_06,
		Level_07,
		Level_08,
		Level_09,
		Level_10,
		Level_11,
		Level_12,
		/// <summary>
		/// Regions, challenges and Map follow the twelve levels in one range.
		/// </summary>
		Region_01,
		Region_02,
		Region_03,
		Challenge_01,
		Challenge_02,
		Challenge_03,
		Map,
		AllLevels,
		None,

		// Levels and sub-areas the game parts name that have no member above. LevelID names
		// become level file names, PlayerPrefs and web keys, and arrays are sized by the number
		// of values, so each is a member of its own, appended with no explicit value so the
		// values stay contiguous and none of the above moves.
		// Start inventories of level sub-areas (ItemLibrary).
		Bonfire,
		Tipi,
		ShootTarget,
		PrairieStone,
		River,
		TramblingAspen,
		CreepingJuniper,
		BisonTrack,
		HorseHerd,
		WhiteBison,
		BisonBoss,
		BisonHide,
		Bow,
		WarArea,
		// Level checks of NPCs and HUD parts.
		HuntTutorial,
		HuntReader,
		BhuteaClearningFollow,
		Level12Boss,
		MapEasy,
		MapHard,
		LIBRARY_ALT,
		// Tutorial targets: any challenge level, and the market tutorial.
		CHALLENGE_COUNTER_ATTACK,
		Tutorial_Market,
		// Capacity requests sent by name to the web service.
		BASIC_TUTORIAL,
		ADVANCED_TUTORIAL,
		CHALLENGE_TUTORIAL,
	}
}
