/*
 * Keeps a label showing how many of the player's selected weapon are held, adding inventory stack
 * counts to character sheet slots, or showing ∞ when an infinite-ammunition upgrade applies. The
 * handlers cache the two counts in fields and redraw the label on each event.
 * HandlePlayerCharacterChanged moves the weapon-change and initialization subscriptions from the
 * old character to the current one. HandleCharacterInitialized then hooks inventory and sheet
 * events, using the global inventory when IsRegion is true. Unsubscribing repeats the same
 * IsRegion branch, so it must give the same answer at both times.
 */
using UnityEngine;
using Evolution;
using Evolution.IndianHunter;
using Evolution.IndianHunter.Character;
using System.Linq;

public class SelectWeaponBehaviour : MonoBehaviour
{
    public UILabel label;

    /// <summary>
    /// Gets the amount of weapons in the inventory
    /// </summary>
    private int _inventoryCount;

    /// <summary>
    /// Gets the amount of weapons in the character sheet
    /// </summary>
    private int _sheetCount;

    void Start()
    {

    }

    void Update()
    {

    }

    /// <summary>
    /// The old character is cast to PlayerCharacter to reach its events, so a non-null old
    /// character must be of that type.
    /// </summary>
    private void HandlePlayerCharacterChanged(ICharacter oldCharacter)
    {
        if (oldCharacter != null)
        {
            if (REFACTOR_LEGACY_TODO.IsRegion())
                CharacterBase.GlobalInventory.ItemCountChanged -= ItemCountChanged;
            else
                oldCharacter.Inventory.ItemCountChanged -= ItemCountChanged;

            (oldCharacter as Evolution.IndianHunter.Character.Player.PlayerCharacter).SelectedWeaponChanged -= HandleSelectedWeaponChanged;
            oldCharacter.Sheet.SlotChanged -= HandleCharacterSheetSlotChanged;
            (oldCharacter as Evolution.IndianHunter.Character.Player.PlayerCharacter).CharacterInitialized -= HandleCharacterInitialized;
        }

        if (EvoApplication.PlayerCharacter != null)
        {   
            (EvoApplication.PlayerCharacter as Evolution.IndianHunter.Character.Player.PlayerCharacter).SelectedWeaponChanged += HandleSelectedWeaponChanged;
            (EvoApplication.PlayerCharacter as Evolution.IndianHunter.Character.Player.PlayerCharacter).CharacterInitialized += HandleCharacterInitialized;
        }
    }

    private void DisplayWeaponCount(int countWithinCharacterSheet, int countWithinInventory, Evolution.Components.Character.ItemInfo weaponInfo)
    {
        // Infinity is checked only for a non-null weapon; with no weapon selected, the summed
        // counts are shown.
        bool aimForInfinity = false;

        if (weaponInfo != null)
            aimForInfinity = REFACTOR_LEGACY_TODO.IsInfiniteAmmunitionUpgradeAvailableForWeapon(weaponInfo);

        // For example, two in inventory plus one equipped in the sheet shows 3.
        label.text = aimForInfinity ? "∞" : (countWithinCharacterSheet + countWithinInventory).ToString();
    }

    public void HandleCharacterInitialized()
    {
        if (REFACTOR_LEGACY_TODO.IsRegion())
            CharacterBase.GlobalInventory.ItemCountChanged += ItemCountChanged;
        else
            EvoApplication.PlayerCharacter.Inventory.ItemCountChanged += ItemCountChanged;

        EvoApplication.PlayerCharacter.Sheet.SlotChanged += HandleCharacterSheetSlotChanged;
    }

    public void ItemCountChanged(InventorySlot slot, int count)
    {
        var selectedWeapon = (EvoApplication.PlayerCharacter as Evolution.IndianHunter.Character.Player.PlayerCharacter).SelectedWeapon;

        // Counts for other items are ignored, but the label is still redrawn, using the selected
        // weapon for the infinity check.
        if (slot.Item == selectedWeapon)
        {
            // Takes this single slot's count, replacing the total that HandleSelectedWeaponChanged
            // summed over all slots.
            _inventoryCount = count;
        }

        DisplayWeaponCount(_sheetCount, _inventoryCount, selectedWeapon);
    }

    /// <summary>
    /// Handles changes in weapons (selected weapon changed by user)
    /// </summary>
    private void HandleSelectedWeaponChanged(Evolution.Components.Character.ItemInfo info)
    {
        // Both counts are reset first, so a null weapon displays 0.
        _inventoryCount = 0;
        _sheetCount = 0;

        if (info != null)
        {
            if (EvoApplication.PlayerCharacter.Inventory != null)
                _inventoryCount = EvoApplication.PlayerCharacter.Inventory
                    .Where(c => c.Item == info)
                    .Select(c => c.Count)
                    .Sum();

            if (EvoApplication.PlayerCharacter.Sheet != null)
                _sheetCount = EvoApplication.PlayerCharacter.Sheet
                    .Where(c => c.Item == info)
                    .Select(c => 1)
                    .Sum();
        }

        DisplayWeaponCount(_sheetCount, _inventoryCount, (EvoApplication.PlayerCharacter as Evolution.IndianHunter.Character.Player.PlayerCharacter).SelectedWeapon);
    }

    /// <summary>
    /// Handles changes in character sheet structures
    /// </summary>
    public void HandleCharacterSheetSlotChanged(CharacterSheetSlot slot)
    {
        // Only slots whose usage flags include RightHand matter; other sheet changes leave the
        // label untouched.
        if ((slot.Info.SlotUsage & Evolution.Components.Character.UsageType.RightHand) == Evolution.Components.Character.UsageType.RightHand)
        {
            // Sets the sheet count to 1 or 0 from this slot alone rather than recounting the whole
            // sheet.
            if (slot.Item == (EvoApplication.PlayerCharacter as Evolution.IndianHunter.Character.Player.PlayerCharacter).SelectedWeapon)
                _sheetCount = 1;
            else
                _sheetCount = 0;

            DisplayWeaponCount(_sheetCount, _inventoryCount, (EvoApplication.PlayerCharacter as Evolution.IndianHunter.Character.Player.PlayerCharacter).SelectedWeapon);
        }
    }
}
