using System;

namespace Evolution.IndianHunter.World.Items
{
	/// <summary>
	/// The attributes of main character are changed by upgrading items.
	/// </summary>
	public enum ItemAttributeType
	{
		/// <summary>
		/// Undefined is value 0. The comment groups are only visual, and every value depends on its
		/// position in the whole list.
		/// </summary>
		Undefined,
		// Damage
		GeneralDamage,
		BowDamage,
		ArrowDamage,
		TomahawkDamage,
		SpearDamage,
		// Range
		GeneralRange,
		BowRange,
		ArrowRange,
		TomahawkRange,
		SpearRange,
		// Wind Effect
		GeneralWindEffect,
		BowWindEffect,
		ArrowWindEffect,
		TomahawkWindEffect,
		SpearWindEffect,
		// Ammo
		BowAmmo,
		TomahawkAmmo,
		SpearAmmo,
		// Potions
		HealingPotion,
		PoisonPotion,
		MultiplayerPotion,
		// Quivers
		HealingPotionQuiver,
		PoisonPotionQuiver,
		MultiplayerPotionQuiver,
		// Skills
		Noise,
		TracesClearlyVisible,
		Speed,
		LearningBoxesMoreEXP,
		Riding,
		Jumping,
		ShootingAndRiding,
		// Shaman Resources
		SpiritsBreath,
		WoodResourceBonus,
		HerbResourceBonus,
		PoisonousPlantResourceBonus,
		// Clan
		Protection,
		WorkerForce,
		// Spirit animal
		/// <summary>Cooldown of the spirit-animal guide (SpiritAnimalViewController).</summary>
		CatCast
	}
}
