/*
 * Shows one crafting item and its next upgrade level, and starts crafting from the view. Assigning
 * Item copies the current item's data into public fields the UI reads. When CraftingManager
 * reports a next item, it also copies that item's cost, attribute, duration and icon, then raises
 * ModelChanged. While crafting is unfinished, a coroutine polls the remaining time and reassigns
 * Item when it runs out. The manager's item-changed event does the same for this controller's
 * Type. StartCrafting and the beaverskin callback start crafting through CraftingManager, then
 * remove the next item's resources through ResourceManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Evolution.IndianHunter;
using Evolution.IndianHunter.World;
using Evolution.IndianHunter.World.Items;
using Evolution.IndianHunter.World.Resources;
using Evolution.IndianHunter.Types;
using UnityEngine;
using System.Text;

namespace Evolution.IndianHunter.GUI
{
    public class CraftingItemViewController : ViewControllerBase<CraftingItem>
    {
        public GameObject DetailPopupPrefab;
        public GameObject FinishCraftingPrefab;
        public bool LoadItemOnStartEnable;
        public GameObject MissingResourcePopupPrefab;
        public Transform PopupAnchor;
        /// <summary>
        /// Seconds until crafting of this Type finishes, as reported by CraftingManager;
        /// CheckCraftingFinished refreshes it.
        /// </summary>
        public int RemainingTime;
        public CraftingStatus Status;
        /// <summary>
        /// Used as the lookup key in Start; the Item setter overwrites it with the item's type.
        /// </summary>
        public CraftingItemType Type;
        private GameObject _detailPopup;
        private int _duration;
        /// <summary>
        /// Whether CraftingManager has a level after the current item; it gates the upgrade fields,
        /// NextLevelText, HasMaxItemLevel and CanOpenDetailScreen.
        /// </summary>
        private bool _hasNextItem;
        private bool _isCrafting;
        private CraftingItem _item;
        private Action<CraftingItem> _modelChanged;
        private GameObject _notEnoughResourcesPopup;
        public AudioClip audioClip;
		/// <summary>
		/// pitch and volume are passed to NGUITools.PlaySound when crafting starts.
		/// </summary>
		[Range(0f, 2f)]
	    public float pitch = 1f;
		[Range(0f, 1f)]
		public float volume = 1f;

        public string WindValueString = string.Empty;
        public string RangeValueString = string.Empty;
        public string WindValueStringNext = string.Empty;
        public string RangeValueStringNext = string.Empty;
        public string TitleKeyNext = string.Empty;
        public string AttributeTitle = string.Empty;
        public string AttributeValue = string.Empty;
        public string AttributeValueNextItem = string.Empty;
        public string DescriptionKey = string.Empty;
        /// <summary>
        /// The IsCrafting setter keeps this as its inverse, for UI that needs the negated flag.
        /// </summary>
        public bool IsNotCrafting = true;
        public string Level = string.Empty;
        public string NextLevel = string.Empty;
        public string PopupDescriptionKey = string.Empty;
        public string TexturePath = string.Empty;
        public string TexturePathNext = string.Empty;
        public string TitelKey = string.Empty;
        /// <summary>
        /// Cost of crafting the next level; StartCrafting checks it before starting.
        /// </summary>
        public Dictionary<ResourceType, int> UpgradeResourceCost = new Dictionary<ResourceType, int>();

        public event Action<CraftingItem> ModelChanged { 
            add { _modelChanged += value; }
            remove { _modelChanged -= value; }
        }

        /// <summary>
        /// Shows Level plus one, so Level 0 shows "1"; it also shows "1" while no item is set.
        /// </summary>
        public string CurrentLevelText
        {
            get
            {
                if (_item == null)
                {
                    return "1";
                }
                return (_item.Level + 1).ToString();
            }
        }

        public string NextLevelText
        {
            get
            {
                if (_item == null)
                {
                    return "2";
                }
                // Example: Level 2 shows current "3" and next "4"; at the last level both show
                // "3".
                return _hasNextItem ? (_item.Level + 2).ToString() : CurrentLevelText;
            }
        }

        public string Duration
        {
            get
            {
                return GetTimeStringFromSeconds(_duration);
            }
        }

        public bool IsCrafting
        {
			// Assign the property, not the field, so IsNotCrafting stays in sync.
			set {

				_isCrafting = value;
				IsNotCrafting = !_isCrafting;
			}

	        get
	        {
		        return _isCrafting;
	        }
        }

        public bool HasMaxItemLevel
        {
            get
            {
                return !_hasNextItem;
            }
        }

        public bool CanOpenDetailScreen
        {
            get
            {
                return _hasNextItem && IsNotCrafting;
            }
        }

        public string RemainingTimeString
        {
			get
			{
				var val =  GetTimeStringFromSeconds(RemainingTime);
				
				return val;
			}
        }

        /// <summary>
        /// Write-only. Each assignment recomputes every display field, which is why
        /// CheckCraftingFinished and CraftingItemChangedHandle reassign it to refresh the view. The
        /// value must be non-null and have at least one attribute.
        /// </summary>
        public CraftingItem Item
        {
            set
            {
                _item = value;
                UnityEngine.Debug.Log("Setting item in crafting view controller: " + _item);
                // Read first, because the upgrade section below branches on it.
                _hasNextItem = CraftingManager.Instance.HasNextItem(_item.Type);
                DescriptionKey = _item.GetDescKey();
                PopupDescriptionKey = DescriptionKey;
                UnityEngine.Debug.Log("[CRAFTINGITEMVIEWCONTROLLER] early: " + PopupDescriptionKey);

                // Keys with these weapon prefixes get the fixed key "IH_EMPTY" for the popup;
                // every other key is rewritten to the next level's key.
                if (PopupDescriptionKey.StartsWith("IH_ITEM_TOMAHAWK_")
                    || PopupDescriptionKey.StartsWith("IH_ITEM_SPEAR_")
                    || PopupDescriptionKey.StartsWith("IH_ITEM_BOW_")
                    || PopupDescriptionKey.StartsWith("IH_ITEM_ARROW_"))
                {
                    UnityEngine.Debug.Log("[CRAFTINGITEMVIEWCONTROLLER] early: in if drin");

                    PopupDescriptionKey = "IH_EMPTY";

                    UnityEngine.Debug.Log("[CRAFTINGITEMVIEWCONTROLLER] sollte leer sein: " + PopupDescriptionKey);
                }
                else
                {
                    // The level digit is the sixth character from the end, and every occurrence of
                    // that digit in the key is then replaced. Example: "ABC_2_DESC" has '2' at
                    // Length-6, so it becomes "ABC_3_DESC". A non-digit there makes
                    // Convert.ToInt32 throw FormatException, and a key shorter than six characters
                    // makes Substring throw.
                    var levelstring = PopupDescriptionKey.Substring(PopupDescriptionKey.Length - 6);
                    levelstring = levelstring.Substring(0, 1);
                    int levelnumber = Convert.ToInt32(levelstring);
                    int levelttonext = levelnumber + 1;
                    var sb = new StringBuilder(PopupDescriptionKey);
                    sb.Replace(levelnumber.ToString(), levelttonext.ToString());
                    PopupDescriptionKey = sb.ToString();

                    UnityEngine.Debug.Log("[CRAFTINGITEMVIEWCONTROLLER] else: " + PopupDescriptionKey);
                }

                TitelKey = _item.GetNameKey();

                Level = _item.Level.ToString();
                Type = _item.Type;

                _duration = _item.Duration;
                NextLevel = (_item.Level + 1).ToString();
                // The icon path includes the item's Level, so each level has its own icon.
                TexturePath = "UI/CraftingItems/" + _item.Type + "_icon_" + Level;
                Status = CraftingManager.Instance.GetCraftingStatus(_item.Type);
                // Only the first attribute is shown; the next item's value is matched to this
                // attribute's type.
                var attribute = _item.Attributes[0];
                AttributeTitle = "IH_" + attribute.Type.ToString().ToUpper() + "_KEY";
                if (attribute.Type == ItemAttributeType.WorkerForce)
                {
                    // Worker force is shown with ResourceManager's base workers added.
                    AttributeValue = (attribute.Value + ResourceManager.Instance.BaseWorker).ToString();
                }
                else
                {
                    AttributeValue = attribute.Value.ToString();
                }
                
				// Weapons also show range and wind from fixed attribute positions; a failure is
				// logged and leaves the previous strings unchanged.
				if (Type == CraftingItemType.Tomahawk || Type == CraftingItemType.Spear
					|| Type == CraftingItemType.Arrow || Type == CraftingItemType.Bow)
                {
					try {
                        var helper      = GetInforForWeapon(_item.Attributes);
						RangeValueString = helper.DistanceValue;
						WindValueString = helper.WindValue;
					}
					catch (Exception ex) {
						UnityEngine.Debug.LogError("Failed to load Attributes for Weapon: " + _item.ToString() + "\n" + ex);
					}
                }
                // Runs only while crafting is unfinished; the coroutine then polls until the time
                // runs out and refreshes the item.
                if (!CraftingManager.Instance.CraftingFinished(_item.Type, Status))
                {
                    IsCrafting = true;
                    RemainingTime = CraftingManager.Instance.CraftingFinishedTime(_item.Type,
                        CraftingManager.Instance.GetCraftingStatus(_item.Type));
                    StartCoroutine(CheckCraftingFinished());
                }

                if (_hasNextItem)
                {
                    CraftingItem nextItem = CraftingManager.Instance.GetNextItem(Type);
                    UpgradeResourceCost = nextItem.ResourcesCost;

                    // DontRequireReceiver means no error is raised when no child has a
                    // PopulateResourceGrid method.
                    BroadcastMessage("PopulateResourceGrid", UpgradeResourceCost, SendMessageOptions.DontRequireReceiver);

                    // Overwrites the current item's duration, so Duration shows the next level's
                    // time whenever a next item exists.
                    _duration = nextItem.Duration;
                    // First throws InvalidOperationException if the next item has no attribute of
                    // the same type.
                    ItemAttribute newAttribute = nextItem.Attributes.First(x => x.Type == attribute.Type);
                    if (newAttribute.Type == ItemAttributeType.WorkerForce)
                    {
                        AttributeValueNextItem = (newAttribute.Value + ResourceManager.Instance.BaseWorker).ToString();
                    }
                    else
                    {
                        AttributeValueNextItem = newAttribute.Value.ToString();
                    }

                    TitleKeyNext = nextItem.GetNameKey();
					
					if (nextItem.Type == CraftingItemType.Tomahawk || nextItem.Type == CraftingItemType.Spear
						|| nextItem.Type == CraftingItemType.Arrow || nextItem.Type == CraftingItemType.Bow)
                    {
						try {
                            var helper = GetInforForWeapon(nextItem.Attributes);
							RangeValueStringNext = helper.DistanceValue;
							WindValueStringNext = helper.WindValue;
						}
						catch (Exception ex) {
							UnityEngine.Debug.LogError("Failed to load Attributes for Weapon: " + _item.ToString() + "\n" + ex);
						}
                    }
                    TexturePathNext = "UI/CraftingItems/" + nextItem.Type + "_icon_" + nextItem.Level;
                }

                // Listeners get the current item only after every field above has been set.
                if (_modelChanged != null)
                {
                    _modelChanged(_item);
                }

                UnityEngine.Debug.Log("Done;");
            }
        }  

        private string GetTimeStringFromSeconds(int seconds)
        {
            return EvoApplication.GetTimeStringFromSeconds(seconds);
        }

        public void CraftConsumable()
        {
        }

        /// <summary>
        /// Polls every 0.03 seconds until RemainingTime is 0 or less. Reassigning Item then loads
        /// whatever item CraftingManager now holds for this Type.
        /// </summary>
        private IEnumerator CheckCraftingFinished()
        {
            while (RemainingTime > 0)
            {
                RemainingTime = CraftingManager.Instance.CraftingFinishedTime(_item.Type,
                       CraftingManager.Instance.GetCraftingStatus(_item.Type));
                yield return new WaitForSeconds(0.03f);
            }
            IsCrafting = false;
            Item = CraftingManager.Instance.GetCurrentItem(_item.Type);
        }

        /// <summary>
        /// Checks run in order: a free worker, then resources, then CraftingManager.StartCrafting.
        /// Resources are removed only if that call returns true.
        /// </summary>
        public void StartCrafting()
        {
            UnityEngine.Debug.Log("Start Crafting Button Clicked");

            UnityEngine.Debug.Log("Trying to Remove Resrouces");
            if (!ResourceManager.Instance.HasFreeWorker)
            {
                PopupManager.Instance.Alert("IH_NOT_ENOUGH_WORKER", "IH_ERROR_KEY");
                return;
            }
            if (!ResourceManager.Instance.HasResources(UpgradeResourceCost))
            {
                InstantiateNotEnoughResourcesPrefab(MissingResourcePopupPrefab);
                return;
            }
            if (CraftingManager.Instance.StartCrafting(_item.Type))
            {
				if (audioClip != null)
				{
					NGUITools.PlaySound(audioClip, volume, pitch);
				}
                var items = CraftingManager.Instance.GetNextItem(Type);
                // The cost is read from GetNextItem after starting, and false is passed as the
                // second argument, where the beaverskin path passes true.
                ResourceManager.Instance.RemoveResources(items.ResourcesCost, false);
            }
        }
        /// <summary>
        /// The popup lists the next item's cost, and calls CtrlOnPayWithBeaverskinAction if the
        /// player pays with beaverskin.
        /// </summary>
        public void InstantiateNotEnoughResourcesPrefab(GameObject prefab)
        {
            _notEnoughResourcesPopup = EvoUIHelper.AddPopup(prefab);
            var instance = _notEnoughResourcesPopup.GetComponent<MissingResourcesPopupViewController>();
            instance.Resources = CraftingManager.Instance.GetNextItem(Type).ResourcesCost;
            instance.PayWithBeaverskinAction += CtrlOnPayWithBeaverskinAction;
        }

        void CtrlOnPayWithBeaverskinAction ()
        {
            UnityEngine.Debug.Log("PayWIthBeaverSkinAction =>");
            // Skips StartCrafting's worker and resource checks; it only needs CraftingManager to
            // accept the start.
            if (CraftingManager.Instance.StartCrafting(_item.Type))
            {
                ResourceManager.Instance.RemoveResources(CraftingManager.Instance.GetNextItem(Type).ResourcesCost, true);
            }
        }

        public void InstantiateDetailPrefab(GameObject prefab)
        {
            // The popup has its own CraftingItemViewController, which gets the same item and
            // computes its own fields. It is destroyed when this Type's item changes.
            _detailPopup = EvoUIHelper.AddPopup(prefab);
            var instance = _detailPopup.GetComponent<CraftingItemViewController>();
            instance.Item = _item;
        }

        void Start()
        {
			// Subscribed before the initial load so later changes are seen; removed in OnDestroy.
			CraftingManager.Instance.OnCraftingItemChanged += CraftingItemChangedHandle;

			if (LoadItemOnStartEnable) {
        	    Item = CraftingManager.Instance.GetCurrentItem(Type);				
			}
        }

		private void CraftingItemChangedHandle (CraftingItem item)
		{
			// Events for other item types are ignored.
			if (Type == item.Type)
			{
				UnityEngine.Debug.Log ("Item Model Changed");
				Item = CraftingManager.Instance.GetCurrentItem(Type);
				if (_detailPopup != null)
				{
					Destroy(_detailPopup);
				}
			}
		}
        public void UseBeaverSkinButtonClicked()
        {
            var gui = EvoUIHelper.AddPopup(FinishCraftingPrefab);
            var instance = gui.GetComponent<CraftingInProgressViewController>();
            instance.Item = _item;
        }

        public void FinishCrafting()
        {
			
        }

		/// <summary>
		/// Holds attribute values as strings.
		/// </summary>
		struct WeaponInfoHelper
		{
			public string DmgValue;

			public string DistanceValue;

			public string WindValue;
		}

        /// <summary>
        /// Reads positions 0, 1 and 2 as damage, distance and wind. Fewer than three attributes
        /// throws IndexOutOfRangeException, which the Item setter catches.
        /// </summary>
        WeaponInfoHelper GetInforForWeapon(ItemAttribute[] attributes)
		{
			WeaponInfoHelper val;
			val.DmgValue = attributes[0].Value.ToString();
			val.DistanceValue = attributes[1].Value.ToString();
			val.WindValue = attributes[2].Value.ToString();
			return val;
		}

		private void OnDestroy()
		{
			// Removes the handler so CraftingManager stops calling this destroyed component.
			CraftingManager.Instance.OnCraftingItemChanged -= CraftingItemChangedHandle;
		}
    }
}
