namespace Evolution.Components.Character.Items
{
	/// <summary>
	/// A plain catalogue item: learning cards, recipe parts, potions. It is not attached to a
	/// sheet slot.
	/// </summary>
	public class MiscItem : ItemInfo
	{
		public MiscItem(uint id) : base(id)
		{
			UsageType = UsageType.Misc;
		}

		protected MiscItem() { }
	}
}
