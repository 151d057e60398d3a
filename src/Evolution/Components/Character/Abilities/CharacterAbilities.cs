/*
 * Holds an attachable ability item, which is a list of ability entries with lookups that find an
 * entry by its upgrade identifier using a linear scan.
 */
using System.Linq;
using Evolution.Common;
using System.Collections.Generic;
using Evolution.IndianHunter.Types;
using UnityEngine;

namespace Evolution.Components.Character.Abilities
{
    public class CharacterAbilities : ItemInfo
    {
        private IList<CharacterAbilityInfo> _abilities = new List<CharacterAbilityInfo>();

        public CharacterAbilities(uint id) : base(id)
        {
            UsageType = UsageType.Ability;
            IsAttachable = true;
        }
        /// <summary>
        /// Field initializers still run for this constructor, so the list is never null.
        /// </summary>
        protected CharacterAbilities() { }

        /// <summary>
        /// Returns the live list, not a copy, so abilities added or removed through it show up in
        /// NumberOfAbilities and in the lookups.
        /// </summary>
        public IList<CharacterAbilityInfo> Abilities
        {
            get { return _abilities; }
        }

        public int NumberOfAbilities
        {
            get { return _abilities.Count; }
        }

        public bool ContainsAbility(UpgradeIdentifier iapIdentifier)
        {
            var foundAbility = _abilities.FirstOrDefault(ability => ability.IAPIdentifier == iapIdentifier);

            if (foundAbility != null)
            {
                return true;
            }

            return false;
        }

        public CharacterAbilityInfo GetAbility(UpgradeIdentifier iapIdentifier)
        {
            // Returns the first entry whose identifier matches, or null if none does;
            // ContainsAbility runs the same scan and tests the result against null.
            var foundAbility = _abilities.FirstOrDefault(ability => ability.IAPIdentifier == iapIdentifier);

            return foundAbility;  
        }
    }
}
