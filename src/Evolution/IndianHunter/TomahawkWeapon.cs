/*
 * Sets the tomahawk's speed and wind strength from its weapon stats when constructed.
 */
using UnityEngine;

using Evolution.IndianHunter;
using Evolution.IndianHunter.Types;

namespace Evolution.IndianHunter
{
	namespace World
	{
		namespace Weapons
		{
			[RequireComponent(typeof(TrailRenderer))]
			[AddComponentMenu("! EVO !/Items/Weapons/Tomahawk")]
			public class TomahawkWeapon : WeaponBase
			{
				public static float TomahawkSpeed = 14.0f;
				
				public TomahawkWeapon()
				{
					Stats = REFACTOR_LEGACY_TODO.GetWeaponStats(IH_ItemType.WEAPON_Tomahawk);
			
					_Speed = Stats.distance;
					// Static, so each new TomahawkWeapon overwrites the speed that
					// TomahawkTrailRenderer reads.
					TomahawkSpeed = Stats.distance;
					
					// The wind stat is multiplied by the difficulty's WindDeviation, then halved
					// by the arrow wind upgrade.
					_WindEffectStrength = Stats.wind * Difficulty.Chosen.WindDeviation;
					
					if(REFACTOR_LEGACY_TODO.IsUpgradeAvailable(UpgradeIdentifier.UpgradeArrowWindImmunity))
					{
						_WindEffectStrength *= 0.5f;
					}
				}
			}
		}
	}
}
