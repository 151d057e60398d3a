/*
 * Enumerates clans; NoClan is value zero, so an unset Clan field reads as NoClan.
 */
namespace Evolution.IndianHunter.Web
{
	public enum Clan
	{
		NoClan,
		Lakota,
		Pawnee,
		Comanche
	}
}
