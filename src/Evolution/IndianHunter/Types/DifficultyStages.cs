/*
 * Three difficulty levels as ints: easy is 0, normal is 1 and hard is 2.
 */
namespace Evolution.IndianHunter.Types
{
	public enum DifficultyStages : int
	{
		IH_DIFF_EASY = 0,
		IH_DIFF_NORMAL,
		IH_DIFF_HARD

	}
}
