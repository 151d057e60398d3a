/*
 * Builds the bow's flight values in its constructor from the bow and arrow stats combined, and
 * publishes the resulting speed in the static ArrowSpeed.
 */
using UnityEngine;

using Evolution.IndianHunter;
using Evolution.IndianHunter.Character.Player;
using Evolution.IndianHunter.Types;

namespace Evolution.IndianHunter
{
	namespace World
	{
		namespace Weapons
		{
			[RequireComponent(typeof(TrailRenderer))]
			[AddComponentMenu("! EVO !/Items/Weapons/Bow")]
			public class ArrowWeapon : WeaponBase
			{
				private WeaponStats ArrowStats;
				
				private UpgradeIdentifier _purchasedDistanceID = UpgradeIdentifier.UpgradeArrowFlightDistance;
				private UpgradeIdentifier _purchasedWindID = UpgradeIdentifier.UpgradeArrowWindImmunity;
				
				public ArrowWeapon()
				{
					ArrowStats = REFACTOR_LEGACY_TODO.GetWeaponStats(IH_ItemType.WEAPON_Arrow);
					Stats = REFACTOR_LEGACY_TODO.GetWeaponStats(IH_ItemType.WEAPON_Bow);
			
					// Speed is the sum of both distances, e.g. 20 + 10 = 30, raised to 33 by the
					// upgrade; ArrowSpeed is static, so the last ArrowWeapon built sets it for all
					// readers.
					_Speed = Stats.distance + ArrowStats.distance;
					ArrowSpeed = Stats.distance + ArrowStats.distance;
					
					if(REFACTOR_LEGACY_TODO.IsUpgradeAvailable(_purchasedDistanceID))
					{
						_Speed *= 1.1f;
						ArrowSpeed = _Speed;
					}
					
					// The wind stats of bow and arrow are added, scaled by the chosen difficulty's
					// WindDeviation, then halved by the upgrade.
					_WindEffectStrength = ( Stats.wind + ArrowStats.wind ) * Difficulty.Chosen.WindDeviation;
					
					if(REFACTOR_LEGACY_TODO.IsUpgradeAvailable(_purchasedWindID))
					{
						_WindEffectStrength *= 0.5f;
					}
				}
				
				public static float OrigArrowSpeed = 24.0f;
				public static float ArrowSpeed = 24.0f;

				/// <summary>
				/// Arrow damage is used unless it is exactly 0. The property is declared virtual
				/// rather than override, so it hides the base property, and a WeaponBase reference
				/// reads Stats.damage instead.
				/// </summary>
				public virtual float DamageMultiplier
				{
					get
					{
						if (ArrowStats.damage != 0.0f) {
							return ArrowStats.damage;
						}
						return Stats.damage;
					}
				}
			}
		}
	}
}
