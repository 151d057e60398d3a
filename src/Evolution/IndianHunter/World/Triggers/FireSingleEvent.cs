/*
 * Two enums, an event kind and its content; each first member is the zero default.
 */
namespace Evolution.IndianHunter.World.Triggers
{
	public enum SingleEventType
	{
		Sound,
		Music,
		Animation
	}
	
	public enum SingleEventContent
	{
		Misc,
		Level_04_Song
	}
}
