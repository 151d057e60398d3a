/*
 * Value type pairing an attribute type with a modifier and a numeric value.
 */
namespace Evolution.IndianHunter.World.Items
{
	public struct ItemAttribute
	{
		public ItemAttributeModifier Modifier;

		public ItemAttributeType Type;

		public double Value;

		public ItemAttribute(ItemAttributeType type, ItemAttributeModifier modifier, double value)
		{
			Modifier = modifier;
			Type = type;
			Value = value;
		}

		public override string ToString()
		{
			// Returns the three fields separated by single spaces.
			return Type + " " + Modifier + " " + Value;
		}
	}
}
