/*
 * Selects one of two volume channels; Music is value zero and the default.
 */
namespace Evolution.IndianHunter.GUI.Behaviours
{
	public enum VolumeTarget
	{
		Music,
		Effects
	}
}
