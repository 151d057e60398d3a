/*
 * Sets the thrown tomahawk's launch speed from TomahawkWeapon.TomahawkSpeed and its wind strength
 * in Awake, before TrailRendererBase.Start uses them.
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
			[AddComponentMenu("! EVO !/Items/Misc/Tomahawk-Trail-Renderer")]
			[RequireComponent(typeof(Rigidbody))]
			[RequireComponent(typeof(TrailRenderer))]
			public class TomahawkTrailRenderer : TrailRendererBase {

				void Awake () {
					
					_Speed = TomahawkWeapon.TomahawkSpeed;
					_WindEffectStrength = 0.5f;
					
					if(REFACTOR_LEGACY_TODO.IsUpgradeAvailable(UpgradeIdentifier.UpgradeArrowWindImmunity))
					{
						// Wind strength of 0.5 is halved to 0.25 when the arrow wind upgrade is
						// available.
						_WindEffectStrength *= 0.5f;
					}
				}
			}
		}
	}
}
