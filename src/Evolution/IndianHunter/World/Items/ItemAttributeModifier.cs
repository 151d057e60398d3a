/*
 * Lists ways to combine attribute values; Undefined, value zero, is the default.
 */
namespace Evolution.IndianHunter.World.Items
{
	public enum ItemAttributeModifier
	{
		Undefined,
		Add,
		Mul,
		Sub
	}
}
