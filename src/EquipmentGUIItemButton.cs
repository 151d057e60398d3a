/*
 * Button for one equipment item in the editor grid. It keeps four state flags in step with the
 * item's ItemState through the item's StateChanged event. Clicking equips or unequips an owned
 * item, or opens a buy or unlock popup for the other states. A static EquippedItem event reports
 * each item equipped from the Available state.
 */
using UnityEngine;
using System;
using Evolution.IndianHunter.GUI;
using Evolution.Equipment;
using Evolution.IndianHunter;
using Evolution.IndianHunter.Character.Player;
using Evolution.IndianHunter.World.Resources;
using Evolution.IndianHunter.Web;

class EquipmentGUIItemButton : MonoBehaviour
{
    /// <summary>
    /// Static, so subscribers hear about equips from every item button. The event passes the item's
    /// name text key.
    /// </summary>
    static Action<string> _equippedItem;
    public static event Action<string> EquippedItem {
        add { _equippedItem += value; }
        remove { _equippedItem -= value; }
    }

    public string ImagePath = string.Empty;
    public string TitleKey = string.Empty;
    public string DescriptionKey = string.Empty;

    public bool IsAttached;
    public bool IsAvailable;
    public bool IsUnlocked;
    public bool IsNotUnlocked = true;

    CharacterEquipmentSlots _slots;
    public GameObject BuyPrefab;
    public GameObject UnlockPrefab;

    public bool IgnorWearableMask = true;

    /// <summary>
    /// Exactly one flag ends up true for each state. Any state other than the three named ones
    /// counts as not unlocked.
    /// </summary>
    void ItemStateChanged(ItemState state)
    {
        Debug.Log("Switching State " + state + " in Item " + _item);
        switch (state) {
            case ItemState.Available:
                IsAvailable = true;
                IsUnlocked = false;
                IsAttached = false;
                IsNotUnlocked = false;
                break;
            case ItemState.Unlocked:
                IsUnlocked = true;
                IsAvailable = false;
                IsAttached = false;
                IsNotUnlocked = false;
                break;
            case ItemState.Equipped:
                IsAttached = true;
                IsUnlocked = false;
                IsAvailable = false;
                IsNotUnlocked = false;
                break;
            default:
                IsAttached = false;
                IsAvailable = false;
                IsUnlocked = false;
                IsNotUnlocked = true;
                break;
        }
    }

    EquipmentItem _item;

    /// <summary>
    /// Needs _slots from Awake. The state is Equipped when the character wears the item, and
    /// otherwise the inventory decides. ItemStateChanged is also called directly so the flags match
    /// the state that was just computed.
    /// </summary>
    public EquipmentItem Item {
        get { return _item; }
        set {
            _item = value;
            _item.StateChanged += ItemStateChanged;
            _item.State = _slots.IsItemAttached(_item) ? ItemState.Equipped : IHWebserviceManager.Instance.Inventory.GetItemState(_item);
            ItemStateChanged(_item.State);
            ImagePath = _item.GetImagePath();
            TitleKey = _item.GetNameTextKey();
            DescriptionKey = _item.GetDescTextKey();
        }
    }

    public CharacterEquipmentSlots GetCharacterEquipmentSlots()
    {
        GameObject slots = GameObject.Find("CharacterEditor/char_child_editor");
        if (slots != null) {
            PlayerEquipmentEditor editor = slots.GetComponent<PlayerEquipmentEditor>();
            if (editor != null) {
                return editor.EquipmentSlots;
            } else {
                Debug.Log("Can't find PlayerEquipmentEditor Component in CharacterEditor/char_child_editor");
            }
        } else {
            Debug.Log("Can't find CharacterEditor/char_child_editor GameObject");
        }
        return null;
    }

    public void Awake()
    {
        _slots = GetCharacterEquipmentSlots();
    }

    /// <summary>
    /// In DEBUGMODE the item is toggled on the character without any state change or popup.
    /// </summary>
    public void OnClick()
    {
        if (ResourceManager.Instance.DEBUGMODE) {
            _slots.ToggleItem(Item, true, IgnorWearableMask);
            return;
        }

        switch (_item.State) {
            case ItemState.Available:
                _slots.ToggleItem(Item, true, IgnorWearableMask);
                // The state set here goes through the item's StateChanged handler, which updates
                // this button's flags.
                _item.State = ItemState.Equipped;

                //Send Event
                Action<string> handler = _equippedItem;
                if (handler != null) {
                    handler(_item.GetNameTextKey());
                }
                break;

            case ItemState.Unlocked:
                // Unlocked items open the buy popup, which receives the item through its
                // EquipmentButtonController.
                GameObject popup = EvoUIHelper.AddPopup(BuyPrefab);
                popup.GetComponent<EquipmentButtonController>().item = _item;
                break;

            case ItemState.Equipped:
                Debug.Log("Item Equipped Toggling ");
                _slots.ToggleItem(Item, true, IgnorWearableMask);
                _item.State = ItemState.Available;
                break;

            // Locked items open the unlock popup. In developer view the item is also added to the
            // inventory's unlocked items right away.
            default:
                GameObject popup2 = EvoUIHelper.AddPopup(UnlockPrefab);
                popup2.GetComponent<EquipmentButtonController>().item = _item;
                if (StateManager.DeveloperViewEnabled) {
                    IHWebserviceManager.Instance.Inventory.AddUnlockedItem(_item);
                }
                break;
        }
    }
}
