using System;
using System.Collections.Generic;
using Evolution.Common;
using Evolution.IndianHunter.Types;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Evolution.Equipment
{
    /// <summary>
    /// One avatar item, looked up by its id (e.g. "avatar_a_head_all_01_01") in the catalogue
    /// Resources/EquipmentDatabase. Its model is the prefab Prefabs/Equipment/&lt;id&gt;, which
    /// Attach puts on a character.
    /// </summary>
    public class EquipmentItem
    {
        private const string DatabasePath = "EquipmentDatabase";
        private const string PrefabPath = "Prefabs/Equipment/";

        /// <summary>
        /// The catalogue rows by id, read on first use: id; slot; wearable; hidden slots; then
        /// resource/amount pairs.
        /// </summary>
        private static Dictionary<string, string[]> _Database;

        /// <summary>
        /// One model per character the item is attached to; the default items are shared by
        /// every character.
        /// </summary>
        private readonly Dictionary<Transform, GameObject> _Models = new Dictionary<Transform, GameObject>();
        private ItemState _State;
        private Action<ItemState> _StateChanged;

        public string ID { get; private set; }
        /// <summary>True for the items a character wears when its slot holds nothing else.</summary>
        public bool Default { get; private set; }
        public EquipmentSlot Slot { get; private set; }
        /// <summary>The tribes that can wear the item.</summary>
        public EquipmentWearable WearableMask { get; private set; }
        /// <summary>Slots whose items are hidden while this item is worn.</summary>
        public EquipmentSlot HideSlotMask { get; private set; }
        /// <summary>The resources it costs to buy the item once it is unlocked.</summary>
        public Dictionary<ResourceType, int> ResourceCost { get; private set; }

        /// <summary>
        /// Setting a different state raises StateChanged.
        /// </summary>
        public ItemState State
        {
            get { return _State; }
            set
            {
                if (_State != value)
                {
                    _State = value;
                    var changed = _StateChanged;
                    if (changed != null) changed(value);
                }
            }
        }

        public event Action<ItemState> StateChanged
        {
            add { _StateChanged += value; }
            remove { _StateChanged -= value; }
        }

        /// <summary>
        /// Throws for an id that is not in the catalogue.
        /// </summary>
        public EquipmentItem(string id, bool isDefault = false)
        {
            string[] row;
            if (!Database.TryGetValue(id, out row))
                throw new ArgumentException("Unknown equipment item " + id, "id");

            ID = id;
            Default = isDefault;
            Slot = (EquipmentSlot)Enum.Parse(typeof(EquipmentSlot), row[1]);
            WearableMask = (EquipmentWearable)Enum.Parse(typeof(EquipmentWearable), row[2]);
            HideSlotMask = (EquipmentSlot)Enum.Parse(typeof(EquipmentSlot), row[3]);

            ResourceCost = new Dictionary<ResourceType, int>();
            for (int col = 4; col + 1 < row.Length; col += 2)
            {
                ResourceCost[(ResourceType)Enum.Parse(typeof(ResourceType), row[col])] = int.Parse(row[col + 1]);
            }
        }

        private static Dictionary<string, string[]> Database
        {
            get
            {
                if (_Database == null)
                {
                    var database = new Dictionary<string, string[]>();
                    var csv = new CSVReader(DatabasePath) { SkipHeader = true, SkipComments = true };

                    string[] row;
                    while ((row = csv.ReadLine()) != null)
                    {
                        database[row[0]] = row;
                    }
                    _Database = database;
                }

                return _Database;
            }
        }

        /// <summary>
        /// New items, in catalogue order, of every item that fills one of the slots and can be
        /// worn by one of the tribes.
        /// </summary>
        public static List<EquipmentItem> GetAllItemsForSlot(EquipmentSlot slot, EquipmentWearable wearable)
        {
            var items = new List<EquipmentItem>();
            foreach (string id in Database.Keys)
            {
                var item = new EquipmentItem(id);
                if ((item.Slot & slot) != EquipmentSlot.None && (item.WearableMask & wearable) != EquipmentWearable.None)
                {
                    items.Add(item);
                }
            }

            return items;
        }

        /// <summary>
        /// Puts a new model of the item under the character, its skinned meshes bound to the
        /// character's bones of the same names; a model it had there before is removed. False
        /// when the prefab is missing.
        /// </summary>
        public bool Attach(Transform character)
        {
            GameObject prefab = Resources.Load(PrefabPath + ID) as GameObject;
            if (prefab == null)
                return false;

            Detach(character);

            GameObject model = (GameObject)Object.Instantiate(prefab);
            foreach (SkinnedMeshRenderer renderer in model.GetComponentsInChildren<SkinnedMeshRenderer>())
            {
                Transform[] bones = new Transform[renderer.bones.Length];
                for (int i = 0; i < bones.Length; i++)
                {
                    Helper.Search(character, renderer.bones[i].name, out bones[i]);
                }
                renderer.bones = bones;
            }

            model.transform.parent = character;
            model.transform.localPosition = Vector3.zero;
            model.transform.localRotation = Quaternion.identity;
            _Models[character] = model;
            return true;
        }

        /// <summary>
        /// Removes the item's model from the character.
        /// </summary>
        public void Detach(Transform character)
        {
            GameObject model;
            if (_Models.TryGetValue(character, out model))
            {
                Object.Destroy(model);
                _Models.Remove(character);
            }
        }

        /// <summary>
        /// Hides the item's models on every character it is attached to.
        /// </summary>
        public void Hide()
        {
            foreach (GameObject model in _Models.Values)
            {
                model.SetActive(false);
            }
        }

        public void Show()
        {
            foreach (GameObject model in _Models.Values)
            {
                model.SetActive(true);
            }
        }

        /// <summary>
        /// True when other is the same catalogue item; false for null.
        /// </summary>
        public bool Equal(EquipmentItem other)
        {
            return other != null && other.ID == ID;
        }

        /// <summary>
        /// "IH_EQUIP_" plus the upper-cased id.
        /// </summary>
        public string GetNameTextKey()
        {
            return "IH_EQUIP_" + ID.ToUpper();
        }

        public string GetDescTextKey()
        {
            return GetNameTextKey() + "_DESC";
        }

        /// <summary>
        /// The icon: Resources EquipmentItems/&lt;id&gt;.
        /// </summary>
        public string GetImagePath()
        {
            return "EquipmentItems/" + ID;
        }

        public override string ToString()
        {
            return ID;
        }
    }
}
