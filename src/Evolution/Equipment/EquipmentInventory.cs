using System.Collections.Generic;
using Evolution.IndianHunter.Web;

namespace Evolution.Equipment
{
    /// <summary>
    /// The player's avatar items by id: those owned and those unlocked for buying. Additions are
    /// sent to the web service.
    /// </summary>
    public class EquipmentInventory
    {
        private List<string> _Items = new List<string>();

        /// <summary>
        /// Ids of the items unlocked for buying.
        /// </summary>
        public List<string> Unlocked { get; set; }

        public EquipmentInventory()
        {
            Unlocked = new List<string>();
        }

        /// <summary>
        /// Replaces the owned items with the list the server keeps.
        /// </summary>
        public void SetInventoryList(string[] ids)
        {
            _Items = new List<string>(ids);
        }

        /// <summary>
        /// Adds a bought item and stores it on the server.
        /// </summary>
        public void AddItem(EquipmentItem item)
        {
            _Items.Add(item.ID);
            IHWebserviceManager.Instance.AddEquipmentToInventory(item, null);
        }

        public void AddUnlockedItem(EquipmentItem item)
        {
            AddUnlockedItem(item.ID);
        }

        /// <summary>
        /// Unlocks an item that is neither owned nor unlocked yet: stores it on the server and
        /// sends its id on the EQUIPMENT channel, which shows the unlock popup. Callers repeat
        /// this on every check, so an item already known changes nothing.
        /// </summary>
        public void AddUnlockedItem(string id)
        {
            if (_Items.Contains(id) || Unlocked.Contains(id))
                return;

            Unlocked.Add(id);
            IHWebserviceManager.Instance.UnlockEquipment(id, null);
            new ActionData(this, id).Send("EQUIPMENT");
        }

        public bool HasItem(EquipmentItem item)
        {
            return _Items.Contains(item.ID);
        }

        public bool HasUnlockItem(EquipmentItem item)
        {
            return Unlocked.Contains(item.ID);
        }

        /// <summary>
        /// Available when owned, Unlocked when unlocked, UnDefined (locked) otherwise.
        /// </summary>
        public ItemState GetItemState(EquipmentItem item)
        {
            if (HasItem(item))
                return ItemState.Available;
            if (HasUnlockItem(item))
                return ItemState.Unlocked;
            return ItemState.UnDefined;
        }
    }
}
