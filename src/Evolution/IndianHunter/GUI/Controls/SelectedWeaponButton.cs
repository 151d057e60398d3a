using System;
using System.Linq;
using Evolution.Components.Character;
using Evolution.IndianHunter.Character;
using Evolution.IndianHunter.Character.Player;
using Evolution.IndianHunter.World.Items;
using Lanvovio.Mobile.UI;
using UnityEngine;

namespace Evolution.IndianHunter.GUI.Controls
{
    /// <summary>
    /// Button showing the icon and remaining shots of the player's selected weapon. The count is
    /// the sum of matching inventory stacks and the selected weapon's presence on the character
    /// sheet.
    /// </summary>
    internal class SelectedWeaponButton : IHButton
    {
        private IHTextBlock _block;
        private int _inventoryCount;
        private int _sheetCount;

        public SelectedWeaponButton(string name) : base(name)
        {
            _block = new IHTextBlock(null);
            _block.Size = new Vector2(20f, 20f);
            _block.Position = new Vector2(68f, 42f);
            _block.Text = "0";
            _block.VAlign = VerticalAlignment.Bottom;
            this.AddChild(_block);
            _block.Style = IHData.Instance.RegularText;
            EvoApplication.PlayerCharacterChanged += HandlePlayerCharacterChanged;
        }

        /// <summary>
        /// Only the weapon and initialization events are attached here. Inventory and sheet events
        /// are attached in HandleCharacterInitialized, but all four are detached from the old
        /// character.
        /// </summary>
        private void HandlePlayerCharacterChanged(ICharacter oldCharacter)
        {
            if (oldCharacter != null)
            {
                // The branch must match the one taken in HandleCharacterInitialized, or the
                // handler stays attached to the other inventory.
                if (REFACTOR_LEGACY_TODO.IsRegion())
                {
                    CharacterBase.GlobalInventory.ItemCountChanged -= ItemCountChanged;
                }
                else
                {
                    oldCharacter.Inventory.ItemCountChanged -= ItemCountChanged;
                }
                ((PlayerCharacter)oldCharacter).SelectedWeaponChanged -= HandleSelectedWeaponChanged;
                oldCharacter.Sheet.SlotChanged -= HandleCharacterSheetSlotChanged;
                ((PlayerCharacter)oldCharacter).CharacterInitialized -= HandleCharacterInitialized;
            }
            if (EvoApplication.PlayerCharacter != null)
            {
                ((PlayerCharacter)EvoApplication.PlayerCharacter).SelectedWeaponChanged +=
                    HandleSelectedWeaponChanged;
                ((PlayerCharacter)EvoApplication.PlayerCharacter).CharacterInitialized +=
                    HandleCharacterInitialized;
            }
        }

        private void DisplayWeaponCount(int countWithinCharacterSheet, int countWithinInventory,
                                        ItemInfo weaponInfo)
        {
            // Is infinite ammunition upgrade available for weapon
            bool infinite = false;
            if (weaponInfo != null)
            {
                infinite = REFACTOR_LEGACY_TODO.IsInfiniteAmmunitionUpgradeAvailableForWeapon(weaponInfo);
            }
            
            // Infinite ammunition replaces the numeric count entirely, e.g. 1 on the sheet plus 4
            // in the inventory shows "∞" instead of "5".
            _block.Text = infinite ? "∞" : (countWithinCharacterSheet + countWithinInventory).ToString();
        }

        public void HandleCharacterInitialized()
        {
            if (REFACTOR_LEGACY_TODO.IsRegion())
            {
                CharacterBase.GlobalInventory.ItemCountChanged += ItemCountChanged;
            }
            else
            {
                EvoApplication.PlayerCharacter.Inventory.ItemCountChanged += this.ItemCountChanged;
            }

            EvoApplication.PlayerCharacter.Sheet.SlotChanged += this.HandleCharacterSheetSlotChanged;
        }

        public void ItemCountChanged(InventorySlot slot, int count)
        {
            PlayerCharacter playr = (PlayerCharacter)EvoApplication.PlayerCharacter;
            ItemInfo selWeaponInfo = playr.SelectedWeapon;
            // Only a change to the selected weapon's slot updates the stored inventory count, but
            // the display is refreshed on every change.
            if (slot.Item == selWeaponInfo)
            {
                _inventoryCount = count;
            }
            DisplayWeaponCount(_sheetCount, _inventoryCount, selWeaponInfo);
        }

        /// <summary>
        /// Handles the selected weapon changed.
        /// </summary>
        /// <param name="info">Info.</param>
        private void HandleSelectedWeaponChanged(ItemInfo info)
        {
            // Both counts are reset, so a null weapon displays 0 and clears the icon.
            _inventoryCount = 0;
            _sheetCount = 0;
            if (info != null)
            {    
                if (EvoApplication.PlayerCharacter.Inventory != null)
                {
                    _inventoryCount =
                        EvoApplication.PlayerCharacter.Inventory
                            .Where(c => c.Item == info)
                            .Select(c => c.Count)
                            .Sum();
                }
                if (EvoApplication.PlayerCharacter.Sheet != null)
                {
                    _sheetCount =
                    EvoApplication.PlayerCharacter.Sheet
                        .Where(c => c.Item == info)
                        .Select(c => 1) // each item takes up exactly one slot on the sheet
                        .Sum();
                }
            }


            DisplayWeaponCount(_sheetCount, _inventoryCount,
                ((CharacterBase)EvoApplication.PlayerCharacter).SelectedWeapon);

            Texture = info != null ? info.Icon : null;
        }

        /// <summary>
        /// Slots are only counted when their usage includes the Weapon flag; other slot changes
        /// leave the display as it is.
        /// </summary>
        public void HandleCharacterSheetSlotChanged(CharacterSheetSlot slot)
        {
            // Only update count if the slot is just a weapon slot (slots can have multiple usages - see CharacterSheetSlotUsage)
            if ((slot.Info.SlotUsage & UsageType.Weapon) == UsageType.Weapon)
            {
                // if the item in the character sheet is our currently selected item, then it implies that our selected item has ammo (otherwise it wouldn't have been selectable)
                if (slot.Item == ((PlayerCharacter)EvoApplication.PlayerCharacter).SelectedWeapon)
                {
                    _sheetCount = 1;
                }
                else
                {
                    // this handles the case where you select an item with ammo (ammo: 1), select it again (to remove it from the slot - the ammo still remains in the slot since it isn't cleared after removing the weapon), and then attempt to shoot (ammo: 0)
                    _sheetCount = 0;
                }

                DisplayWeaponCount(_sheetCount, _inventoryCount,
                    ((PlayerCharacter)EvoApplication.PlayerCharacter).SelectedWeapon);
            }
        }
    }
}
