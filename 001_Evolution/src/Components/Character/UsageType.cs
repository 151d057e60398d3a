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
    }
}
