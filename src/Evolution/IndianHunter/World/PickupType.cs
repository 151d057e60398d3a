/*
 * Enumerates pickup modes; Default is value zero and what an unset field holds.
 */
namespace Evolution.IndianHunter.World
{
	public enum PickupType
	{
		Default,
		GlobalInventory,
		NoInventory
	}
}
