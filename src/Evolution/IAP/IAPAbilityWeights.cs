namespace Evolution.IAP
{
    /// <summary>
    /// Provides weight constants related to IAP product abilities for skill&amp;perk-modifier. See "Ability-Weight" for more info.
    /// </summary>
    public static class IAPAbilityWeights
    {
        /// <summary>
        /// How much faster will an indian run after this ability is brought. Smaller is better!
        /// </summary>
        public const float UpgradeIndianRunAbilityFactor = 1.2f;

        /// <summary>
        /// Produce less noise while sneaking. Smaller is better!
        /// </summary>
        public const float SneakAbilityNoiseDampFactor = 0.2f;

        /// <summary>
        /// Produce less noise while running with reduced eye sight. Smaller is better!
        /// </summary>
        public const float ReducedEyeSightAbilityNoiseDampFactor = 0.9f;

        /// <summary>
        /// Arrow shot with master bow flies further. Bigger is better!
        /// </summary>
        public const float UpgradeArrowFlightDistanceFactor = 1.1f;

        /// <summary>
        /// Construction of your own items takes less time. Smaller is better!
        /// </summary>
        public const float UpgradeItemConstructionSpeedFactor = 1.1f;

        /// <summary>
        /// Should produce less noise, when stepping on items (e.g. breaking twigs). Smaller is better!
        /// </summary>
        public const float UpgradeToNoiseReductionWhenSteppingOnItemsFactor = 0.2f;

        /// <summary>
        /// Strong winds should have less effect on big game arrow trajectories. Smaller is better!
        /// </summary>
        public const float UpgradeArrowWindImmunityFactor = 0.5f;
    }
}
