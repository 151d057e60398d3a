/*
 * Describes an attachable ability item that carries an IAP identifier. The public constructor
 * fixes its usage type to Ability.
 */
using Evolution.IndianHunter.Types;

namespace Evolution.Components.Character.Abilities
{
    public class CharacterAbilityInfo : ItemInfo
    {

        public UpgradeIdentifier IAPIdentifier
        {
            get;
            private set;
        }

        public CharacterAbilityInfo(uint id, UpgradeIdentifier theIAPIdentifier)
            : base(id)
        {
            IAPIdentifier = theIAPIdentifier;
            this.UsageType = Evolution.Components.Character.UsageType.Ability;
            IsAttachable = true;
        }

        /// <summary>
        /// Leaves IAPIdentifier unset and sets none of the public constructor's values.
        /// </summary>
        protected CharacterAbilityInfo()
        { }
    }
}
