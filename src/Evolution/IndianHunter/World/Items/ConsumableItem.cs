/*
 * Consumable items are loaded once from a CSV resource into a static list when the type is first
 * used. Each entry keeps its stock in the shared global inventory, in the slot whose item matches
 * the entry's library item. Buying checks the stock cap and the resource cost, removes the
 * multiplied cost, raises the stock, reports a consumption counter to the web service and then
 * raises ItemBought. Consuming lowers the stock by one while it is above zero.
 */
using Evolution;
using Evolution.Common;
using Evolution.Components.Character;
using Evolution.IndianHunter;
using Evolution.IndianHunter.Character;
using Evolution.IndianHunter.Types;
using Evolution.IndianHunter.Web;
using Evolution.IndianHunter.World.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Evolution.IndianHunter.World.Items
{
	public class ConsumableItem : CraftingItemBase
	{
		private const string ItemProtoPath = "ConsumableItems";

		/// <summary>
		/// Backing delegate for the static ItemBought event; it is shared by all instances and
		/// invoked only from Buy.
		/// </summary>
		private static Action<CraftingItemType> _itemBought;

		public string IHItemName;

		/// <summary>
		/// Holds the last value computed by MaxStock; it stays -1 until MaxStock is first read.
		/// </summary>
		private int maxStock = -1;

		private static readonly List<ConsumableItem> consumables;

		/// <summary>
		/// Reads and writes the global inventory slot whose item matches Info; if no such slot
		/// exists, one is created and the getter returns 0.
		/// </summary>
		public int Count
		{
			get
			{
				if (CharacterBase.GlobalInventory.Any((InventorySlot slot) => slot.Item == Info))
				{
					return CharacterBase.GlobalInventory.First((InventorySlot slot) => slot.Item == Info).Count;
				}
				CharacterBase.GlobalInventory.CreateSlot(Info, true);
				return 0;
			}
			private set
			{
				if (CharacterBase.GlobalInventory.Any((InventorySlot slot) => slot.Item == Info))
				{
					CharacterBase.GlobalInventory.First((InventorySlot slot) => slot.Item == Info).Count = value;
				}
				else
				{
					CharacterBase.GlobalInventory.CreateSlot(Info, true);
				}
			}
		}

		/// <summary>
		/// Looked up again on every access, with surrounding whitespace trimmed from the CSV name.
		/// </summary>
		public ItemInfo Info => ItemLibrary.GetItem(IHItemName.Trim());

		public IH_ItemType IHType => ItemLibrary.GetType(ItemLibrary.GetItem(IHItemName.Trim())).Value;

		public int MaxStock
		{
			get
			{
				// The item's type name is parsed as an ItemAttributeType, so each consumable type
				// needs an attribute of the same name or Enum.Parse throws. Rounding is to even:
				// 2.5 gives 2 and 3.5 gives 4.
				double cachedAttributeValue = AttributeManager.Instance.GetCachedAttributeValue((ItemAttributeType)Enum.Parse(typeof(ItemAttributeType), Type.ToString()));
				maxStock = (int)Math.Round(cachedAttributeValue, MidpointRounding.ToEven);
				return maxStock;
			}
		}

		public static event Action<CraftingItemType> ItemBought
		{
			add
			{
				_itemBought = (Action<CraftingItemType>)Delegate.Combine(_itemBought, value);
			}
			remove
			{
				_itemBought = (Action<CraftingItemType>)Delegate.Remove(_itemBought, value);
			}
		}

		/// <summary>
		/// Runs once, on first use of the type, so the list is filled before any static member is
		/// read.
		/// </summary>
		static ConsumableItem()
		{
			consumables = new List<ConsumableItem>();
			loadItemsFromCSV();
		}

		/// <summary>
		/// Has an empty body; calling it only makes sure the static constructor, and so the CSV
		/// load, has run.
		/// </summary>
		public static void Init()
		{
		}

		public bool CanConsume()
		{
			return Count > 0;
		}

		/// <summary>
		/// Stock never goes below zero: at 0 nothing happens.
		/// </summary>
		public void Consume(Action<bool> SuccessCallback = null)
		{
			if (CanConsume())
			{
				Count--;
			}
		}

		public void IncrementBy(int count)
		{
			// Zero or negative counts are ignored.
			if (count > 0)
			{
				Count += count;
			}
		}

		public void Buy(int count = 1, Action<bool> SuccessCallback = null)
		{
			if (!CanBuy(count))
			{
				return;
			}
			// The cost is the per-unit cost times count, computed again here; CanBuy has already
			// checked that it is affordable.
			ResourceManager.Instance.RemoveResources(GetResourcesForTransaction(count), false);
			Count += count;
			IHWebserviceManager instance = IHWebserviceManager.Instance;
			string key = $"{Type}_CONSUMED";
			string value = 1.ToString();
			string group = "USERDATA";
			// The callback receives the stored pair. For multiplayer potions its value is checked
			// against 10, 25, 100 and 250, and each threshold strictly exceeded unlocks one
			// cosmetic item, so a value of 30 unlocks the first two.
			instance.AddValue(key, value, group, delegate(IHWebserviceManager.KeyStorePair pair)
			{
				if (Type == CraftingItemType.MultiplayerPotion)
				{
					if (int.Parse(pair.Value) > 10)
					{
						IHWebserviceManager.Instance.Inventory.AddUnlockedItem("avatar_a_pinny_all_08_01");
					}
					if (int.Parse(pair.Value) > 25)
					{
						IHWebserviceManager.Instance.Inventory.AddUnlockedItem("avatar_a_shoulder_all_08_01");
					}
					if (int.Parse(pair.Value) > 100)
					{
						IHWebserviceManager.Instance.Inventory.AddUnlockedItem("avatar_a_warshirt_all_08_01");
					}
					if (int.Parse(pair.Value) > 250)
					{
						IHWebserviceManager.Instance.Inventory.AddUnlockedItem("avatar_a_pants_all_08_01");
					}
				}
			});
			// Copying to a local keeps the null check and the call on the same delegate.
			Action<CraftingItemType> itemBought = _itemBought;
			if (itemBought != null)
			{
				itemBought(Type);
			}
		}

		public bool CanBuy(int count)
		{
			// Example: with a stock of 8, a cap of 10 and a count of 3 the total is 11, which is
			// over the cap, so the purchase is refused.
			if (count <= 0 || Count + count > MaxStock)
			{
				return false;
			}
			// A single unit checks the stored cost directly instead of building a multiplied copy.
			if (count == 1)
			{
				return ResourceManager.Instance.HasResources(ResourcesCost);
			}
			Dictionary<ResourceType, int> resourcesForTransaction = GetResourcesForTransaction(count);
			return ResourceManager.Instance.HasResources(resourcesForTransaction);
		}

		private Dictionary<ResourceType, int> GetResourcesForTransaction(int count)
		{
			// Multiplies each resource amount by count: 3 wood for 4 units gives 12.
			Dictionary<ResourceType, int> dictionary = new Dictionary<ResourceType, int>();
			foreach (KeyValuePair<ResourceType, int> item in ResourcesCost)
			{
				dictionary.Add(item.Key, item.Value * count);
			}
			return dictionary;
		}

		public override string GetNameKey()
		{
			// Builds the localization key from the upper-cased type name; GetDescKey adds a _DESC
			// suffix to the same key.
			return "IH_ITEM_" + Type.ToString().ToUpper();
		}

		public override string GetDescKey()
		{
			return "IH_ITEM_" + Type.ToString().ToUpper() + "_DESC";
		}

		public static void StartLoadItems()
		{
		}

		private static void loadItemsFromCSV()
		{
			CSVReader cSVReader = new CSVReader(ItemProtoPath)
			{
				SkipHeader = true,
				SkipComments = true
			};
			// Column order in each row: the type name (case-insensitive), seven resource amounts
			// in the order listed below, the duration, then the library item name.
			while (cSVReader.ReadLine() is string[] array)
			{
				// Column index, kept so that a parse failure can report which column failed.
				int num = 0;
				ConsumableItem consumableItem = new ConsumableItem();
				try
				{
					consumableItem.Type = (CraftingItemType)Enum.Parse(typeof(CraftingItemType), array[num++], ignoreCase: true);
					consumableItem.SetResourcesCost(new Dictionary<ResourceType, int>
					{
						{
							ResourceType.Tobacco,
							int.Parse(array[num++])
						},
						{
							ResourceType.FishMeat,
							int.Parse(array[num++])
						},
						{
							ResourceType.Berries,
							int.Parse(array[num++])
						},
						{
							ResourceType.Wood,
							int.Parse(array[num++])
						},
						{
							ResourceType.MammotRedHair,
							int.Parse(array[num++])
						},
						{
							ResourceType.BoarHair,
							int.Parse(array[num++])
						},
						{
							ResourceType.MammotMeat,
							int.Parse(array[num++])
						}
					});
					consumableItem.Duration = int.Parse(array[num++]);
					consumableItem.IHItemName = array[num++];
					// Only rows that parse fully are added; a failing row is skipped and logged
					// when verbose output is on.
					consumables.Add(consumableItem);
				}
				catch (Exception ex)
				{
					if (CraftingManager.Instance.VerboseOutput)
					{
						Debug.LogError((object)("CraftingItemProto error on line " + cSVReader.LineNumber + ", column " + num + ": " + ex));
					}
				}
			}
		}

		public static ConsumableItem GetItemByType(CraftingItemType type)
		{
			// Throws if no loaded item has this type.
			return consumables.First((ConsumableItem item) => item.Type == type);
		}

		public static IEnumerable<ConsumableItem> GetItems()
		{
			return consumables;
		}
	}
}
