/*
 * Contract for a level's scores: five point categories plus Points, all readable and writable
 * ints.
 */
namespace Evolution.IndianHunter.Types
{
	public interface ILevelStates
	{
		int FeatherPoints { get; set; }

		int MiscPoints { get; set; }

		int HuntPoints { get; set; }

		int TimerPoints { get; set; }

		int TrackPoints { get; set; }

		int Points { get; set; }
	}
}
