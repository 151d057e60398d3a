using System;

namespace Evolution.Components.Character.Items
{
	/// <summary>
	/// A weapon: attachable to a weapon slot, of one classification. Ammunition of the selected
	/// weapon is any inventory weapon of the same classification.
	/// </summary>
	public class WeaponInfo : ItemInfo
	{
		/// <summary>
		/// The traits a classification is made of.
		/// </summary>
		[Flags]
		public enum PrivateClassification
		{
			HandThrowable = 1 << 0,
			Spear = 1 << 1,
			Tomahawk = 1 << 2,
			Bow = 1 << 3,
			Weidenring = 1 << 4,
		}

		/// <summary>
		/// The kinds of weapon. The parts name them differently, so several names share a value:
		/// the character code calls the bow Ranged and BowAndArrows, the tomahawk Throwing and Axe.
		/// </summary>
		public enum WeaponClassification
		{
			Spear = PrivateClassification.Spear | PrivateClassification.HandThrowable,
			Tomahawk = PrivateClassification.Tomahawk | PrivateClassification.HandThrowable,
			Bow = PrivateClassification.Bow,
			Weidenring = PrivateClassification.Weidenring | PrivateClassification.HandThrowable,

			Ranged = Bow,
			Throwing = Tomahawk,
			Axe = Tomahawk,
			BowAndArrows = Bow,
		}

		public WeaponClassification Classification { get; private set; }

		public WeaponInfo(uint id, WeaponClassification classification) : base(id)
		{
			Classification = classification;
			UsageType = UsageType.Weapon;
			IsAttachable = true;
		}

		protected WeaponInfo() { }
	}
}
