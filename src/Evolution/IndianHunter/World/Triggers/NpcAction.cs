/*
 * Enumerates NPC trigger actions; Target is the only member, value zero.
 */
namespace Evolution.IndianHunter.World.Triggers
{
	public enum NpcAction
	{
		Target
	}
}
