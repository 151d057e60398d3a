/*
 * Sets launch speed and wind strength in Awake, which Unity runs before the TrailRendererBase
 * Start that uses them.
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
			[AddComponentMenu("! EVO !/Items/Misc/Arrow-Trail-Renderer")]
			public class ArrowTrailRenderer : Evolution.IndianHunter.World.Weapons.TrailRendererBase {
				
				private UpgradeIdentifier _purchasedDistanceID = UpgradeIdentifier.UpgradeArrowFlightDistance;
				private UpgradeIdentifier _purchasedWindID = UpgradeIdentifier.UpgradeArrowWindImmunity;
				
				// Use this for initialization
				void Awake () {
					_Speed = ArrowWeapon.OrigArrowSpeed;
					
					if(REFACTOR_LEGACY_TODO.IsUpgradeAvailable(_purchasedDistanceID))
					{
						// OrigArrowSpeed of 24 becomes 26.4 when the flight-distance upgrade is
						// available.
						_Speed *= 1.1f;
					}
					
					_WindEffectStrength = 1.5f;
					
					if(REFACTOR_LEGACY_TODO.IsUpgradeAvailable(_purchasedWindID))
					{
						// Wind strength of 1.5 becomes 1.65 when this upgrade is available.
						_WindEffectStrength *= 1.1f;
					}
				}
			}
		}
	}
}
