/*
 * Outcome of a mission, with fixed values: Started 0, Lost 1, Quit 2, Won 3.
 */
namespace Evolution.IndianHunter.Types
{
	public enum MissionState
	{
		Started = 0,
		Lost = 1,
		Quit = 2,
		Won = 3
	}
}
