using UnityEngine;

namespace Evolution.IndianHunter.World.Weapons
{
    /// <summary>
    /// A class representing the spear weapon.
    /// </summary>
    [AddComponentMenu("! EVO !/Items/Weapons/Spear")]
    [RequireComponent(typeof(TrailRenderer))]
    public class SpearWeapon : global::WeaponBase
    {
        /// <summary>
        /// Static so the trail renderer can read it; every spear constructor overwrites it with the
        /// stats distance.
        /// </summary>
        public static float SpearSpeed = 18.0f;

        public SpearWeapon()
            : base()
        {
            // set relevant weapon stats to the ones of a spear.
            Stats = REFACTOR_LEGACY_TODO.GetWeaponStats(IH_ItemType.WEAPON_Spear_0);
            _Speed = Stats.distance;

            // Written for all instances; the last spear constructed decides the speed the trails
            // use.
            SpearSpeed = Stats.distance;
            // Drift scales with the chosen difficulty, e.g. wind 2 at deviation 1.5 gives 3,
            // halved to 1.5 with the upgrade.
            _WindEffectStrength = Stats.wind * Difficulty.Chosen.WindDeviation;
            if(REFACTOR_LEGACY_TODO.IsUpgradeAvailable(Evolution.IndianHunter.Types.UpgradeIdentifier.WindDeviation3))
            {
                _WindEffectStrength *= 0.5f;
            }
        }
    }
}
