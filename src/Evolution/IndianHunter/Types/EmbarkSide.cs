/*
 * Two sides, Left and Right, with the default values 0 and 1.
 */
namespace Evolution.IndianHunter.Types
{
	public enum EmbarkSide
	{
		Left,
		Right
	}
}
