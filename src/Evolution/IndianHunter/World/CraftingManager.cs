/*
 * Keeps the crafting catalogue and each item type's crafting progress. The constructor loads
 * prototype rows from a CSV into per-type lists matched by level and seeds a level-0 status for
 * every type found; SetItemStatus and the crafting callback later replace those statuses. An
 * item's effective level comes from its status and the current Unix time, so an upgrade still in
 * progress counts as the previous level. StartCrafting and FinishCrafting only send a status to
 * the webservice, and the one-shot CraftingStartedHandle then updates local state, notifies
 * OnCraftingItemChanged listeners and invalidates the attribute cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evolution.Common;
using Evolution.IndianHunter.Types;
using Evolution.IndianHunter.Web;
using Evolution.IndianHunter.World.Items;
using Evolution.IndianHunter.World.Resources;

namespace Evolution.IndianHunter.World
{
    public class CraftingManager
    {
        public const string CraftingItemProtoPath = @"CraftingItemProto";
        public const int MaxAttributeCount = 4;

        public static CraftingManager Instance = new CraftingManager();
        private Action<CraftingItem> _onCraftingItemChanged;

        public bool VerboseOutput
        {
            set { }
            get { return false; }
        }

        /// <summary>
        ///  Contains the Crafting information for a given type
        /// </summary>
        private Dictionary<CraftingItemType, CraftingStatus> craftignItemStatus = new Dictionary<CraftingItemType, CraftingStatus>();

        /// <summary>
        /// Contains all possible Crafting Items the system knows about
        /// </summary>
        private Dictionary<CraftingItemType, List<CraftingItem>> craftingItemProto = new Dictionary<CraftingItemType, List<CraftingItem>>();

        /// <summary>
        /// Constructor
        /// </summary>
        public CraftingManager()
        {
            loadCraftingItemProto();
        }

        public event Action<CraftingItem> OnCraftingItemChanged
        {
            add { _onCraftingItemChanged += value; }
            remove { _onCraftingItemChanged -= value; }
        }

        /// <summary>
        /// Load all Crafting Item prototypes in
        /// </summary>
        private void loadCraftingItemProto()
        {
            // Each row holds the type, the level, eleven resource costs in the order below, the
            // duration, then up to MaxAttributeCount triples of attribute type, modifier and
            // value. Duration is therefore column 13, and attributes start at column 14.
            CSVReader csv = new CSVReader(CraftingItemProtoPath) { SkipHeader = true, SkipComments = true };

            string[] line;
            while ((line = csv.ReadLine()) != null)
            {
                int col = 0;

                var craftingItem = new CraftingItem();

                // Any exception in a row that escapes the inner catch, such as a bad type name or
                // an int that fails to parse, drops that whole row; reading continues with the
                // next line.
                try
                {
                    craftingItem.Type = (CraftingItemType)Enum.Parse(typeof(CraftingItemType), line[col++], true);
                    craftingItem.Level = int.Parse(line[col++]);

                    craftingItem.SetResourcesCost(new Dictionary<ResourceType, int>()
                    {
                        {ResourceType.Feather, int.Parse(line[col++]) },
                        {ResourceType.Skin, int.Parse(line[col++]) },
                        {ResourceType.Food, int.Parse(line[col++]) },
                        {ResourceType.Bone, int.Parse(line[col++]) },
                        {ResourceType.Stone, int.Parse(line[col++]) },
                        {ResourceType.BeaverSkin, int.Parse(line[col++]) },
                        {ResourceType.Ivory, int.Parse(line[col++]) },
                        {ResourceType.BeaverFur, int.Parse(line[col++]) },
                        {ResourceType.GoldBars, int.Parse(line[col++]) },
                        {ResourceType.SilverBars, int.Parse(line[col++]) },
                        {ResourceType.Wood, int.Parse(line[col++]) }
                    });

                    craftingItem.Duration = int.Parse(line[col++]);

                    var attrib = new List<ItemAttribute>();
                    // A triple is read only when three more columns exist. With col at 14, a
                    // 20-column row holds two triples (columns 14–16 and 17–19), and a third
                    // triple would need 23 columns. An empty cell ends the list early.
                    for (int i = 0; i < MaxAttributeCount && line.Length >= col + 3; ++i)
                    {
                        try
                        {
                            if (string.IsNullOrEmpty(line[col])) break;
                            attrib.Add(new ItemAttribute
                            (
                                (ItemAttributeType)Enum.Parse(typeof(ItemAttributeType), line[col++].Trim(), true),
                                (ItemAttributeModifier)Enum.Parse(typeof(ItemAttributeModifier), line[col++].Trim(), true),
                                double.Parse(line[col++], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture)
                            ));
                        }
                        catch (ArgumentException e)
                        {
                            // An unknown attribute or modifier name throws ArgumentException,
                            // which stops attribute reading but keeps the triples already read and
                            // the row itself. A bad number throws FormatException instead, which
                            // this catch does not handle, so the whole row is dropped.
                            if (VerboseOutput)
                            {
                                UnityEngine.Debug.LogWarning("CraftingItemProto error while loading Attribute on line " + csv.LineNumber + ", column " + col + ": " + e + " \n stopping to load Attributes here");
                            }
                            break;
                        }
                    }
                    craftingItem.SetAttributes(attrib);

                    if (!craftingItemProto.ContainsKey(craftingItem.Type))
                    {
                        craftingItemProto[craftingItem.Type] = new List<CraftingItem>();
                    }
                    craftingItemProto[craftingItem.Type].Add(craftingItem);

                    // Seeds a level-0 status with no timer, so every catalogued type appears in
                    // GetAllExistingItems even when SetItemStatus never lists it.
                    if (!craftignItemStatus.ContainsKey(craftingItem.Type))
                    {
                        craftignItemStatus.Add(craftingItem.Type, new CraftingStatus(0, 0));
                    }
                }
                catch (Exception e)
                {
                    if (VerboseOutput)
                    {
                        UnityEngine.Debug.LogError("CraftingItemProto error on line " + csv.LineNumber + ", column " + col + ": " + e);
                    }
                }
            }

            return;
        }

        public List<CraftingItemType> GetItems()
        {

            var list = new List<CraftingItemType>();

            foreach (var item in craftingItemProto)
            {
                list.Add(item.Key);
            }

            return list;
        }


        /// <summary>
        /// Unix Warpper from ResourceManager.GetUnixTime
        /// </summary>
        public int GetUnixTime()
        {
            return ResourceManager.Instance.GetUnixTime();
        }

        /// <summary>
        /// Updates the crafting status of the given items
        /// </summary>
        public void SetItemStatus(List<IHWebserviceManager.CraftingItemInfo> statusList)
        {
            // Inserts or overwrites by type, so types absent from statusList keep their previous
            // status.
            foreach (var iteminfo in statusList)
            {
                var status = new CraftingStatus(iteminfo.Level, iteminfo.CraftingTime);
                craftignItemStatus[iteminfo.Type] = status;
            }
        }

        public void UpdateItemStatus(CraftingItem item)
        {
            if (_onCraftingItemChanged != null)
            {
                _onCraftingItemChanged(item);
            }
        }

        /// <summary>
        /// Get Current Crafting Status
        /// </summary>
        public CraftingStatus GetCraftingStatus(CraftingItemType type)
        {
            CraftingStatus status;
            if (!craftignItemStatus.TryGetValue(type, out status))
            {
                status = new CraftingStatus(0, 0);
            }
            return status;
        }

        /// <summary>
        /// Returns the Crafting Item with the given Level
        /// </summary>
        public CraftingItem GetItem(CraftingItemType type, int level)
        {
            List<CraftingItem> itemList;
            if (!craftingItemProto.TryGetValue(type, out itemList))
            {
                if (VerboseOutput)
                {
                    UnityEngine.Debug.LogWarning("Item Not Found: " + type);
                }
                return null;
            }

            // Returns null when the type is known but no row has that level, for example the level
            // after the highest one.
            return itemList.FirstOrDefault(item2 => item2.Level == level);
        }

        public CraftingItem GetCurrentItem(CraftingItemType type)
        {
            var level = GetItemLevel(type);
            return GetItem(type, level);
        }

        public CraftingItem GetNextItem(CraftingItemType type)
        {
            var level = GetItemLevel(type) + 1;
            return GetItem(type, level);
        }

        /// <summary>
        /// While an upgrade runs, status.Level is the target level. Example: Level 3 started at
        /// time t with Duration 600; at t+100 the remaining time is 500, so this returns 2, and
        /// from t+600 on it returns 3.
        /// </summary>
        public int GetItemLevel(CraftingItemType type)
        {
            var status = GetCraftingStatus(type);
            // No existing
            if (status.Level == 0) return 0;
            if (!CraftingFinished(type, status))
            {
                return status.Level - 1;
            }

            return status.Level;
        }

        public bool CraftingFinished(CraftingItemType type, CraftingStatus status)
        {
            return CraftingFinishedTime(type, status) <= 0;
        }

        /// <summary>
        /// Returns the time left until the crafting timer has finished
        /// </summary>
        public int CraftingFinishedTime(CraftingItemType type, CraftingStatus status)
        {
            // Returns -1 when no row exists for status.Level and 0 when no timer is set;
            // CraftingFinished treats both as finished. Otherwise it returns start time plus
            // Duration minus now, which turns negative once that time has passed.
            var item = GetItem(type, status.Level);
            if (item == null) return -1;
            if (status.CraftingTime == 0) return 0;

            return status.CraftingTime + item.Duration - GetUnixTime();
        }


        public bool HasNextItem(CraftingItemType type)
        {
            return GetNextItem(type) != null;
        }

        /// <summary>
        /// Should start a pending crafting Timer
        /// Return true if succesfully started
        /// </summary>
        public bool StartCrafting(CraftingItemType type)
        {
            // Returns false when the current level has no prototype row, and throws when there is
            // no next level. The status sent carries the next level and the current time as its
            // start. True is returned as soon as the request is sent, and local state changes only
            // in CraftingStartedHandle.
            var currentitem = GetCurrentItem(type);
            if (currentitem == null) return false;
            var nextItem = GetNextItem(type);
            if (nextItem == null) throw new CraftingException("No next item was found trying to craft in CraftingManager");

            CraftingStatus status = new CraftingStatus(nextItem.Level, GetUnixTime());

            IHWebserviceManager.Instance.StartedCrafting += CraftingStartedHandle;
            IHWebserviceManager.Instance.StartCrafting(type, status);

            return true;
        }

        /// <summary>
        /// Finishes the Crafting Timer caused by StartCrafting
        /// </summary>
        public bool FinishCrafting(CraftingItemType type)
        {
            // Sends start time 1, so CraftingFinishedTime becomes 1 + Duration minus the current
            // Unix time, a negative value that marks the upgrade finished. A next level must
            // exist, since its Level is read directly.
            CraftingStatus status = new CraftingStatus(GetNextItem(type).Level, 1);

            IHWebserviceManager.Instance.StartedCrafting += CraftingStartedHandle;
            IHWebserviceManager.Instance.StartCrafting(type, status);

            return true;

        }

        /// <summary>
        /// Update local Information accordingly
        /// </summary>
        private void CraftingStartedHandle(CraftingItem item, CraftingStatus status)
        {
            // Detaching first means each subscription handles one response. Invalidating the
            // attribute cache makes the next cached lookup recompute with the new levels.
            IHWebserviceManager.Instance.StartedCrafting -= CraftingStartedHandle;

            craftignItemStatus.Remove(item.Type);
            craftignItemStatus.Add(item.Type, status);
            if (item != null)
            {
                UpdateItemStatus(item);
                AttributeManager.Instance.Invalidate();
            }
        }

        /// <summary>
        /// Returns one entry per type in the status table at its effective level; an entry is null
        /// where that level has no prototype row, so callers must skip nulls.
        /// </summary>
        public List<CraftingItem> GetAllExistingItems()
        {
            var items = new List<CraftingItem>();

            foreach (var status in craftignItemStatus)
            {
                var type = status.Key;
                var item = GetCurrentItem(type);

                items.Add(item);
            }

            return items;
        }

        /// <summary>
        /// Counts the types whose timer is still running; a type with no row at its status level
        /// gives -1 and is not counted.
        /// </summary>
        public int CurrentCraftingItemCount
        {
            get {
                var count = 0;
                foreach (var status in craftignItemStatus)
                {
                    if (!CraftingFinished(status.Key, status.Value))
                    {
                        ++count;
                    }
                }
                return count;
            }
        }

        /// <summary>
        /// Replaces the singleton with a new manager that reloads the CSV and starts with level-0
        /// statuses. References to the old instance, and listeners attached to its event, are not
        /// carried over.
        /// </summary>
        public void Clear()
        {
            Instance = new CraftingManager();
        }
    }
}
