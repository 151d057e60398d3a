/*
 * Rebuilds a character's ability list from the upgrades that are available. Both public methods
 * reach the list through a helper that reads the sheet's ABILITIES slot and creates an empty
 * CharacterAbilities there on first use. SynchronizeCharacterAbilities clears the list and then
 * feeds each available upgrade id through AddAbilityToCharacter, which callers can also use to add
 * a single upgrade.
 */
using Evolution.Components.Character;
using Evolution.Components.Character.Abilities;
using Evolution.IndianHunter.Types;

namespace Evolution.IndianHunter
{
	public static class AbilityManager
	{
		 #region Character specific			// ===================================

		// -------------------------------------------------------------------------
		private static CharacterAbilities _GetCurrentCharacterAbilities(Evolution.IndianHunter.Character.CharacterBase cb)
		{
			// Stays null when the character, its sheet or the ABILITIES slot is missing, or when
			// the slot holds an item of another type; every caller then does nothing.
			CharacterAbilities abilitiesInSheet = null;

			if ((cb != null) && (cb.Sheet != null))
			{
				CharacterSheetSlot slot = cb.Sheet["ABILITIES"];
				if (slot != null)
				{
					// An empty slot is filled on first access, so the first caller gets a fresh
					// list instead of null.
					if (slot.Item == null)
					{
						CharacterAbilities items = new CharacterAbilities(13666u);
						cb.Sheet.AttachItem(items, slot);
					}
					abilitiesInSheet = slot.Item as CharacterAbilities;
				}
			}
			return abilitiesInSheet;
		}
		
		// -------------------------------------------------------------------------
		public static void SynchronizeCharacterAbilities(Evolution.IndianHunter.Character.CharacterBase cb)
		{
			// iterate through upgrades
			// if upgrade == avalilable
			// add ability to character
			
			// -------------------------------------
			CharacterAbilities abilitiesInSheet = _GetCurrentCharacterAbilities(cb);
			if (abilitiesInSheet != null)
			{
				abilitiesInSheet.Abilities.Clear();
			}
			
			// -------------------------------------
			for (int upgradeIdAsInt = 1; upgradeIdAsInt < 60; upgradeIdAsInt++)
			{
				bool upgradeIsAvailable = REFACTOR_LEGACY_TODO.IsUpgradeAvailable((UpgradeIdentifier)upgradeIdAsInt);
				if (upgradeIsAvailable)
				{
					AddAbilityToCharacter(cb, (UpgradeIdentifier)upgradeIdAsInt);
				}	
			}
		}

		// -------------------------------------------------------------------------
		public static void AddAbilityToCharacter(Evolution.IndianHunter.Character.CharacterBase cb, 
			                                       UpgradeIdentifier identifier)
		{
			CharacterAbilities itemInTheSheet = _GetCurrentCharacterAbilities(cb);
			if ((itemInTheSheet != null) && (!itemInTheSheet.ContainsAbility(identifier)))
			{
				// Sic: itemId and identifier are nearly identical. But the itemId is an uint value and the
				// 		identifier is an enum key.
				CharacterAbilityInfo ability = new CharacterAbilityInfo((uint)identifier, identifier);
				itemInTheSheet.Abilities.Add(ability);
			}
		}

		#endregion								// ===================================
	}
}
