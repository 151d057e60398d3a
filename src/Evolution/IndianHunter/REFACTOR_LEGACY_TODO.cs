/*
 * Holds static game state and helpers shared across the game: combat and walk mode flags with
 * change events, shoot-trail, mount and throw-distance notifications, upgrade checks, purchase
 * handling, weapon stats and level-type tests. The mode setters and the Raise/Set methods invoke
 * private delegates. Outside code subscribes to these through the public events, and every
 * invocation is guarded against there being no subscribers. Weapon stats come either from cached
 * attribute values plus the current crafted item level, or from a Weapon node in the config
 * resource; the config values are also written to PlayerPrefs. The level 2 bison wound state is
 * stored in PlayerPrefs, with each Vector3 saved as one float key per component.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using System.Xml;
using Evolution.Components.Character;
using Evolution.IndianHunter.Character.Player;
using Evolution.IndianHunter.GUI.Controls;
using Evolution.IndianHunter.Quests;
using Evolution.IndianHunter.Types;
using Evolution.IndianHunter.World;
using Evolution.IndianHunter.World.Items;
using Lanvovio.Mobile.UI;
using Evolution.IndianHunter;

namespace Evolution.IndianHunter {
	public class REFACTOR_LEGACY_TODO
	{
		/// <summary>
		/// These are the keys of the level 2 wound state. The two vector keys are prefixes: the
		/// save and load helpers append X, Y and Z to them, for example
		/// "IH_LEVEL2_LocalSpearPositionX".
		/// </summary>
		private const string IH_LEVEL2_LOCAL_SPEAR_POSITION_KEY = "IH_LEVEL2_LocalSpearPosition";
		private const string IH_LEVEL2_LOCAL_SPEAR_DIRECTION_KEY = "IH_LEVEL2_LocalSpearDirection";
		private const string IH_LEVEL2_HIT_BODY_PART_KEY = "IH_LEVEL2_HitBodyPart";
		/// <summary>
		/// Starts false, so RaiseShootTrail and Shoot do nothing until CombatMode is switched on
		/// while a player character exists.
		/// </summary>
		private static bool _CombatMode = false;
		
		/// <summary>
		/// Holds the last stats loaded from the config by SetWeaponStats, one field per weapon.
		/// Arrows and any other item type share ArrowStats.
		/// </summary>
		private static WeaponStats BowStats;
		private static WeaponStats ArrowStats;
		private static WeaponStats TomahawkStats;
		private static WeaponStats SpearStats;

		/// <summary>
		/// Walk mode starts on and combat mode starts off. Each can change only through its setter,
		/// and only once a player character exists.
		/// </summary>
		private static bool _WalkMode = true;
		
		/// <summary>
		/// This is one instance created at startup, and the getter returns this same object.
		/// Changing its fields directly writes nothing to PlayerPrefs; only assigning a new value
		/// through the setter does.
		/// </summary>
		private static Level2BisonWoundState _Level2BisonWoundState = new Level2BisonWoundState();
		
		public static Level2BisonWoundState Level2BisonWoundState
		{
			get { return _Level2BisonWoundState; }
			set
			{
				_Level2BisonWoundState = value;
				// Saving the three keys and then calling PlayerPrefs.Save writes them to disk at
				// once instead of leaving them until the application quits.
				SaveLevel2WoundState();
				PlayerPrefs.Save();
			}
		}
		
		private static void LoadLevel2WoundState()
		{
			// Missing keys read back as 0 and an empty string. So with nothing saved, the spear
			// position and direction are both Vector3.zero and the body part is empty.
			_Level2BisonWoundState.SpearLocalPosition = LoadVector3FromPlayerPrefs(IH_LEVEL2_LOCAL_SPEAR_POSITION_KEY);
			_Level2BisonWoundState.SpearLocalDirection = LoadVector3FromPlayerPrefs(IH_LEVEL2_LOCAL_SPEAR_DIRECTION_KEY);
			_Level2BisonWoundState.HitBodyPart = PlayerPrefs.GetString(IH_LEVEL2_HIT_BODY_PART_KEY);
		}

		private static void SaveLevel2WoundState()
		{
			SaveVector3ToPlayerPrefs(IH_LEVEL2_LOCAL_SPEAR_POSITION_KEY, _Level2BisonWoundState.SpearLocalPosition);
			SaveVector3ToPlayerPrefs(IH_LEVEL2_LOCAL_SPEAR_DIRECTION_KEY, _Level2BisonWoundState.SpearLocalDirection);
			PlayerPrefs.SetString(IH_LEVEL2_HIT_BODY_PART_KEY, _Level2BisonWoundState.HitBodyPart);
		}
		
		/// <summary>
		/// LevelButtonCreated fills this list and FreeAllLevels reads it. readonly keeps the list
		/// instance fixed while its contents change.
		/// </summary>
		public static readonly List<LevelButton> _LevelButtons = new List<LevelButton>();
		public static List<WeaponShopButton> _SpearButtons = new List<WeaponShopButton>();
		public static List<WeaponShopButton> _TomahawkButtons = new List<WeaponShopButton>();
		public static List<WeaponShopButton> _BowButtons = new List<WeaponShopButton>();
		public static List<WeaponShopButton> _ArrowButtons = new List<WeaponShopButton>();
		
		public static bool IsLightVersion = false;
		public static bool IsDemoVersion = false;
		private static bool SheatAllUpgradesAvailable = false;

		public static bool WalkInCombatMode = true;
		
		// Fires if a new shoot trail should be drawn
		private static Action _ShootTrail;

		/// <summary>
		/// Subscribers attach through add/remove accessors that wrap the private delegate, so only
		/// this class can invoke it, which RaiseShootTrail does.
		/// </summary>
		public static event Action ShootTrail {
			add { _ShootTrail += value; }
			remove { _ShootTrail -= value; }
		}

		// Fires when Mounting is available or not
		private static Action<bool> _HorseMountAvailable;

		public static event Action<bool> MountAvailable {
			add { _HorseMountAvailable += value; }
			remove { _HorseMountAvailable -= value; }
		}

		// Fires if the Spear or Tomahawk distance changes
		private static Action<int> _ThrowDistance;

		public static event Action<int> ThrowDistance {
			add { _ThrowDistance += value; }
			remove { _ThrowDistance -= value; }
		}
		
		//Call when a shoot is available
		public static void RaiseShootTrail() {
			// Nothing happens outside combat mode or when there is no subscriber. When both
			// conditions hold, the feedback sound is requested before the subscribers run.
			if (_CombatMode) {
				if (_ShootTrail != null) {
					PlayFeedbackSound(FeedbackSound.ItemPickedUp);
					_ShootTrail();
				}
			}
		}

		public static void PlayFeedbackSound(FeedbackSound itemPickedUp) {
			//do nothing yet
		}

		//Call when you want the pc to shoot
		public static void Shoot() {
			if (_CombatMode)
			{
				// Only the legacy player character type has the ShootButtonPressed flag. For any
				// other character a warning is logged and no shot is requested.
				if (StateManager.CurrentPlayerCharacter is PlayerCharacter_LEGACY) {
					((PlayerCharacter_LEGACY)StateManager.CurrentPlayerCharacter).ShootButtonPressed = true;
				}
				else
				{
					Debug.LogWarning("trying to shoot legacy");
				}
			}
		}
		
		private static Action _ShopItemPurchased;

		public static event Action ShopItemPurchased
		{
			add { _ShopItemPurchased += value; }
			remove { _ShopItemPurchased -= value; }
		}

		public static bool WalkMode {
			get {
				return _WalkMode;
			}
			set {
				// Assignments are ignored while no player character exists or when the value is
				// unchanged. WalkModeChanged therefore fires only on a real change: setting true
				// twice raises it at most once.
				if (StateManager.CurrentPlayerCharacter != null && _WalkMode != value) {
					_WalkMode = value;
					if (_WalkModeChanged != null) {
						_WalkModeChanged(value);
					}
				}
			}
		}

		public static bool CombatMode {
			get {
				return _CombatMode;
			}
			set {
				// Uses the same guard as WalkMode, so CombatModeChanged fires only when the value
				// actually flips while a player character exists.
				if (StateManager.CurrentPlayerCharacter != null && _CombatMode != value) {
					_CombatMode = value;
					if (_CombatModeChanged != null) {
						_CombatModeChanged(value);
					}
				}
			}
		}
		
		private static Action<bool> _WalkModeChanged;

		public static event Action<bool> WalkModeChanged {
			add { _WalkModeChanged += value; }
			remove { _WalkModeChanged -= value; }
		}		
		
		private static Action<bool> _CombatModeChanged;

		public static event Action<bool>  CombatModeChanged {
			add { _CombatModeChanged += value; }
			remove { _CombatModeChanged -= value; }
		}

		public static bool IsUpgradeAvailable(UpgradeIdentifier idToCheck) {
			// The debug switch unlocks every upgrade. Otherwise an upgrade counts as available
			// when its "IH_PFI_DONE_<number>" count in PlayerPrefs is above zero, the key a paid
			// product of the same number is registered under.
			bool available = SheatAllUpgradesAvailable ? SheatAllUpgradesAvailable : false;
			int upgradeFreeCount = PlayerPrefs.GetInt("IH_PFI_DONE_" + (int)idToCheck, 0);
			if (upgradeFreeCount > 0) {
				available = true;
			}

			return available;
		}
		
		public static bool IsInfiniteAmmunitionUpgradeAvailableForWeapon(ItemInfo itemInfo)
		{
			return false;
		}
		
		public static void HandleIAPManagerInstanceProductSuccessfullyPurchased(IAPIdentifier productIdentifier, int quantity)
		{
			// Purchases with the Unspecified identifier are dropped. Any other product is
			// registered with its quantity first, and only then are ShopItemPurchased subscribers
			// notified.
			if (productIdentifier != IAPIdentifier.Unspecified)
			{
				StateManager.RegisterPurchasedProduct(productIdentifier, quantity);
				
				if( _ShopItemPurchased != null )
					_ShopItemPurchased();
			}
		}

		public static int BuildingSpeedMultiplier
		{
			
			get {
				// The speed is 2 with the UpgradeItemConstructionSpeed upgrade and 1 without it.
				int buildSpeed = 1;
				
				if (IsUpgradeAvailable(UpgradeIdentifier.UpgradeItemConstructionSpeed)) {
					buildSpeed = 2;
				}
				return buildSpeed;
			}
		}
		
		/// <summary>
		/// Reads the three floats that SaveVector3ToPlayerPrefs writes under the key plus "X", "Y"
		/// and "Z". Absent keys give 0.
		/// </summary>
		private static Vector3 LoadVector3FromPlayerPrefs(string key)
		{
			var x = PlayerPrefs.GetFloat(key + "X");
			var y = PlayerPrefs.GetFloat(key + "Y");
			var z = PlayerPrefs.GetFloat(key + "Z");

			return new Vector3(x, y, z);
		}

		private static void SaveVector3ToPlayerPrefs(string key, Vector3 valueToSave)
		{
			PlayerPrefs.SetFloat(key + "X", valueToSave.x);
			PlayerPrefs.SetFloat(key + "Y", valueToSave.y);
			PlayerPrefs.SetFloat(key + "Z", valueToSave.z);
		}
		
		/// <summary>
		/// Uses the same scheme with a fourth "W" key. With nothing saved, all four components are
		/// 0, which gives the all-zero quaternion rather than identity.
		/// </summary>
		private static Quaternion LoadQuaternionFromPlayerPrefs(string key)
		{
			var x = PlayerPrefs.GetFloat(key + "X");
			var y = PlayerPrefs.GetFloat(key + "Y");
			var z = PlayerPrefs.GetFloat(key + "Z");
			var w = PlayerPrefs.GetFloat(key + "W");
			return new Quaternion(x, y, z, w);
		}

		private static void SaveQuaternionToPlayerPrefs(string key, Quaternion valueToSave)
		{
			PlayerPrefs.SetFloat(key + "X", valueToSave.x);
			PlayerPrefs.SetFloat(key + "Y", valueToSave.y);
			PlayerPrefs.SetFloat(key + "Z", valueToSave.z);
			PlayerPrefs.SetFloat(key + "W", valueToSave.w);
		}
		
		internal static GameObject GetActiveWeaponPrefab(IH_ItemType h_ItemType)
		{
			// The prefab path is built from the weapon's name. For example, a spear at crafted
			// level 2 is named "Spear2", so this loads "WeaponPrefabs/wpn_Spear2_prefab". A
			// missing resource, or one that is not a GameObject, yields null.
			return Resources.Load("WeaponPrefabs/wpn_" + GetWeaponStats(h_ItemType).name  + "_prefab") as GameObject;
		}

		/// <summary>
		/// These getters call GetWeaponStats on every call, so they reflect the current attribute
		/// values, not the fields filled by SetWeaponStats.
		/// </summary>
		internal static float GetActiveWeaponDmg(IH_ItemType h_ItemType)
		{
			return GetWeaponStats(h_ItemType).damage;
		}
		
		internal static float GetActiveWeaponWind(IH_ItemType h_ItemType)
		{
			return GetWeaponStats(h_ItemType).wind;
		}
		
		internal static float GetActiveWeaponDistance(IH_ItemType h_ItemType)
		{
			return GetWeaponStats(h_ItemType).distance;
		}

		internal static void SetWeaponStats(IH_ItemType? nullable, string WeaponIdentifier) {
			// Stats are read from the config first, then stored in the field chosen below and in
			// PlayerPrefs.
			WeaponStats ws = GetWeaponStatsFromXML(nullable, WeaponIdentifier);
			if (nullable == IH_ItemType.WEAPON_Spear_0)
					SpearStats = ws;
			else if (nullable == IH_ItemType.WEAPON_Tomahawk)
					TomahawkStats = ws;
			else if (nullable == IH_ItemType.WEAPON_Bow)
					BowStats = ws;
			else
					ArrowStats = ws;

			// Keys start with the item type's enum name, for example "WEAPON_Bow_DAMAGE"; a null
			// type adds nothing, giving "_DAMAGE". The name key stores the identifier that was
			// passed in, and the final Save flushes all four keys together.
			PlayerPrefs.SetFloat(nullable + "_DAMAGE", ws.damage);
			PlayerPrefs.SetFloat(nullable + "_WIND", ws.wind);
			PlayerPrefs.SetFloat(nullable + "_DISTANCE", ws.distance);
			PlayerPrefs.SetString(nullable + "_NAME", WeaponIdentifier);
			
			PlayerPrefs.Save();
		}
		public static WeaponStats GetWeaponStats(IH_ItemType? h_ItemType) {
			double damage = 0;
			double wind = 0;
			double distance = 0;
			string name = "";
			
			// Each case reads three cached attribute values for its weapon and builds the name
			// from the crafting item type plus its current crafted level. Values are held as
			// double and narrowed to float at the end.
			switch (h_ItemType) {
				case IH_ItemType.WEAPON_Spear_0:

					damage = AttributeManager.Instance.GetCachedAttributeValue(ItemAttributeType.SpearDamage);
					wind = AttributeManager.Instance.GetCachedAttributeValue(ItemAttributeType.SpearWindEffect);
					distance = AttributeManager.Instance.GetCachedAttributeValue(ItemAttributeType.SpearRange);
					name = CraftingItemType.Spear.ToString() + CraftingManager.Instance.GetCurrentItem(CraftingItemType.Spear).Level;
					break;
				case IH_ItemType.WEAPON_Tomahawk:

					damage += AttributeManager.Instance.GetCachedAttributeValue(ItemAttributeType.TomahawkDamage);
					wind += AttributeManager.Instance.GetCachedAttributeValue(ItemAttributeType.TomahawkWindEffect);
					distance = AttributeManager.Instance.GetCachedAttributeValue(ItemAttributeType.TomahawkRange);
					name = CraftingItemType.Tomahawk.ToString() + CraftingManager.Instance.GetCurrentItem(CraftingItemType.Tomahawk).Level;
					break;
				// Bow and arrow each give their own stats (ArrowWeapon, CharacterBase and the aim
				// preview add the two). The name always comes from the bow.
				case IH_ItemType.WEAPON_Bow:
					damage = AttributeManager.Instance.GetCachedAttributeValue(ItemAttributeType.BowDamage);
					wind = AttributeManager.Instance.GetCachedAttributeValue(ItemAttributeType.BowWindEffect);
					distance = AttributeManager.Instance.GetCachedAttributeValue(ItemAttributeType.BowRange);
					name = CraftingItemType.Bow.ToString() + CraftingManager.Instance.GetCurrentItem(CraftingItemType.Bow).Level;
					break;
				case IH_ItemType.WEAPON_Arrow:
					damage = AttributeManager.Instance.GetCachedAttributeValue(ItemAttributeType.ArrowDamage);
					wind = AttributeManager.Instance.GetCachedAttributeValue(ItemAttributeType.ArrowWindEffect);
					distance = AttributeManager.Instance.GetCachedAttributeValue(ItemAttributeType.ArrowRange);
					name = CraftingItemType.Bow.ToString() + CraftingManager.Instance.GetCurrentItem(CraftingItemType.Bow).Level;
					break;
					// Any other item type, including null, gets the tomahawk's values and name.
					default:
							damage = AttributeManager.Instance.GetCachedAttributeValue(ItemAttributeType.TomahawkDamage);
					wind = AttributeManager.Instance.GetCachedAttributeValue(ItemAttributeType.TomahawkWindEffect);
					distance = AttributeManager.Instance.GetCachedAttributeValue(ItemAttributeType.TomahawkRange);
					name = CraftingItemType.Tomahawk.ToString() + CraftingManager.Instance.GetCurrentItem(CraftingItemType.Tomahawk).Level;
						break;
				}
			WeaponStats ws = new WeaponStats {
							damage = (float)damage,
							wind = (float)wind,
							distance = (float)distance,
							name = name
					};
			return ws;
		}
		public static WeaponStats GetWeaponStatsFromXML(IH_ItemType? h_ItemType, string WeaponIdentifier)
		{
			WeaponStats ws = new WeaponStats();
			// The config resource is loaded and parsed again on every call. The resolver is
			// cleared so the parser resolves no external resources.
			TextAsset textAssetTemp = (TextAsset)Resources.Load("config", typeof(TextAsset));
			XmlDocument configXML = new XmlDocument();
			configXML.XmlResolver = null;
			configXML.LoadXml(StateManager.GetTextWithoutBOM(textAssetTemp));
			System.Xml.XPath.XPathNavigator nav = configXML.CreateNavigator();
			
			nav.MoveToRoot();
			
			// The identifier is placed between double quotes in the XPath expression, so it must
			// not itself contain one. The first Weapon element at any depth whose name attribute
			// matches is used.
			System.Xml.XPath.XPathNavigator xPathNode = nav.SelectSingleNode("//Weapon[@name = \"" + WeaponIdentifier + "\"]");
			if (xPathNode == null)
				Debug.Log( WeaponIdentifier + " Nicht in config.xml gefunden");
			
			// When no matching Weapon node exists, damage, wind and distance stay at their
			// defaults (0) and only the name is filled in. Parsing uses the invariant culture, so
			// decimals in the file use a point.
			if (xPathNode != null) {
				// If a matching node lacks one of the three attributes, GetAttribute returns an
				// empty string and double.Parse then throws a FormatException.
				ws.damage = (float)double.Parse(xPathNode.GetAttribute("damage", ""), System.Globalization.CultureInfo.InvariantCulture);
				ws.wind = (float)double.Parse(xPathNode.GetAttribute("wind", ""), System.Globalization.CultureInfo.InvariantCulture);
				ws.distance = (float)double.Parse(xPathNode.GetAttribute("distance", ""), System.Globalization.CultureInfo.InvariantCulture);
			}
			
			ws.name = WeaponIdentifier;
			return ws;
		}

		public static void ButtonClicked() {
			if (StateManager.CurrentPlayerCharacter != null) {
				PlayFeedbackSound(FeedbackSound.ButtonClicked);
			}
		}

		public static void PointsEarned(int points) {			
			if (StateManager.CurrentPlayerCharacter != null) {
				// Zero counts as an increase. With no player character, no sound is requested at
				// all.
				if (points >= 0) {
					PlayFeedbackSound(FeedbackSound.PointsIncrease);
				} else {
					PlayFeedbackSound(FeedbackSound.PointsDecrease);
				}
			}
		}

		public static void SetThrowDistance(int distance) {
			// The distance goes straight to subscribers; nothing is stored here, so late
			// subscribers miss earlier values.
			if (_ThrowDistance != null) {
				_ThrowDistance(distance);
			}
		}

		public static void SetMountAvailable(bool available) {
			if (_HorseMountAvailable != null) {
				_HorseMountAvailable(available);
			}
		}

		public static void LevelButtonCreated(LevelButton theButton) {
			// This gives us an updated list of level buttons even when StateManager.LoadData might not have been able to restore them
			if (theButton != null) {
				// Null buttons are skipped, but the same button added twice is stored twice.
				_LevelButtons.Add(theButton);
			}
		}

		public static void FreeAllLevels() {
			if (_LevelButtons != null) {
				foreach (LevelButton lb in _LevelButtons) {
					if (lb != null) {
						// Null entries are skipped, and every other listed button is enabled
						// whatever its previous state.
						lb.IsDisabled = false;
					}
				}
			}
		}
		
		public static bool IsRegion()
		{
			// Both null checks return false, so before any level is loaded none of the three
			// level-type tests holds. Otherwise the type is decided by the start of the level ID's
			// text, for example an ID whose text begins with Region counts as a region.
			if (StateManager.LevelStates == null) return false;
			if (StateManager.LevelStates.Level == null) return false;
			return StateManager.LevelStates.Level.LevelID.ToString().StartsWith("Region");

		}
		
		public static bool IsStoryLevel()
		{
			if (StateManager.LevelStates == null) return false;
			if (StateManager.LevelStates.Level == null) return false;
			return StateManager.LevelStates.Level.LevelID.ToString().StartsWith("Level");
		}

		public static bool IsChallengeLevel()
		{
			if (StateManager.LevelStates == null) return false;
			if (StateManager.LevelStates.Level == null) return false;
			return StateManager.LevelStates.Level.LevelID.ToString().StartsWith("Challenge");
		}

	}
}
