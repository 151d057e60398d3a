/*
 * Plain data holder with three integer counts: flora, fauna and wood.
 */
namespace Evolution.IndianHunter.World.Resources
{
	public class LevelCapacity
	{
		public int Flora;

		public int Fauna;

		public int Wood;
	}
}
