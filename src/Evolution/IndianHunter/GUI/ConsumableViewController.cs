/*
 * Shows one consumable item and lets the player buy it. Assigning Item copies its count, stock
 * limit, text keys, duration, icon path and first resource cost into public fields the UI reads.
 * Update refreshes the count and limit every frame. Buy tries a single purchase, and otherwise
 * shows either a stock-limit alert or the missing-resources popup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evolution.IndianHunter;
using Evolution.IndianHunter.GUI;
using Evolution.IndianHunter.World.Items;
using Evolution.IndianHunter.World.Resources;
using Evolution.IndianHunter.Types;
using UnityEngine;

namespace Evolution.IndianHunter.GUI
{
    public class ConsumableViewController : ViewControllerBase<ConsumableItem>
    {
        /// <summary>
        /// When set, Start loads the item that matches Type.
        /// </summary>
        public bool LoadItemOnStartEnable;

        public bool CanBuy;
        public GameObject DetailPopupPrefab;
        public GameObject MissingResourcePopupPrefab;
        /// <summary>
        /// Used as the lookup key in Start; the Item setter overwrites it with the item's type.
        /// </summary>
        public CraftingItemType Type;
        public string MaxString;
        public string TitleKey = string.Empty;
        public string DescriptionKey = string.Empty;
        public string Count = string.Empty;
        public string TexturePath = string.Empty;
        private GameObject _detailPopup;
        private int _duration;
        private ConsumableItem _item;
        private GameObject _notEnoughResourcesPopup;
        private Action<CraftingItem> _modelChanged;
        /// <summary>
        /// Replaced by the item's own dictionary when Item is set.
        /// </summary>
        public Dictionary<ResourceType, int> ResourceCost = new Dictionary<ResourceType, int>();
        /// <summary>
        /// Only the first entry of ResourceCost is exposed through CostType and CostCount.
        /// </summary>
        public ResourceType CostType;
        public string CostCount;

        public event Action<CraftingItem> ModelChanged
        {
            add
            {
                _modelChanged += value;
            }
            remove
            {
                _modelChanged -= value;
            }
        }

        public string Duration
        {
            get
            {
                return GetTimeStringFromSeconds(_duration);
            }
        }

        /// <summary>
        /// Write-only. The value must be non-null, and its ResourcesCost must have at least one
        /// entry, since First throws InvalidOperationException on an empty dictionary.
        /// </summary>
        public ConsumableItem Item
        {
			set
			{
				
				_item = value;
				Count = _item.Count.ToString();				
				MaxString = _item.MaxStock.ToString();
				DescriptionKey = _item.GetDescKey();
				TitleKey = _item.GetNameKey();
				Type = ((CraftingItemBase)_item).Type;
				_duration = _item.Duration;
				// The icon always uses variant 0.
				TexturePath = "UI/CraftingItems/" + ((CraftingItemBase)_item).Type + "_icon_0";
                ResourceCost = _item.ResourcesCost;
                var cost = ResourceCost.First();
                CostType = cost.Key;
                CostCount = cost.Value.ToString();
				UnityEngine.Debug.Log("Done;");
			}
        }

        public void CraftConsumable()
        {

        }

        public void Buy() 
        {
            // Checks run in order: purchase, then stock limit, then resources. Example: Count 5
            // and MaxStock 5 give 6 > 5, so the stock alert shows instead of the resources popup.
            if (_item.CanBuy(1))
            {
                // The completion callback ignores its argument.
                _item.Buy(1, b => { });
            }
            else if (_item.Count + 1 > _item.MaxStock)
            {
                PopupManager.Instance.Alert("IH_MAX_STOCK_DESC", "IH_MAX_STOCK_TITLE");
            }            
            else
            {
                EvoUIHelper.AddPopup(MissingResourcePopupPrefab);
            }
        }

        private void Start()
        {
            if (LoadItemOnStartEnable)
            {
                Item = ConsumableItem.GetItemByType(Type);
            }
        }

        void Update()
        {
            // Runs every frame and needs Item to have been set, either in Start or by a caller.
            Count = _item.Count.ToString();
            MaxString = _item.MaxStock.ToString();
        }

        private string GetTimeStringFromSeconds(int seconds)
        {
            // Only the Hours component is used, so whole days drop out: 90061 seconds is 1 day
            // 1:01:01 and formats as "01h 01m 01s".
            TimeSpan t = TimeSpan.FromSeconds(seconds);

            string answer = string.Format("{0:D2}h {1:D2}m {2:D2}s",
                            t.Hours,
                            t.Minutes,
                            t.Seconds);
            return answer;
        }
    }
}
