/*
 * Player ranks with fixed int values from Gatherer at 0 to Chief at 5.
 */
namespace Evolution.IndianHunter.Types
{
	public enum RankingClass : int
	{
		Gatherer = 0,
		Scout = 1,
		Hunter = 2,
		Warrior = 3,
		MedicineMan = 4,
		Chief = 5
	}
}
