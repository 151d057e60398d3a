/*
 * Tracks the player's resource counts, running harvests and animal corpses, and mirrors them to a
 * web service whose events drive most state changes. Requests (start harvest, collect) go out
 * through IHWebserviceManager, and replies come back through the handlers subscribed in Start,
 * which update the local lists and dictionaries and then raise this class's own events. Update
 * polls each running harvest against the server-normalised clock to flag it ready. Resource
 * changes go through SetResourceCount, which notifies listeners and pushes the new count to the
 * server. A pricing layer converts missing resources into beaver skins so a purchase can be
 * completed without the full stock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Evolution.IndianHunter.Character.Player;
using Evolution.IndianHunter.Types;
using Evolution.IndianHunter.Web;
using Evolution.IndianHunter.World.Items;
using UnityEngine;

namespace Evolution.IndianHunter.World.Resources
{
	public class ResourceManager : MonoBehaviour
	{
		//Settings  for balancing the game
		private const float ResourceTradeExponent = 1f;

		/// <summary>
		/// Workers available before the WorkerForce attribute is added in MaxHarvestableItems.
		/// </summary>
		public int BaseWorker = 2;	

		//EndSettings

		public static float ResourceDampingFactor = 0.5f;
		public static float HarvestingTimeFactor = 18f;

		public static float AmountLifepointFactor = 1f;

		public bool DEBUGMODE = false;

		public bool LogDebug = true;

		/// <summary>
		/// Static, so the single in-flight collect lock is shared by every instance and outlives
		/// Clear.
		/// </summary>
		public static bool isCollecting = false;

		/// <summary>
		/// Corpses waiting to be spawned, grouped by level through the Add and Remove extensions.
		/// </summary>
		public Dictionary<LevelID, List<HarvestableInfo>> AnimalsToSpawn;
		public Dictionary<LevelID, LevelCapacity> Capacities;
		public List<HarvestableInfo> HarvestingItems;
		public Dictionary<ResourceType, int> Resources;

		public static ResourceManager Instance { get; private set; }
		
		public int UsedWorker
		{
			// Harvests and crafting draw on one worker pool, so a crafting item occupies a worker
			// just as a harvest does.
			get { return CurrentlyHarvstingItem + CraftingManager.Instance.CurrentCraftingItemCount; }
		}

		public int CurrentlyHarvstingItem
		{
			get { return HarvestingItems.Count(x => x.IsHarvesting);}
		}

		public int MaxHarvestableItems
		{
			// The attribute is rounded before being added, e.g. BaseWorker 2 and WorkerForce 1.6
			// give 2 + 2 = 4 workers.
			get { return BaseWorker + Mathf.RoundToInt((float)AttributeManager.Instance.GetCachedAttributeValue(ItemAttributeType.WorkerForce)); }
		}

		public bool HasFreeWorker
		{
			// Reading this property has a side effect: the first time no worker is free, it sends
			// the workers tutorial action and sets the preference key so the info box is shown
			// only once.
			get
			{
				var hasFreeWorker = UsedWorker < MaxHarvestableItems;
				if (!hasFreeWorker && PlayerPrefs.GetInt("IH_TUTORIALS_HAS_SEEN_WORKERS_INFO", 0) == 0)
				{
					var action = new ActionData(this, "DISPLAY_WORKERS_INFOBOX");
					action.Send("TUTORIAL");
					PlayerPrefKey.SetKey("IH_TUTORIALS_HAS_SEEN_WORKERS_INFO", "1");
				}
				return hasFreeWorker;
			}
		}

		private int _beaverSkins;
		private bool _isAlreadyTryingToHarvest;

		/// <summary>
		/// Public slot for an info chosen elsewhere; this class only resets it to null in Clear.
		/// </summary>
		public HarvestableInfo actualInfo = null;


		/// <summary>
		/// Public events wrap private delegates so outside code can only subscribe or unsubscribe,
		/// while this class invokes them after null checks.
		/// </summary>
		public event Action<HarvestableInfo> Collected{add{_Collected+=value;}remove{_Collected-=value;}}
		public event Action<HarvestableInfo> HarvestStarted{add{_HarvestStarted+=value;}remove{_HarvestStarted-=value;}}
		public event Action<HarvestableInfo> ReadyToCollect{add{_ReadyToCollect+=value;}remove{_ReadyToCollect-=value;}}
		public event Action BeaverSkinUsed { add { _BeaverSkinUsed += value; } remove { _BeaverSkinUsed -= value; } }
		public event Action<ResourceType, int, int> ResourceCountChanged { add { _ResourceCountChanged+=value; } remove { _ResourceCountChanged-=value; } }
		public event Action ResourcesLoaded { add { _ResourcesLoaded += value; } remove { _ResourcesLoaded -= value; } }
		
		private Action<HarvestableInfo> _Collected;
		private Action<HarvestableInfo> _HarvestStarted;
		private Action<HarvestableInfo> _ReadyToCollect;
		private Action _BeaverSkinUsed;
		private Action<ResourceType, int, int> _ResourceCountChanged;
		private Action _ResourcesLoaded;

		public bool AreResourcesLoaded { get; private set; }
		

		private void Awake()
		{
			// A second instance throws instead of replacing the first; the surviving one is kept
			// across scene loads.
			if (Instance != null)
				throw new InvalidOperationException("ResourceManager is a singletone-class");
			Init();
			DontDestroyOnLoad(gameObject);
		}

		private void Init()
		{
			// Init also runs from Clear, so it re-registers Instance and builds fresh collections;
			// Skin starts at 25 and Time at 1 until the server's counts arrive.
			Instance = this;
			HarvestingItems = new List<HarvestableInfo>();

			Resources = new Dictionary<ResourceType, int>
			{
				{ResourceType.Food, 0},
				{ResourceType.Iron, 0},
				{ResourceType.Stone, 0},
				{ResourceType.Wood, 0},
				{ResourceType.Skin, 25},
				{ResourceType.Time, 1},
			};

			// Region_01 gets a default capacity of 100 each until CapacitiesLoadedHandle
			// overwrites it.
			Capacities = new Dictionary<LevelID, LevelCapacity> { { (LevelID)Level.Region_01, new LevelCapacity { Fauna=100, Flora=100, Wood=100} } };

			AnimalsToSpawn = new Dictionary<LevelID, List<HarvestableInfo>>();
		}

		public void Clear()
		{
			Debug.Log("Clearing ResourceManager");
			
			actualInfo = null;

			Resources.Clear();
			Capacities.Clear();
			AnimalsToSpawn.Clear();
			HarvestingItems.Clear();

			// Collections are emptied and then replaced by new ones, so anyone holding the old
			// references keeps the empty copies.
			Init();
		}

		public void Invalidate()
		{
			// Until ResourcesLoadedHandle replaces the dictionary, every GetResourceCount call
			// returns 0.
			Resources.Clear();
			IHWebserviceManager.Instance.LoadResources();
		}

		private void Start()
		{
			// The web service singleton must exist by Start; each server reply reaches this class
			// only through these handlers.
			IHWebserviceManager.Instance.HarvestFailed += HarvestFailedHandle;
			IHWebserviceManager.Instance.StartedHarvesting += HarvestStartedHandle;
			IHWebserviceManager.Instance.Collected += CollectedHandle;
			IHWebserviceManager.Instance.HarvestableDataLoaded += HarvestableDataLoadedHandle;
			IHWebserviceManager.Instance.CapacitiesLoaded += CapacitiesLoadedHandle;
			IHWebserviceManager.Instance.ResourcesLoaded += ResourcesLoadedHandle;
			IHWebserviceManager.Instance.AnimalCorpsesLoaded += AnimalCorpsesLoadedHandle;
			IHWebserviceManager.Instance.AnimalCorpseAdded += AnimalCorpseAddedHandle;
			IHWebserviceManager.Instance.AnimalCorpseRemoved += AnimalCorpseRemovedHandle;

		}

		private void OnDispose()
		{
			IHWebserviceManager.Instance.StartedHarvesting -= HarvestStartedHandle;
			IHWebserviceManager.Instance.Collected -= CollectedHandle;
			IHWebserviceManager.Instance.HarvestableDataLoaded -= HarvestableDataLoadedHandle;
			IHWebserviceManager.Instance.CapacitiesLoaded -= CapacitiesLoadedHandle;
			IHWebserviceManager.Instance.ResourcesLoaded -= ResourcesLoadedHandle;
			IHWebserviceManager.Instance.AnimalCorpsesLoaded -= AnimalCorpsesLoadedHandle;
			IHWebserviceManager.Instance.AnimalCorpseAdded -= AnimalCorpseAddedHandle;
			IHWebserviceManager.Instance.AnimalCorpseRemoved -= AnimalCorpseRemovedHandle;
		}

		private void Update()
		{

			// ReadyToCollect is recomputed each frame, and the event fires only on the
			// false-to-true transition, so listeners hear about each finished harvest once.
			foreach (var info in HarvestingItems)
			{
				bool previousState = info.ReadyToCollect;
				info.ReadyToCollect = GetRemainingTime(info) < 0;
				info.IsHarvesting = !info.ReadyToCollect;

				if (info.ReadyToCollect && !previousState && _ReadyToCollect != null)
					_ReadyToCollect(info);
			}
		}

		public int GetUnixTime()
		{
			// Seconds since the Unix epoch, truncated to int.
			return (int)(DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1))).TotalSeconds;
		}

		public bool CanHarvest()
		{
			return HasFreeWorker;
		}

		public bool StartHarvest(HarvestableInfo itemToHarvest)
		{
			// The flag blocks a second start request until HarvestStartedHandle or
			// HarvestFailedHandle answers; true means only that the request was sent.
			if (CanHarvest() && !_isAlreadyTryingToHarvest)
			{
				_isAlreadyTryingToHarvest = true;
				IHWebserviceManager.Instance.StartHarvesting(itemToHarvest);
				return true;
			}
			return false;
		}

		internal void HarvestStartedHandle(HarvestableInfo info)
		{
			// A null reply still clears the pending flag below so harvesting can be retried.
			if (info != null)
			{
				if (LogDebug) Debug.Log("HarvestingStartedHandle");

				HarvestingItems.Add(info);

				info.IsHarvesting = true;
				if (_HarvestStarted != null) _HarvestStarted(info);
			}
			_isAlreadyTryingToHarvest = false;
		}

		internal void HarvestFailedHandle(HarvestableInfo info)
		{
			if (LogDebug) Debug.Log("ResourceManager : HarvestFailedHandle - Failed to start harvesting ");
			_isAlreadyTryingToHarvest = false;

		}

		/// <summary>
		/// Only one collect request may be in flight; isCollecting is static and is reset in
		/// CollectedHandle, whatever the reply.
		/// </summary>
		public void TryCollect(HarvestableInfo info)
		{
			if (!isCollecting)
			{
				IHWebserviceManager.Instance.CollectHarvestable(info);
				isCollecting = true;
			}
			else if (LogDebug) Debug.Log("ResourceManager : TryCollect : \"Cant Collect because im already trying :P\"");
		}

		public void CollectedHandle(HarvestableInfo info)
		{
			if (info != null)
			{
				if (LogDebug) Debug.Log("CollectedHandle: " + info);

				// The collected amount is added through SetResourceCount, so ResourceCountChanged
				// listeners see it before the server update.
				var resCount = GetResourceCount(info.Resource);
				SetResourceCount(info.Resource, resCount + info.Amount);

				IHWebserviceManager.Instance.SetRessource(info.Resource, Resources[info.Resource]);

				if (LogDebug) Debug.Log(HarvestingItems.Count);
				HarvestingItems.Remove(info);
				if (LogDebug) Debug.Log(HarvestingItems.Count);
				isCollecting = false;
				// The corpse removal is requested for every collected info, not only animals.
				Instance.RemoveAnimalCorpse(info);
				if (_Collected != null) _Collected(info);
				if (info.HType == HarvestableType.Animal)
				{
					// The server returns the incremented counter; crossing 10, 100 and 1000 animal
					// harvests unlocks an avatar item each, and int.Parse throws if the returned
					// value is not a number.
					IHWebserviceManager.Instance.AddValue("ANIMAL_HARVESTED", "1", "USERDATA", pair =>
					{
						int nVal = 0;
						if ((nVal = int.Parse(pair.Value)) > 0)
						{
							if (nVal > 10 && info.HType == HarvestableType.Animal)
								IHWebserviceManager.Instance.Inventory.AddUnlockedItem("avatar_a_chestprotect_all_06_01");
							if (nVal > 100 && info.HType == HarvestableType.Animal)
								IHWebserviceManager.Instance.Inventory.AddUnlockedItem("avatar_a_warshirt_all_02_01");
							if (nVal > 1000 && info.HType == HarvestableType.Animal)
								IHWebserviceManager.Instance.Inventory.AddUnlockedItem("avatar_a_pants_all_09_01");
						}
					});
				}
				// Per-resource counter keyed by the enum name; only Wood above 1000 harvests
				// unlocks an item.
				IHWebserviceManager.Instance.AddValue(info.Resource + "_HARVESTED", "1", "USERDATA", pair =>
				{
					int nVal = 0;
					var currentVal = int.Parse(pair.Value);
					nVal = currentVal;
					if (currentVal > 0 && nVal > 1000 && info.Resource == ResourceType.Wood)
						IHWebserviceManager.Instance.Inventory.AddUnlockedItem("avatar_a_pants_all_06_01");
				});
				// Adds the gathered amount rather than 1, so Wood unlocks its item once more than
				// 100 units have been gathered in total.
				IHWebserviceManager.Instance.AddValue(info.Resource + "_AMOUNT_GATHERED", info.Amount.ToString(), "USERDATA", pair =>
				{
					int nVal = 0;
					var currentVal = int.Parse(pair.Value);
					nVal = currentVal;
					if (currentVal > 0 && nVal > 100 && info.Resource == ResourceType.Wood)
						IHWebserviceManager.Instance.Inventory.AddUnlockedItem("avatar_a_pinny_all_05_01");
				});
			}
			else
			{
				// A null reply (a refused collect) unlocks collecting as well.
				isCollecting = false;
			}

		}

		public void HarvestableDataLoadedHandle(List<HarvestableInfo> infos)
		{
			if (infos != null)
			{
				// The server list replaces local harvest state wholesale; a null list leaves the
				// current items untouched.
				HarvestingItems.Clear();
				HarvestingItems.AddRange(infos);
			}
			else Debug.LogWarning("ResourceManager : HarvestableDataLoadedHandle : Trying to Load empty Data ");
		}

		public void AnimalCorpsesLoadedHandle(List<HarvestableInfo> infos)
		{
			if (infos != null)
			{
				// Infos are regrouped by their Level through the Add extension, creating a list
				// per level as needed.
				AnimalsToSpawn.Clear();
				foreach (HarvestableInfo info in infos)
				{
					AnimalsToSpawn.Add(info);
				}
			}
			else Debug.LogWarning("ResourceManager : AnimalCorpsesLoadedHandle : Trying to Load empty Data ");
		}
		public void AnimalCorpseAddedHandle(HarvestableInfo info)
		{
			if (info != null)
			{
				AnimalsToSpawn.Add(info);
			}
			else Debug.LogWarning("ResourceManager : AnimalCorpseRemovedHandle : Trying to Load empty Data ");
		}

		public void AnimalCorpseRemovedHandle(HarvestableInfo info)
		{
			if (info != null)
			{
				AnimalsToSpawn.Remove(info);
			}
			else Debug.LogWarning("ResourceManager : AnimalCorpseRemovedHandle : Trying to Load empty Data ");
		}

		public void ResourcesLoadedHandle(Dictionary<ResourceType, int> resources)
		{
			// The server's dictionary becomes the live store, and only keys it lacks are filled
			// with defaults; Time is not among them, so it stays absent if the server omits it.
			Resources = resources;
			if (!Resources.ContainsKey(ResourceType.Food))
				Resources.Add(ResourceType.Food, 0);
			if (!Resources.ContainsKey(ResourceType.Flora))
				Resources.Add(ResourceType.Flora, 0);
			if (!Resources.ContainsKey(ResourceType.Iron))
				Resources.Add(ResourceType.Iron, 0);
			if (!Resources.ContainsKey(ResourceType.Stone))
				Resources.Add(ResourceType.Stone, 0);
			if (!Resources.ContainsKey(ResourceType.Wood))
				Resources.Add(ResourceType.Wood, 0);
			if (!Resources.ContainsKey(ResourceType.Skin))
				Resources.Add(ResourceType.Skin, 0);
			if (!Resources.ContainsKey(ResourceType.BeaverSkin))
				Resources.Add(ResourceType.BeaverSkin, 0);
			if (!Resources.ContainsKey(ResourceType.Silex))
				Resources.Add(ResourceType.Silex, 999);
			if (!Resources.ContainsKey(ResourceType.Obsidian))
				Resources.Add(ResourceType.Obsidian, 999);
			if (!Resources.ContainsKey(ResourceType.Copper))
				Resources.Add(ResourceType.Copper, 999);
			if (!Resources.ContainsKey(ResourceType.Beads))
				Resources.Add(ResourceType.Beads, 99999);

			AreResourcesLoaded = true;

			if (_ResourcesLoaded != null)
				_ResourcesLoaded();
		}

		/// <summary>
		/// Replaces an entry the level already has, e.g. Region_01 from Init.
		/// </summary>
		public void CapacitiesLoadedHandle(LevelID level, LevelCapacity capacity)
		{
			Capacities[level] = capacity;
		}

		public ResourceType GetResourceType(HarvestableType harvestableType, HarvestStage harvestStage)
		{
			// Only the stage decides the result here; the harvestable type is not consulted and
			// any other stage gives Flora.
			switch (harvestStage)
			{
				case HarvestStage.Liana:
					return ResourceType.Food;
				case HarvestStage.Axe:
					return ResourceType.Iron;
				case HarvestStage.Knife:
					return ResourceType.Stone;
			}
			return ResourceType.Flora;
		}

		/// <summary>
		/// Non-fauna always gives Flora, whatever the stage. A corpse gives skin, then meat (Food),
		/// then bones.
		/// </summary>
		public ResourceType GetResourceType(HarvestableType harvestableType, AnimalType animalType, HarvestStage harvestStage)
		{
			if (harvestableType == HarvestableType.Animal)
			{
				switch (harvestStage)
				{
					case HarvestStage.Skin:
						return ResourceType.Skin;
					case HarvestStage.Meat:
						return ResourceType.Food;
					case HarvestStage.Bone:
						return ResourceType.Bone;
					case HarvestStage.Liana:
						return ResourceType.Food;
					case HarvestStage.Axe:
						return ResourceType.Iron;
					case HarvestStage.Knife:
						return ResourceType.Stone;
				}
			}
			return ResourceType.Flora;
		}


		public int GetRemainingTime(HarvestableInfo info)
		{
			// Seconds left: e.g. StartTime 1000, HarvestingTime 60 and NormalizedTime 1030 give
			// 30; the harvest counts as ready once this drops below 0, i.e. after 1060.
			return info.StartTime - IHWebserviceManager.Instance.NormalizedTime + info.HarvestingTime;
		}

		public void AddAnimalCorpse(HarvestableInfo info)
		{
			IHWebserviceManager.Instance.AddAnimalCorpse(info);
		}

		public void RemoveAnimalCorpse(HarvestableInfo info)
		{
			IHWebserviceManager.Instance.RemoveAnimalCorpse(info);
		}

		public int GetResourceCount(ResourceType type)
		{
			int count;
			// Unknown types read as 0 rather than throwing.
			if (!Resources.TryGetValue(type, out count))
				return 0;
			return count;
		}


		/// <summary>
		/// Negative counts clamp to 0. Listeners get the old and the new value before the store,
		/// and the key must already exist or the indexer throws. Beaver skins spent raise
		/// BeaverSkinUsed.
		/// </summary>
		public void SetResourceCount(ResourceType type, int count)
		{
			if (count < 0) count = 0;
			int old = GetResourceCount(type);
			if (_ResourceCountChanged != null) _ResourceCountChanged(type, old, count);
			Resources[type] = count;
			IHWebserviceManager.Instance.SetRessource(type, count);
			if (type == ResourceType.BeaverSkin && count < old)
				if (_BeaverSkinUsed != null) _BeaverSkinUsed();
		}

		/// <summary>
		/// Converts between resources by unit value, e.g. 100 Wood (value 1) to Stone (value 10)
		/// gives 100 * 1 / 10 = 10; the exponent of 1 leaves the product unchanged.
		/// </summary>
		public static double GetAmountTo(float AmountFrom, float FromValue, float ToValue)
		{
			Console.WriteLine(AmountFrom + " " + FromValue + " " + ToValue);
			return Math.Pow(AmountFrom * FromValue / ToValue, 1);
		}

		public static double GetAmountInverse(float AmountTo, float ToValue, float FromValue)
		{
			// Reverse conversion: AmountTo * ToValue / FromValue, e.g. 30 Stone priced in Skin
			// gives 30 * 10 / 100 = 3.
			return Math.Pow(AmountTo, 1) * ToValue / FromValue;
		}



		/// <summary>
		/// An empty requirement returns true, and a type the player has never held counts as 0.
		/// </summary>
		public bool HasResources(Dictionary<ResourceType, int> resources)
		{
			foreach (var pair in resources)
			{
				var key = pair.Key;
				var value = pair.Value;
				int count = GetResourceCount(key);
				Debug.Log(String.Format("Checkign Resource Count: {0} ? {1}", count, value));
				if (count < value)
					return false;
			}
			return true;
		}

		public int GetMissingBeaverskinsForTime(int seconds)
		{
			int value = 10;
			float exponent = 1.2f;
			int divider = 10;

			// seconds / 60 is integer division, so 600 s gives 10 minutes, 10 * 10 = 100,
			// 100^(1/1.2) ≈ 46.4, / 10 ≈ 4.64, rounded to 5; anything under 60 s gives 0 and is
			// raised to the minimum of 1.
			float result = Mathf.Pow((seconds / 60) * value, 1 / exponent) / divider;

			if (result < 1.0f)
				result = 1.0f;

			return Mathf.RoundToInt(result);
		}

		/// <summary>
		/// Static form of GetMissingBeaverskinsForTime with the same formula, for callers without
		/// an instance.
		/// </summary>
		public static int SGetMissingBeaverskinsForTime(int seconds)
		{
			int value = 10;
			float exponent = 1.2f;
			int divider = 10;

			float result = Mathf.Pow((seconds / 60) * value, 1 / exponent) / divider;

			if (result < 1.0f)
				result = 1.0f;

			return Mathf.RoundToInt(result);
		}

		public double GetMissingBeaverSkins(Dictionary<ResourceType, int> resourceCost)
		{
			double result = 0;
			foreach (var pair in resourceCost)
			{
				// Skin entries are added at face value; every other entry is priced by its missing
				// amount only, so resources already in stock cost nothing.
				if (pair.Key == ResourceType.Skin)
				{
					result += pair.Value;
				}
				else
				{
					result += GetMissingBeaverSkins(pair);
				}
			}
			// The price never falls below one beaver skin, even when nothing is missing.
			if (result < 1) return 1;
			return result;
		}

		public double GetMissingBeaverSkins(KeyValuePair<ResourceType, int> keyValuePair)
		{
			// Missing amount times the type's unit value, divided by Skin's value of 100; types
			// with value 0 add nothing.
			return GetAmountInverse(GetMissingResource(keyValuePair.Key, keyValuePair.Value), keyValuePair.Key.GetValue(), ResourceType.Skin.GetValue());
		}

		public int GetMissingResource(ResourceType key, int value)
		{
			int currentValue = 0;
			Resources.TryGetValue(key, out currentValue);
			// Shortfall clamped at 0, e.g. need 30 with 10 in stock gives 20, with 40 in stock
			// gives 0.
			if (value - currentValue >= 0) return value - currentValue;
			return 0;
		}

		public Dictionary<ResourceType, int> GetMissingResources(Dictionary<ResourceType, int> neededResources)
		{
			Dictionary<ResourceType, int> missingRes = new Dictionary<ResourceType, int>();
			foreach (KeyValuePair<ResourceType, int> resourcePair in neededResources)
			{
				int missingAmount = GetMissingResource(resourcePair.Key, resourcePair.Value);
				// Fully covered types are left out, so an empty result means nothing is missing.
				if (missingAmount > 0) missingRes.Add(resourcePair.Key, missingAmount);
			}
			return missingRes;
		}

		/// <summary>
		/// Same clamped shortfall as GetMissingResource, taking both counts from the caller.
		/// </summary>
		public static int GetDifference(int needed, int stored)
		{
			if (needed - stored >= 0) return needed - stored;
			return 0;
		}

		/// <summary>
		/// With compensation there is no stock check: the Skin cost (counted in full in the price)
		/// is replaced by the rounded price in beaver skins, the currency the missing-resources
		/// popup checks, and the other costs are still subtracted and clamp at 0. The caller's
		/// dictionary (often an item's catalogue cost) is left as it was.
		/// </summary>
		public bool RemoveResources(Dictionary<ResourceType, int> resources, bool useBeaverSkinToCompensate = false)
		{
			if (!useBeaverSkinToCompensate)
			{
				if (LogDebug) Debug.Log("RemoveResource: starting");
				if (!HasResources(resources))
					return false;
			}
			else
			{
				// Example: cost Stone 30 and Skin 2 with no stone gives 3 + 2 = 5 beaver skins,
				// then Stone is reduced towards 0 and BeaverSkin by 5.
				var beaverSkins = (int)Math.Round(GetMissingBeaverSkins(resources), MidpointRounding.AwayFromZero);

				resources = new Dictionary<ResourceType, int>(resources);
				resources.Remove(ResourceType.Skin);
				resources[ResourceType.BeaverSkin] = beaverSkins;
			}

			if (LogDebug) Debug.Log("RemoveResource: resource available removing them");
			foreach (var pair in resources)
			{
				var key = pair.Key;
				var value = pair.Value;
				int count = GetResourceCount(key);
				// Each subtraction goes through SetResourceCount, so negative results clamp to 0
				// and each type is pushed to the server separately.
				SetResourceCount(key, count - value);
			}
			return true;
		}

		public HarvestableInfo GetStandardWoodInfo()
		{
			// Builds a one-unit Wood info for the current level; it is not added to
			// HarvestingItems or sent anywhere here.
			HarvestableInfo newWood = new HarvestableInfo
			{
				Amount = 1,
				HType = HarvestableType.Wood,
				Level = StateManager.LevelStates.Level.LevelID,
				Resource = ResourceType.Wood,
				Stage = HarvestStage.Knife
			};

			return newWood;
		}

		/// <summary>
		/// A negative amount subtracts, clamped at 0 by SetResourceCount.
		/// </summary>
		public void AddResource(ResourceType type, int amount)
		{
			var count = GetResourceCount(type);
			SetResourceCount(type, count + amount);
		}
	}
}
