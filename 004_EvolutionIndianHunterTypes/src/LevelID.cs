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
		None
	}
}
