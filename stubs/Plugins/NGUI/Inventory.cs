// Stand-in for the inventory classes of NGUI's example scenes, which the copied example scripts
// (EquipItems, EquipRandomItem, InvAttachmentPoint) call: InvBaseItem (an item kind with a slot,
// a level range and a model), InvGameItem (one made item), InvDatabase (a component holding item
// kinds; FindByID looks one up by database id << 16 | item id) and InvEquipment (a component
// holding one item per slot; equipping puts the item's model on the matching attachment points).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class InvBaseItem
{
    public enum Slot { None, Weapon, Shield, Body, Shoulders, Bracers, Boots, Trinket, _LastDoNotUse }

    public int id16;
    public string name;
    public Slot slot = Slot.None;
    public int minItemLevel = 1;
    public int maxItemLevel = 50;

    /// <summary>The model shown on an attachment point of the item's slot.</summary>
    public GameObject attachment;
}

[Serializable]
public class InvGameItem
{
    public enum Quality
    {
        Broken, Cursed, Damaged, Worn, Sturdy, Polished, Improved, Crafted, Superior, Enchanted, Epic, Legendary, _LastDoNotUse
    }

    readonly int mBaseItemID;
    InvBaseItem mBaseItem;

    public Quality quality = Quality.Sturdy;
    public int itemLevel = 1;

    public InvGameItem(int id, InvBaseItem bi)
    {
        mBaseItemID = id;
        mBaseItem = bi;
    }

    internal int baseItemID { get { return mBaseItemID; } }

    internal InvBaseItem baseItem
    {
        get { return mBaseItem ?? (mBaseItem = InvDatabase.FindByID(mBaseItemID)); }
    }
}

public class InvDatabase : MonoBehaviour
{
    public int databaseID;
    public List<InvBaseItem> items = new List<InvBaseItem>();

    /// <summary>The databases in the scene (active ones).</summary>
    public static InvDatabase[] list
    {
        get { return Object.FindObjectsOfType(typeof(InvDatabase)).Cast<InvDatabase>().ToArray(); }
    }

    /// <summary>The item kind of a 32-bit id: database id in the high 16 bits, item id in the low 16; null if none.</summary>
    public static InvBaseItem FindByID(int id32)
    {
        int dbID = id32 >> 16, itemID = id32 & 0xFFFF;
        foreach (InvDatabase db in list)
        {
            if (db.databaseID == dbID) return db.items.FirstOrDefault(i => i.id16 == itemID);
        }
        return null;
    }
}

public class InvEquipment : MonoBehaviour
{
    InvGameItem[] mItems;

    /// <summary>The equipped item of each slot (index = slot - 1).</summary>
    public InvGameItem[] equippedItems { get { return mItems; } }

    /// <summary>Puts the item in its kind's slot and returns the item it replaced.</summary>
    public InvGameItem Equip(InvGameItem item)
    {
        if (item == null) return null;
        InvBaseItem bi = item.baseItem;
        if (bi == null)
        {
            Debug.LogWarning("Can't resolve the item ID of " + item.baseItemID);
            return item;
        }
        int index = (int)bi.slot - 1;
        if (index < 0) return item;
        if (mItems == null) mItems = new InvGameItem[(int)InvBaseItem.Slot._LastDoNotUse - 1];
        InvGameItem previous = mItems[index];
        mItems[index] = item;
        Attach(bi.slot, bi.attachment);
        return previous;
    }

    /// <summary>
    /// Calls Attach(model) on the attachment points of the slot under this object. InvAttachmentPoint
    /// is one of the game's copies of NGUI's scripts, so it is found by name and its slot field read.
    /// </summary>
    void Attach(InvBaseItem.Slot slot, GameObject model)
    {
        foreach (MonoBehaviour point in GetComponentsInChildren<MonoBehaviour>())
        {
            if (point.GetType().Name != "InvAttachmentPoint") continue;
            var field = point.GetType().GetField("slot");
            if (field != null && Equals(field.GetValue(point), slot)) EngineHost.Invoke(point, "Attach", model);
        }
    }
}
