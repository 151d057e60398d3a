/*
 * Keeps a weapon button's label and icon in step with the player's selected weapon. When the
 * player character changes, it moves its selected-weapon and initialization handlers from the old
 * character to the new one. Once the new character reports it is initialized, it also listens to
 * inventory count changes and character sheet slot changes. Each handler updates a cached
 * inventory count or sheet count and passes both to DisplayWeaponCount, which writes their sum, or
 * an infinity sign, into Text.
 */
using UnityEngine;
using System;
using System.Linq;
using Evolution;
using Evolution.IndianHunter.Character;
using Evolution.Components.Character;
using Evolution.IndianHunter.World;
using Evolution.IndianHunter;
using Evolution.IndianHunter.Types;
using Player = Evolution.IndianHunter.Character.Player;

public class SelectWeaponButton : MonoBehaviour {
    public string Text = "0";
    public string TexturePath = "UI/speer";
    /// <summary>
    /// Total stack count of the selected weapon across the inventory, as last computed or reported.
    /// </summary>
    private int _inventoryCount;
    /// <summary>
    /// Number of character sheet slots holding the selected weapon, counted as one per slot.
    /// </summary>
    private int _sheetCount;

    private void Awake()
    {
        // Hooks the application-wide character change event; every other subscription is made from
        // that handler or from HandleCharacterInitialized.
        EvoApplication.PlayerCharacterChanged += new Action<ICharacter>(HandlePlayerCharacterChanged);
    }

    /// <summary>
    /// Handles the player character changed.
    /// </summary>
    /// <param name="oldCharacter">Old character.</param>
    private void HandlePlayerCharacterChanged(ICharacter oldCharacter) {
        // With no old character there are no handlers to detach.
        if (oldCharacter != null) {
            // Detaches from the same inventory that HandleCharacterInitialized attached to, chosen
            // by the same IsRegion test, so the two branches must stay in step.
            if (REFACTOR_LEGACY_TODO.IsRegion()) {
                CharacterBase.GlobalInventory.ItemCountChanged -= new InventoryChangeHandler(ItemCountChanged);
            }
            else {
                oldCharacter.Inventory.ItemCountChanged -= new InventoryChangeHandler(ItemCountChanged);
            }
            ((Player.PlayerCharacter)oldCharacter).SelectedWeaponChanged -= new Action<ItemInfo> (HandleSelectedWeaponChanged);
            oldCharacter.Sheet.SlotChanged -= new CharacterSheetSlotChanged(HandleCharacterSheetSlotChanged);
            ((Player.PlayerCharacter)oldCharacter).CharacterInitialized -= new Action (HandleCharacterInitialized);
        }
        // Only these two events are attached here; the inventory and sheet events are attached in
        // HandleCharacterInitialized once the character reports it is initialized.
        if (EvoApplication.PlayerCharacter != null) {
            ((Player.PlayerCharacter)EvoApplication.PlayerCharacter).SelectedWeaponChanged += new Action<ItemInfo>(HandleSelectedWeaponChanged);
            ((Player.PlayerCharacter)EvoApplication.PlayerCharacter).CharacterInitialized += new Action (HandleCharacterInitialized);
        }
    }

    private void DisplayWeaponCount(int countWithinCharacterSheet, int countWithinInventory, ItemInfo weaponInfo)
    {
        // A null weaponInfo skips the upgrade check and shows the plain sum.
        bool isInfiniteWeapon = false;
        if (weaponInfo != null) 
        {
            isInfiniteWeapon = REFACTOR_LEGACY_TODO.IsInfiniteAmmunitionUpgradeAvailableForWeapon(weaponInfo);
        }

        // Example: with 1 weapon in a sheet slot and 5 in the inventory, Text becomes 6; with the
        // infinite ammunition upgrade it becomes the infinity sign whatever the counts.
        if (isInfiniteWeapon)
            Text = "∞";
        else
            Text = (countWithinCharacterSheet + countWithinInventory).ToString();
    }

    /// <summary>
    /// Handles the character initialized.
    /// </summary>
    public void HandleCharacterInitialized() {
        if (REFACTOR_LEGACY_TODO.IsRegion()) {
            CharacterBase.GlobalInventory.ItemCountChanged += new InventoryChangeHandler(ItemCountChanged);
        }
        else {
            EvoApplication.PlayerCharacter.Inventory.ItemCountChanged += new InventoryChangeHandler(ItemCountChanged);
        }
        EvoApplication.PlayerCharacter.Sheet.SlotChanged += new CharacterSheetSlotChanged(HandleCharacterSheetSlotChanged);
    }

    /// <summary>
    /// Handles a change of an inventory item count.
    /// </summary>
    /// <param name="slot">Slot.</param>
    /// <param name="count">Count.</param>
    public void ItemCountChanged(InventorySlot slot, int count) {
        ItemInfo info = ((Player.PlayerCharacter)EvoApplication.PlayerCharacter).SelectedWeapon;
        // Counts for other items are ignored, but the label is redrawn on every inventory event
        // using the cached counts.
        if (slot.Item == info) {
            _inventoryCount = count;
        }
        DisplayWeaponCount(_sheetCount, _inventoryCount, info);
    }

    /// <summary>
    /// Handles the selected weapon changed.
    /// </summary>
    /// <param name="info">Info.</param>
    private void HandleSelectedWeaponChanged(ItemInfo info)
    {

        // Both counts are reset first, so a null weapon shows 0 unless the display check reports
        // infinite.
        _inventoryCount = 0;
        _sheetCount = 0;
        if (info != null)
        {
            if (EvoApplication.PlayerCharacter.Inventory != null)
            {
                // The inventory adds up stack counts, so stacks of 3 and 4 give 7, while the sheet
                // below counts one per matching slot.
                _inventoryCount = (from c in EvoApplication.PlayerCharacter.Inventory where (c.Item == info) select c.Count).Sum();
            }
            if (EvoApplication.PlayerCharacter.Sheet != null)
            {
                _sheetCount = (from c in EvoApplication.PlayerCharacter.Sheet where (c.Item == info) select 1).Sum();
            }
        }
        // The infinity check uses the character's SelectedWeapon rather than the info argument.
        DisplayWeaponCount(_sheetCount, _inventoryCount, ((CharacterBase)EvoApplication.PlayerCharacter).SelectedWeapon);
        // A null weapon leaves the previous icon path in place.
        if (info != null)
        {
            TexturePath = info.IconLarge;
        }
    }

    /// <summary>
    /// Handles the character sheet slot changed.
    /// </summary>
    /// <param name="slot">Slot.</param>
    public void HandleCharacterSheetSlotChanged(CharacterSheetSlot slot)
    {
        // Only slots whose usage flags include the Weapon bit affect the count; other slot changes
        // leave the label untouched.
        if ((slot.Info.SlotUsage & UsageType.Weapon) == UsageType.Weapon)
        {
            if (slot.Item == ((Player.PlayerCharacter)EvoApplication.PlayerCharacter).SelectedWeapon)
            {
                // The sheet count becomes 1 here rather than a count of all matching slots.
                _sheetCount = 1;
            }
            else
            {
                _sheetCount = 0;
            }
            DisplayWeaponCount(_sheetCount, _inventoryCount, ((CharacterBase)EvoApplication.PlayerCharacter).SelectedWeapon);
        }
    }

}
