/*
 * Enumerates NPC actions; Eat is the only member, value zero, hence also the default.
 */
namespace Evolution.IndianHunter.Character.NPC
{
	public enum ActionEnum
	{
		Eat
	}
}
