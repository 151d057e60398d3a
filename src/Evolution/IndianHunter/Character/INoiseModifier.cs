/*
 * Exposes two read-only nullable floats, either of which may be null.
 */
namespace Evolution.IndianHunter.Character
{
	public interface INoiseModifier
	{
		float? AbsoluteValue { get; }
		float? Damping { get; }
	}
}
