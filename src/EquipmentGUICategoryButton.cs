/*
 * Category tab for the equipment editor that refills the item grid when clicked. OnClick ORs the
 * configured slots into Category and clears the grid. It lists every item for those slots, with
 * the currently attached item moved first. The list is regrouped into owned, unlockable and
 * remaining items, and one prefab per item is instantiated under the grid. LateUpdate then asks
 * the UIGrid to reposition, and clicks are ignored until that two-frame sequence ends.
 */
using UnityEngine;
using System;
using Evolution.IndianHunter.GUI;
using System.Collections.Generic;
using Evolution.Equipment;
using Evolution.IndianHunter.Character.Player;
using Evolution.IndianHunter.Web;
using System.Linq;
using Evolution;
using Evolution.IndianHunter;

class EquipmentGUICategoryButton : MonoBehaviour
{

    public bool ShowForAllFractions = false;
    public EquipmentSlot Category;
    /// <summary>
    /// Entries are combined with a bitwise OR, so slots left at the enum's default value add
    /// nothing.
    /// </summary>
    public EquipmentSlot[] Categorys = new EquipmentSlot[10];
    public GameObject GridGameObject;
    bool repositionNow;

    public string Desc = string.Empty;
    public static string IconsPath = "EquipmentItems";
    /// <summary>
    /// Maps each equipment slot to an icon resource name. UpperShoes and LowerShoes share one name,
    /// and so do Gloves and Accessore.
    /// </summary>
    public static Dictionary<EquipmentSlot,string> SlotIcons = new Dictionary<EquipmentSlot, string>
                                                              {
                                                                  {EquipmentSlot.Gloves,"avatar_a_hair_lak_01_01"},
                                                                  {EquipmentSlot.Pants,"avatar_a_pants_lak_01_01"},
                                                                  {EquipmentSlot.Pinny,"avatar_a_pinny_lak_01_01"},
                                                                  {EquipmentSlot.Quiver,"avatar_a_quiver_lak_01_01"},
                                                                  {EquipmentSlot.Shield,"avatar_a_shield_lak_01_01"},
                                                                  {EquipmentSlot.Shoes,"avatar_a_shoes_lak_01_01"},
                                                                  {EquipmentSlot.Shoulder,"avatar_a_shoulder_all_01_01"},
                                                                  {EquipmentSlot.UpperShoes,"avatar_a_warshirt_lak_01_01"},
                                                                  {EquipmentSlot.LowerShoes,"avatar_a_warshirt_lak_01_01"},
                                                                  {EquipmentSlot.Accessore,"avatar_a_hair_lak_01_01"},
                                                                  {EquipmentSlot.Amulet,"avatar_a_chestprotect_lak_01_01"}
                                                              };

    /// <summary>
    /// Finds the editor object by its scene path on every call. It returns null and logs the reason
    /// if the object or its PlayerEquipmentEditor is missing.
    /// </summary>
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

    public string UIItemPrefabPath = "Prefabs/UI/item";
    bool resetPosition;

    GameObject itemPrefab;

    public GameObject GetUIItemContainer()
    {

        GameObject g = GridGameObject;
        if (g != null)
            return g.gameObject;
        else
            Debug.LogWarning("Can't find Grid");
        return null;
    }

    /// <summary>
    /// Returns at once while a reposition from the previous click is still pending.
    /// </summary>
    public void OnClick()
    {
        if (repositionNow || resetPosition)
            return;
        // Example: Categorys {Gloves, Shoes} gives Category Gloves|Shoes, and Desc becomes that
        // flag name text.
        Category = 0;
        foreach (EquipmentSlot s in Categorys) {
            Category |= s;
        }
        Desc = Category.ToString();
        repositionNow = true;
        Transform grid = GetUIItemContainer().transform;
        // Removes the previous category's item buttons before the new ones are added.
        foreach (Transform child in grid) {
            Destroy(child.gameObject);
        }

        //Get Current slot
        CharacterEquipmentSlots slots = GetCharacterEquipmentSlots();
        EquipmentItem attachedItem = slots.GetItemAtSlot(Category);


        // ShowForAllFractions lists items for every wearable type. Otherwise only items matching
        // the character's Wearable value are listed.
        List<EquipmentItem> items = EquipmentItem.GetAllItemsForSlot(Category, ShowForAllFractions ? 
                                                                     EquipmentWearable.All : GetCharacterEquipmentSlots().Wearable); 
        // Move Current to Top of List
        try {
            if (attachedItem != null && items.Count > 0) {
                // First throws when no item has the attached ID. The empty catch then leaves the
                // list in its original order.
                EquipmentItem curItem = items.First(x => x.ID == attachedItem.ID);
                if (curItem != null) {
                    items.Remove(curItem);
                    items.Insert(0, attachedItem);
                }
            }
        } catch (Exception) {
        }


        List<EquipmentItem> ordertedItems = new List<EquipmentItem>();

        List<EquipmentItem> pItems = new List<EquipmentItem>();
        List<EquipmentItem> ueItems = new List<EquipmentItem>();
        List<EquipmentItem> luItems = new List<EquipmentItem>();

        EquipmentInventory inv = IHWebserviceManager.Instance.Inventory;
        // Each group keeps the list order, so the attached item is still first within its group.
        foreach (EquipmentItem item in items) {
            if (inv.HasItem(item)) {
                pItems.Add(item);
            } else if (inv.HasUnlockItem(item)) {
                ueItems.Add(item);
            } else {
                luItems.Add(item);
            }
        }

        ordertedItems.AddRange(pItems);
        ordertedItems.AddRange(ueItems);
        ordertedItems.AddRange(luItems);

        foreach (EquipmentItem item in ordertedItems) {
            GameObject itemObject = CreateItemPrefab(item);
            if (itemObject != null) {
                itemObject.transform.parent = grid;
                itemObject.transform.localScale = new Vector3(1, 1, 1);
                itemObject.transform.localPosition = new Vector3(0, 0, 0);
                // Assigning Item makes the button work out its state, image and text keys. The
                // button's Awake has already looked up the equipment slots.
                itemObject.GetComponent<EquipmentGUIItemButton>().Item = item;
            }
        }
    }

    /// <summary>
    /// A click sets repositionNow. The next LateUpdate tells the UIGrid to reposition and sets
    /// resetPosition, and the one after clears it. OnClick is blocked until both flags are false.
    /// </summary>
    public void LateUpdate()
    {
        if (repositionNow) {
            GameObject grid = this.GetUIItemContainer();
            UIGrid uiGrid = this.GetUIItemContainer().GetComponent<UIGrid>();
            uiGrid.repositionNow = true;
            repositionNow = false;
            resetPosition = true;
        } else {
            if (resetPosition) {
                GameObject grid = this.GetUIItemContainer();
                resetPosition = false;
            }
        }
    }

    /// <summary>
    /// The loaded prefab is cached in itemPrefab. A failed load returns null and is retried on the
    /// next call.
    /// </summary>
    public GameObject CreateItemPrefab(EquipmentItem item)
    {
        if (itemPrefab == null) {
            itemPrefab = Resources.Load(UIItemPrefabPath) as GameObject;
            if (itemPrefab == null) {
                Debug.LogWarning("Can't Load UIItemPrefab(\"" + UIItemPrefabPath + "\")");
                return null;
            }
        }

        GameObject itemObject = (GameObject)Instantiate(itemPrefab);
        if (itemObject == null) {
            Debug.Log("Can't Instantiate UIItemPrefab GameObject for EquipmentGUI");
            return null;
        }

        return itemObject;
    }
}
