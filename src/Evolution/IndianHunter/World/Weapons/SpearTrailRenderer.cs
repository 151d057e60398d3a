using UnityEngine;

namespace Evolution.IndianHunter.World.Weapons {
	
	/// <summary>
	/// Class responsible for initalizing the trail effects of the spear based on its associated weapon stats.
	/// </summary>
	[AddComponentMenu("! EVO !/Items/Misc/Spear-Trail-Renderer")]
	public class SpearTrailRenderer : TrailRendererBase
    {
        /// <summary>
        /// Copies the spear's speed so the trail moves at the same pace as the spear it follows.
        /// </summary>
        private void Awake()
        {
            _Speed = SpearWeapon.SpearSpeed;

            _WindEffectStrength = 1f;
            // With the WindDeviation3 upgrade the trail drifts half as much, e.g. 1 becomes 0.5,
            // matching the halving on the spear.
            if(REFACTOR_LEGACY_TODO.IsUpgradeAvailable(Evolution.IndianHunter.Types.UpgradeIdentifier.WindDeviation3))
            {
                _WindEffectStrength *= 0.5f;
            }
        }
	}
}
