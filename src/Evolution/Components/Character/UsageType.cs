using System;

namespace Evolution.Components.Character
{
    /// <summary>
    /// Ability is 3, which sets both the Misc and Weapon bits.
    /// </summary>
    [Flags]
    public enum UsageType
    {
        None = 0,

        /// <summary>misc usable, like health potion</summary>
        Misc = 1 << 0,
        
        /// <summary>use a weapon</summary>
        Weapon = 1 << 1,
        
        /// <summary>used automatically when slot selected</summary>
        Ability = 3,

        /// <summary>held in the right hand (the hand that carries the weapon)</summary>
        RightHand = 1 << 2,

        /// <summary>the left hand; shares no flag with Weapon, Misc or the right hand</summary>
        Limb = 1 << 3,

        /// <summary>a weapon slot of the right hand (the RIGHT_HAND sheet slot)</summary>
        WeaponBoth = Weapon | RightHand,

        // The same usages under the names the game parts use; the names are never turned into
        // strings, so equal-valued aliases.
        Hand = RightHand,
        RIGHT_HAND = RightHand,
        WeaponArms = WeaponBoth,
    }
}
