/*
 * Builds a fixed catalogue of item descriptions once, on the first use of the class, stores them
 * by IH_ItemType value, and also holds the starting item counts for each level. Lookups go three
 * ways: by enum value (a direct array index), by display name (a linear scan), and from an item
 * back to its enum value (a scan for the same entry). Prefabs and textures are loaded from Unity's
 * Resources folders using paths built from item or weapon names. Weapon stats build their prefab
 * name from the CraftingManager's current item level. All state is static and shared, and
 * GetLevelInventory returns the stored dictionaries themselves.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Evolution.Components.Character;
using Evolution.Components.Character.Items;
using Evolution.IndianHunter.World.Items;
using Evolution.IndianHunter.World;
using Evolution.IndianHunter.Types;

namespace Evolution.IndianHunter
{
    /// <summary>
    /// Every member is static, so all callers share one catalogue, one set of level inventories and
    /// one GlobalInventory.
    /// </summary>
    public class ItemLibrary
    {
        /// <summary>
        /// Slot i holds the item for the IH_ItemType whose integer value is i. Only the static
        /// constructor writes to it, and any slot it never assigns stays null.
        /// </summary>
        private static readonly ItemInfo[] AllItems; //id->item

        /// <summary>
        /// Resources.Load resolves the name relative to a Resources folder. The as-cast gives null
        /// both when nothing is found and when the asset found is not a Texture.
        /// </summary>
        public static Texture LoadTexture(string textureName)
        {
            return Resources.Load(textureName) as Texture;
        }

        /// <summary>
        /// Indexes the array directly by the enum's integer value, with no range check. A value
        /// outside 0..AllItems.Length-1 throws IndexOutOfRangeException, and an unassigned slot
        /// comes back as null.
        /// </summary>
        public static ItemInfo GetItem(IH_ItemType type)
        {
            return AllItems[(int)type];
        }

        /// <summary>
        /// Linear search by display name; the first match wins and null means nothing matched.
        /// Names are not guaranteed to be unique.
        /// </summary>
        public static ItemInfo GetItem(string name)
        {
            foreach (var info in AllItems)
            {
                // String == compares ordinally, so the match is case-sensitive and must be exact.
                if (info.Name == name)
                    return info;
            }

            return null;
        }

        /// <summary>
        /// Does the reverse of GetItem(IH_ItemType): it returns the array position of the first
        /// slot equal to info under ==, cast back to the enum, or null when no slot matches. The
        /// result is the array position, not the running number passed to the item's constructor;
        /// the two can differ because that number follows creation order.
        /// </summary>
        public static IH_ItemType? GetType(ItemInfo info)
        {
            for (var id = 0; id < AllItems.Length; ++id)
            {
                if (AllItems[id] == info) return (IH_ItemType)id;
            }
            return null;
        }

        /// <summary>
        /// The path is "Prefabs/" plus the display name, for example "Prefabs/IH_Tomahawk" for the
        /// tomahawk entry. It returns null when no GameObject sits at that path, and a null info
        /// throws before Resources.Load is reached.
        /// </summary>
        public static GameObject GetItemPrefab(ItemInfo info)
        {
            return Resources.Load("Prefabs/" + info.Name) as GameObject;
        }

        /// <summary>
        /// Goes through GetWeaponStats, so the path holds the crafting type and its current level.
        /// A spear at level 2 loads "WeaponPrefabs/wpn_Spear2_prefab". Each call also queries
        /// CraftingManager.Instance.
        /// </summary>
        public static GameObject GetActiveWeaponPrefab(IH_ItemType h_ItemType)
        {
            return Resources.Load("WeaponPrefabs/wpn_" + GetWeaponStats(h_ItemType).name + "_prefab") as GameObject;
        }

        /// <summary>
        /// Works for any argument: null and every type without a case of its own end up in the
        /// Tomahawk branch.
        /// </summary>
        public static WeaponStats GetWeaponStats(IH_ItemType? nullable)
        {
            CraftingItemType craftingItemType = CraftingItemType.Tomahawk;
            // Null is read as WEAPON_Tomahawk. Any type not listed below, the tomahawk included,
            // keeps the Tomahawk default set just above.
            switch (nullable ?? IH_ItemType.WEAPON_Tomahawk)
            {
                case IH_ItemType.WEAPON_Spear_0:
                    {
                        craftingItemType = CraftingItemType.Spear;
                        break;
                    }
                case IH_ItemType.WEAPON_Bow:
                    {
                        craftingItemType = CraftingItemType.Bow;
                        break;
                    }
                case IH_ItemType.WEAPON_Arrow:
                    {
                        craftingItemType = CraftingItemType.Arrow;
                        break;
                    }
                case IH_ItemType.WEAPON_Spear_1:
                    {
                        craftingItemType = CraftingItemType.Tomahawk;
                        break;
                    }
            }
            // Asks the CraftingManager singleton for the current crafted item of the chosen type.
            // Its Level is the only part of the result that changes from call to call.
            int level = CraftingManager.Instance.GetCurrentItem(craftingItemType).Level;
            // Damage, wind and distance are the same 15 for every weapon. The name joins the enum
            // member name and the level with no separator, so Bow at level 3 becomes "Bow3".
            WeaponStats item = new WeaponStats()
            {
                damage = 15.0f,
                wind = 15.0f,
                distance = 15.0f,
                name = craftingItemType.ToString() + level
            };

            return item;
        }

        /// <summary>
        /// Holds one slot per LevelID value, indexed by the level's integer value. Field
        /// initializers run before the static constructor's body, so this array already exists when
        /// the constructor fills it. Slots it never fills stay null.
        /// </summary>
        private static readonly Dictionary<IH_ItemType, int>[] LevelInventory = new Dictionary<IH_ItemType, int>[System.Enum.GetValues(typeof(LevelID)).Length];

        /// <summary>
        /// Has twelve entries, for Level_01 through Level_12 in that order. Example: Level_05 gives
        /// index 4, which is BisonHide, and Level_08 through Level_12 all give WarArea, so those
        /// five levels share one dictionary instance.
        /// </summary>
        private static readonly LevelID[] StoryLevelAreas = { LevelID.Bonfire, LevelID.PrairieStone, LevelID.BisonTrack, LevelID.HorseHerd, LevelID.BisonHide, LevelID.BisonHide, LevelID.Bow, LevelID.WarArea, LevelID.WarArea, LevelID.WarArea, LevelID.WarArea, LevelID.WarArea };

        /// <summary>
        /// The range check and the subtraction assume Level_01..Level_12 are twelve consecutive
        /// enum values. Level_03 gives index 2, which is BisonTrack: 6 spears, 6 tomahawks, 10
        /// trails and 6 arrows.
        /// </summary>
        public static Dictionary<IH_ItemType, int> GetLevelInventory(LevelID level)
        {
            // Story levels have no list of their own: each takes its first sub-area's list (the
            // sub-areas are named by the levels' info items, IH_LEVEL_01_BONFIRE …), and a level
            // without a sub-area the list of the last earlier level that has one.
            if (level >= LevelID.Level_01 && level <= LevelID.Level_12)
                level = StoryLevelAreas[(int)level - (int)LevelID.Level_01];
            // Returns the stored dictionary, not a copy. Whatever a caller changes is seen by
            // every later caller for that level and by every story level that maps to the same
            // area. A level whose slot was never filled gives null.
            return LevelInventory[(int)level];
        }

        /// <summary>
        /// One shared inventory. The field is public and not readonly, so any code can replace the
        /// instance as well as change its contents.
        /// </summary>
        public static Inventory GlobalInventory = new Inventory();

        /// <summary>
        /// Runs once, before the first access to any static member and after the field
        /// initializers. LevelInventory, StoryLevelAreas and GlobalInventory already exist here,
        /// but AllItems stays null until the next line.
        /// </summary>
        static ItemLibrary()
        {
            // Sized from the number of enum values, so indexing by (int)type stays in range only
            // while IH_ItemType values run consecutively from zero.
            AllItems = new ItemInfo[System.Enum.GetValues(typeof(IH_ItemType)).Length];
            // A running number given to each item's constructor in the order items are created
            // here, whatever their enum order. TEST_Stone gets 0, IH_LEVEL_01_BONFIRE gets 1, and
            // so on. Reordering these lines changes the numbers even though the array slots stay
            // the same.
            uint offset = 0;
            AllItems[(int)IH_ItemType.TEST_Stone] = new MiscItem(offset++) { Name = "IH_Stone" };
            AllItems[(int)IH_ItemType.IH_LEVEL_01_BONFIRE] = new MiscItem(offset++) { Name = "IH_LEVEL_01_BONFIRE", IconLarge = "UI/lernboxen/2_Das_Leben_der_Lakota" };
            AllItems[(int)IH_ItemType.IH_LEVEL_01_WAMBLEE] = new MiscItem(offset++) { Name = "IH_LEVEL_01_WAMBLEE", IconLarge = "UI/lernboxen/1_Die Lakota" };
            AllItems[(int)IH_ItemType.IH_LEVEL_01_TIPI] = new MiscItem(offset++) { Name = "IH_LEVEL_01_TIPI", IconLarge = "UI/lernboxen/3_Tipis" };
            AllItems[(int)IH_ItemType.TRAIL] = new MiscItem(offset++) { Name = "TRAIL" };
            AllItems[(int)IH_ItemType.IH_LEVEL_01_SHOOTTARGET] = new MiscItem(offset++) { Name = "IH_LEVEL_01_SHOOTTARGET", IconLarge = "UI/lernboxen/4_Jagduebungen" };
            AllItems[(int)IH_ItemType.IH_LEVEL_02_PRAERIE_STONE] = new MiscItem(offset++) { Name = "IH_LEVEL_02_PRAERIE_STONE", IconLarge = "UI/lernboxen/5_Die_Plains" };
            AllItems[(int)IH_ItemType.IH_LEVEL_02_RIVER] = new MiscItem(offset++) { Name = "IH_LEVEL_02_RIVER", IconLarge = "UI/lernboxen/6_Der_Fluss" };
            AllItems[(int)IH_ItemType.IH_LEVEL_02_TRAMBLING_ASPEN] = new MiscItem(offset++) { Name = "IH_LEVEL_02_TRAMBLING_ASPEN", IconLarge = "UI/lernboxen/8_Trambling_Aspen" };
            AllItems[(int)IH_ItemType.IH_LEVEL_02_CREEPING_JUNIPER] = new MiscItem(offset++) { Name = "IH_LEVEL_02_CREEPING_JUNIPER", IconLarge = "UI/lernboxen/7_Creeping_Juniper" };
            AllItems[(int)IH_ItemType.IH_LEVEL_03_BISON_TRACK] = new MiscItem(offset++) { Name = "IH_LEVEL_03_BISON_TRACK" };
            AllItems[(int)IH_ItemType.IH_LEVEL_03_GRANNENKIEFER] = new MiscItem(offset++) { Name = "IH_LEVEL_03_GRANNENKIEFER", IconLarge = "UI/lernboxen/9_Grannenkiefer" };
            AllItems[(int)IH_ItemType.IH_LEVEL_03_JIMSONWEED] = new MiscItem(offset++) { Name = "IH_LEVEL_03_JIMSONWEED", IconLarge = "UI/lernboxen/28_Jimson_weed" };
            AllItems[(int)IH_ItemType.IH_LEVEL_03_WILDER_SALBEI] = new MiscItem(offset++) { Name = "IH_LEVEL_03_WILDER_SALBEI", IconLarge = "UI/lernboxen/12_Wilder_Salbei" };
            AllItems[(int)IH_ItemType.IH_LEVEL_03_WILDE_ZWIEBEL] = new MiscItem(offset++) { Name = "IH_LEVEL_03_WILDE_ZWIEBEL", IconLarge = "UI/lernboxen/11_Wilde_Zwiebel" };
            AllItems[(int)IH_ItemType.IH_LEVEL_03_SASKATOON_BERRIES] = new MiscItem(offset++) { Name = "IH_LEVEL_03_SASKATOON_BERRIES", IconLarge = "UI/lernboxen/10_Saskatoon Beries" };
            AllItems[(int)IH_ItemType.IH_LEVEL_03_TRACKS] = new MiscItem(offset++) { Name = "IH_LEVEL_03_TRACKS", IconLarge = "UI/lernboxen/14_Spuren_der_Tiere" };
            AllItems[(int)IH_ItemType.IH_LEVEL_03_DOGWOOD] = new MiscItem(offset++) { Name = "IH_LEVEL_03_DOGWOOD", IconLarge = "UI/lernboxen/13_Dogwood" };
            AllItems[(int)IH_ItemType.IH_LEVEL_04_BLUE_GRAMA] = new MiscItem(offset++) { Name = "IH_LEVEL_04_BLUE_GRAMA", IconLarge = "UI/lernboxen/15_Blue_Grama" };
            AllItems[(int)IH_ItemType.IH_LEVEL_04_BUFFALO_GRASS] = new MiscItem(offset++) { Name = "IH_LEVEL_04_BUFFALO_GRASS", IconLarge = "UI/lernboxen/16_Buffalo_Grass" };
            AllItems[(int)IH_ItemType.IH_LEVEL_04_WIND] = new MiscItem(offset++) { Name = "IH_LEVEL_04_WIND", IconLarge = "UI/lernboxen/17_Der_Wind" };
            AllItems[(int)IH_ItemType.IH_LEVEL_04_THE_BISON] = new MiscItem(offset++) { Name = "IH_LEVEL_04_THE_BISON", IconLarge = "UI/lernboxen/18_Die_Bison" };
            AllItems[(int)IH_ItemType.IH_LEVEL_04_WHITE_BISON] = new MiscItem(offset++) { Name = "IH_LEVEL_04_WHITE_BISON", IconLarge = "UI/lernboxen/20_Heilige_Tiere_und_Orte" };
            AllItems[(int)IH_ItemType.IH_LEVEL_04_BISON_USAGE] = new MiscItem(offset++) { Name = "IH_LEVEL_04_BISON_USAGE", IconLarge = "UI/lernboxen/19_Nutzen_der_Bison" };
            AllItems[(int)IH_ItemType.IH_LEVEL_04_BISON_HUNT] = new MiscItem(offset++) { Name = "IH_LEVEL_04_BISON_HUNT", IconLarge = "UI/lernboxen/21_Bison_Jagd" };
            // Icon is loaded as a Texture right here and is null if the path gives none, while
            // IconLarge stays a path string. The animation and transform fields are set only on
            // the weapon entries that list them; the others keep whatever RangedWeaponInfo starts
            // with.
            AllItems[(int)IH_ItemType.WEAPON_Spear_0] = new RangedWeaponInfo(offset++, WeaponInfo.WeaponClassification.Spear) { Name = "IH_Spear_0", Icon = Resources.Load("UI/speer") as Texture, Animation = "SpearThrow", AnimationFactor = 0.1875f, AnimationOffset = 0.3f, lookAt = new Vector3(0, 0, 1), Rotation = Vector3.zero, Offset = Vector3.zero, IconLarge = "UI/speer" };
            // Uses the same icon paths as the first spear but sets no animation, lookAt or
            // transform values.
            AllItems[(int)IH_ItemType.WEAPON_Spear_1] = new RangedWeaponInfo(offset++, WeaponInfo.WeaponClassification.Spear) { Name = "IH_Spear_1", Icon = Resources.Load("UI/speer") as Texture, IconLarge = "UI/speer" };
            AllItems[(int)IH_ItemType.ITEM_Bowstring] = new MiscItem(offset++) { Name = "ITEM_Bowstring", IconLarge = "UI/tomahawk" };
            AllItems[(int)IH_ItemType.ITEM_Bowwood] = new MiscItem(offset++) { Name = "ITEM_Bowwood", IconLarge = "UI/speer" };
            // Built into a local first so its parts can be attached once it is stored. It goes
            // under WEAPON_Arrow with the display name "IH_Arrow" and Bow classification, and
            // GetItem("IH_Arrow") finds it.
            var Bow = new RangedWeaponInfo(offset++, WeaponInfo.WeaponClassification.Bow)
            {
                Name = "IH_Arrow",
                Icon = Resources.Load("UI/bogen") as Texture,
                IconLarge = "UI/bogen_v01",
                Animation = "BowShoot",
                AnimationFactor = 0.082f,
                AnimationOffset = 0f,
                lookAt = new Vector3(0, 0, 1),
                Rotation = new Vector3(0, -145, 0),
                Offset = new Vector3(-0.06254186f, -0.004829783f, -0.1150492f),
            };
            AllItems[(int)IH_ItemType.WEAPON_Arrow] = Bow;

            // GetItem can be called inside the static constructor because AllItems is already
            // assigned. The bowstring and bowwood entries are stored above, so both parts resolve
            // to real items; moving these two calls above those assignments would add null parts.
            Bow.BuildItemResources.Add(new BuildItemResourceInfo(ItemLibrary.GetItem(IH_ItemType.ITEM_Bowstring), Vector2.zero));
            Bow.BuildItemResources.Add(new BuildItemResourceInfo(ItemLibrary.GetItem(IH_ItemType.ITEM_Bowwood), Vector2.zero));

            // Classified as Throwing, while the spears are Spear and the WEAPON_Arrow entry is
            // Bow.
            AllItems[(int)IH_ItemType.WEAPON_Tomahawk] = new RangedWeaponInfo(offset++, WeaponInfo.WeaponClassification.Throwing)
            {
                Name = "IH_Tomahawk",
                Icon = Resources.Load("UI/tomahawk") as Texture,
                IconLarge = "UI/tomahawk",
                Animation = "TomahawkThrow",
                AnimationFactor = 0.35f,
                AnimationOffset = 0.3f,
                lookAt = new Vector3(0, 0, 1),
                Rotation = new Vector3(0.617806f, -109.1113f, 89.89419f),
                Offset = Vector3.zero
            };
            // Stored under a level info enum value but built as a ranged weapon, with lookAt and
            // animation values and no icons.
            AllItems[(int)IH_ItemType.IH_LEVEL_01_WEIDENRING] = new RangedWeaponInfo(offset++, WeaponInfo.WeaponClassification.Weidenring)
            {
                Name = "IH_Weidenring",
                Animation = "ringthrow",
                AnimationFactor = 0.33f,
                AnimationOffset = 0.3f,
                lookAt = new Vector3(0, 0, 1),
            };
            AllItems[(int)IH_ItemType.IH_LEVEL_05_BISON_DEAD] = new MiscItem(offset++) { Name = "IH_LEVEL_05_BISON_DEAD", IconLarge = "UI/lernboxen/22_Fell_des_Bisons" };
            AllItems[(int)IH_ItemType.IH_LEVEL_05_BISON_SKIN] = new MiscItem(offset++) { Name = "IH_LEVEL_05_BISON_SKIN", IconLarge = "UI/lernboxen/23_Fleisch_des_Bisons" };
            AllItems[(int)IH_ItemType.IH_LEVEL_05_BISON_BONE] = new MiscItem(offset++) { Name = "IH_LEVEL_05_BISON_BONE", IconLarge = "UI/lernboxen/24_Knochen_&_Sehnen_des_Bisons" };
            AllItems[(int)IH_ItemType.IH_LEVEL_05_TUMBLEWEED] = new MiscItem(offset++) { Name = "IH_LEVEL_05_TUMBLEWEED", IconLarge = "UI/lernboxen/25_Tumble_Weed" };
            AllItems[(int)IH_ItemType.IH_LEVEL_05_BOTTLE_BAND] = new MiscItem(offset++) { Name = "IH_LEVEL_05_BOTTLE_BAND", IconLarge = "UI/items/solo_sehne" };
            AllItems[(int)IH_ItemType.IH_LEVEL_05_BOTTLE_KOERPER] = new MiscItem(offset++) { Name = "IH_LEVEL_05_BOTTLE_KOERPER", IconLarge = "UI/items/solo_blase" };
            AllItems[(int)IH_ItemType.IH_LEVEL_05_BOTTLE_KORDEL] = new MiscItem(offset++) { Name = "IH_LEVEL_05_BOTTLE_KORDEL", IconLarge = "UI/items/solo_verzierung" };
            AllItems[(int)IH_ItemType.IH_LEVEL_05_BOTTLE_MAIN] = new MiscItem(offset++) { Name = "IH_LEVEL_05_BOTTLE_MAIN", IconLarge = "UI/items/solo_fell" };
            AllItems[(int)IH_ItemType.IH_LEVEL_05_BOTTLE_STOEPSEL] = new MiscItem(offset++) { Name = "IH_LEVEL_05_BOTTLE_STOEPSEL", IconLarge = "UI/items/solo_knochen" };
            // Like the level 7 bow, it gets both a loaded Icon and an IconPosition, and after
            // being stored it receives the parts it is built from.
            AllItems[(int)IH_ItemType.ITEM_WATERBAG] = new MiscItem(offset++)
            {
                Name = "ITEM_WATERBAG",
                Icon = Resources.Load("UI/items/bottel_solo") as Texture,
                IconPosition = new Vector2(188, 115),
                IconLarge = "UI/items/Blueprint_solo",
            };

            // Read back from the array so the parts can be attached. All five parts are assigned
            // just above, so none of the GetItem calls below returns null.
            var bottle = AllItems[(int)IH_ItemType.ITEM_WATERBAG];

            // Each part is stored with a Vector2, in the order added. 2 * 116 is 232, so the body
            // part gets (47, 232).
            bottle.BuildItemResources.Add(new BuildItemResourceInfo(ItemLibrary.GetItem(IH_ItemType.IH_LEVEL_05_BOTTLE_KOERPER), new Vector2(47, 2 * 116)));
            bottle.BuildItemResources.Add(new BuildItemResourceInfo(ItemLibrary.GetItem(IH_ItemType.IH_LEVEL_05_BOTTLE_MAIN), new Vector2(27, 40)));
            bottle.BuildItemResources.Add(new BuildItemResourceInfo(ItemLibrary.GetItem(IH_ItemType.IH_LEVEL_05_BOTTLE_BAND), new Vector2(348, 76)));
            bottle.BuildItemResources.Add(new BuildItemResourceInfo(ItemLibrary.GetItem(IH_ItemType.IH_LEVEL_05_BOTTLE_KORDEL), new Vector2(332, 199)));
            bottle.BuildItemResources.Add(new BuildItemResourceInfo(ItemLibrary.GetItem(IH_ItemType.IH_LEVEL_05_BOTTLE_STOEPSEL), new Vector2(35, 166)));

            AllItems[(int)IH_ItemType.IH_LEVEL_06_HICKORY_TREE] = new MiscItem(offset++) { Name = "IH_LEVEL_06_HICKORY_TREE", IconLarge = "UI/lernboxen/27_Hickory_Tree" };
            AllItems[(int)IH_ItemType.IH_LEVEL_06_PURPLE_CONE_FLOWER] = new MiscItem(offset++) { Name = "IH_LEVEL_06_PURPLE_CONE_FLOWER", IconLarge = "UI/lernboxen/26_Purple_Cone_Flower" };
            // Uses the same large icon path as IH_LEVEL_03_WILDE_ZWIEBEL, so two entries with
            // different names share one picture.
            AllItems[(int)IH_ItemType.IH_LEVEL_06_WILDE_ZWIEBEL] = new MiscItem(offset++) { Name = "IH_LEVEL_06_WILDE_ZWIEBEL", IconLarge = "UI/lernboxen/11_Wilde_Zwiebel" };
            // Each of the four bow parts has its own name, so GetItem(string) and GetItemPrefab
            // resolve each part separately.
            AllItems[(int)IH_ItemType.IH_LEVEL_07_BOW_WOOD] = new MiscItem(offset++) { Name = "IH_LEVEL_07_BOW_WOOD", IconLarge = "UI/items/bogen_leinen_solo" };
            AllItems[(int)IH_ItemType.IH_LEVEL_07_BOW_ORNAMENTS] = new MiscItem(offset++) { Name = "IH_LEVEL_07_BOW_ORNAMENTS", IconLarge = "UI/items/bogen_verzierung_solo" };
            AllItems[(int)IH_ItemType.IH_LEVEL_07_BOW_LINEN] = new MiscItem(offset++) { Name = "IH_LEVEL_07_BOW_LINEN", IconLarge = "UI/items/bogen_sehne_solo" };
            AllItems[(int)IH_ItemType.IH_LEVEL_07_BOW_STRING] = new MiscItem(offset++) { Name = "IH_LEVEL_07_BOW_STRING", IconLarge = "UI/items/bogen_holz_solo" };
            // Follows the water bag's pattern: a loaded Icon and an IconPosition, then its four
            // parts attached after it is stored.
            AllItems[(int)IH_ItemType.IH_LEVEL_07_BOW] = new MiscItem(offset++)
            {
                Name = "IH_LEVEL_07_BOW",
                Icon = Resources.Load("UI/items/Bogen_solo") as Texture,
                IconPosition = new Vector2(105, 55),
                IconLarge = "UI/items/bogen_blueprint_solo",
            };

            // The four bow parts are assigned just above, so the lookups below find them.
            var bow = AllItems[(int)IH_ItemType.IH_LEVEL_07_BOW];

            // 2 * 158.5f is 317 and 2 * 102 is 204, so the ornaments get (317, 51) and the linen
            // gets (50, 204).
            bow.BuildItemResources.Add(new BuildItemResourceInfo(ItemLibrary.GetItem(IH_ItemType.IH_LEVEL_07_BOW_WOOD), new Vector2(1 * 166, 60)));
            bow.BuildItemResources.Add(new BuildItemResourceInfo(ItemLibrary.GetItem(IH_ItemType.IH_LEVEL_07_BOW_ORNAMENTS), new Vector2(2 * 158.5f, 51)));
            bow.BuildItemResources.Add(new BuildItemResourceInfo(ItemLibrary.GetItem(IH_ItemType.IH_LEVEL_07_BOW_LINEN), new Vector2(50, 2 * 102)));
            bow.BuildItemResources.Add(new BuildItemResourceInfo(ItemLibrary.GetItem(IH_ItemType.IH_LEVEL_07_BOW_STRING), new Vector2(46, 99)));

            AllItems[(int)IH_ItemType.IH_LEVEL_08_KRIEGE_DER_INDIANER] = new MiscItem(offset++) { Name = "IH_LEVEL_08_KRIEGE_DER_INDIANER", IconLarge = "UI/lernboxen/29_Die_Kriege_der_Indianer" };
            AllItems[(int)IH_ItemType.IH_LEVEL_08_DIE_CROW] = new MiscItem(offset++) { Name = "IH_LEVEL_08_DIE_CROW", IconLarge = "UI/lernboxen/30_Die_Crow" };
            AllItems[(int)IH_ItemType.IH_LEVEL_08_PURPLE_PRARIE_CLOVER] = new MiscItem(offset++) { Name = "IH_LEVEL_08_PURPLE_PRARIE_CLOVER", IconLarge = "UI/lernboxen/31_Purple_Prarie_Clover" };
            AllItems[(int)IH_ItemType.IH_LEVEL_08_CROW_TRACK] = new MiscItem(offset++) { Name = "IH_LEVEL_08_CROW_TRACK" };
            AllItems[(int)IH_ItemType.IH_LEVEL_09_GRIZZLY] = new MiscItem(offset++) { Name = "IH_LEVEL_09_GRIZZLY", IconLarge = "UI/lernboxen/32_Grizzly" };
            AllItems[(int)IH_ItemType.IH_LEVEL_09_WAPITI] = new MiscItem(offset++) { Name = "IH_LEVEL_09_WAPITI", IconLarge = "UI/lernboxen/33_Wapitis" };
            AllItems[(int)IH_ItemType.IH_LEVEL_09_WAFFEN_DER_INDIANER] = new MiscItem(offset++) { Name = "IH_LEVEL_09_WAFFEN_DER_INDIANER", IconLarge = "UI/lernboxen/34_Waffen_der_Indianer" };
            AllItems[(int)IH_ItemType.IH_LEVEL_10_TUGENDEN_DER_LAKOTA] = new MiscItem(offset++) { Name = "IH_LEVEL_10_TUGENDEN_DER_LAKOTA", IconLarge = "UI/lernboxen/35_Tugenden_der_Lakota" };
            AllItems[(int)IH_ItemType.IH_LEVEL_10_MUTPROBEN_UND_RITUALE] = new MiscItem(offset++) { Name = "IH_LEVEL_10_MUTPROBEN_UND_RITUALE", IconLarge = "UI/lernboxen/36_Mutproben_und_Initiationsritus" };
            AllItems[(int)IH_ItemType.IH_LEVEL_10_DOTTED_BLAZING_STAR] = new MiscItem(offset++) { Name = "IH_LEVEL_10_DOTTED_BLAZING_STAR", IconLarge = "UI/lernboxen/37_Dotted_Blazing_Star" };
            AllItems[(int)IH_ItemType.IH_LEVEL_11_KUNST_DER_TARNUNG] = new MiscItem(offset++) { Name = "IH_LEVEL_11_KUNST_DER_TARNUNG", IconLarge = "UI/lernboxen/38_Die_Kunst_der_Tarnung" };
            AllItems[(int)IH_ItemType.IH_LEVEL_11_DAS_LEBEN_DER_CROW] = new MiscItem(offset++) { Name = "IH_LEVEL_11_DAS_LEBEN_DER_CROW", IconLarge = "UI/lernboxen/39_Das_Leben_der_Crow" };
            AllItems[(int)IH_ItemType.IH_LEVEL_11_EICHE] = new MiscItem(offset++) { Name = "IH_LEVEL_11_EICHE", IconLarge = "UI/lernboxen/40_Eiche" };
            // These entries belong to earlier levels (04, 02) but are created after the level 11
            // ones. Their array slot comes from the enum value, so only the running number from
            // offset reflects this position.
            AllItems[(int)IH_ItemType.IH_LEVEL_04_PFERD] = new MiscItem(offset++) { Name = "IH_LEVEL_04_PFERD", IconLarge = "UI/lernboxen/41_Das_Pferd" };
            AllItems[(int)IH_ItemType.IH_LEVEL_02_ROTSCHWANZFALKE] = new MiscItem(offset++) { Name = "IH_LEVEL_02_ROTSCHWANZFALKE", IconLarge = "UI/lernboxen/42_Rotschwanzfalke" };
            AllItems[(int)IH_ItemType.IH_LEVEL_08_INFOWOLF] = new MiscItem(offset++) { Name = "IH_LEVEL_08_INFOWOLF", IconLarge = "UI/lernboxen/43_Wolf" };
            // WEAPON_Bow is a plain MiscItem rather than a RangedWeaponInfo, so
            // GetItem(WEAPON_Bow) carries none of the weapon fields set on the other weapon
            // entries. GetWeaponStats still maps this type to CraftingItemType.Bow.
            AllItems[(int)IH_ItemType.WEAPON_Bow] = new MiscItem(offset++) { Name = "IH_Bow", IconLarge = "UI/lernboxen/43_Wolf" };
            AllItems[(int)IH_ItemType.IH_LEVEL_07_KOYOTE] = new MiscItem(offset++) { Name = "IH_LEVEL_07_KOYOTE", IconLarge = "UI/lernboxen/45_Koyote" };
            AllItems[(int)IH_ItemType.IH_LEVEL_13_PRAERIEHUND] = new MiscItem(offset++) { Name = "IH_LEVEL_13_PRAERIEHUND", IconLarge = "UI/lernboxen/46_Praeriehund" };
            AllItems[(int)IH_ItemType.IH_LEVEL_10_KLAPPERSCHLANGE] = new MiscItem(offset++) { Name = "IH_LEVEL_10_KLAPPERSCHLANGE", IconLarge = "UI/lernboxen/47_Klapperschlange" };
            AllItems[(int)IH_ItemType.IH_LEVEL_02_WASCHBAER] = new MiscItem(offset++) { Name = "IH_LEVEL_02_WASCHBAER", IconLarge = "UI/lernboxen/50_Waschbaer" };
            AllItems[(int)IH_ItemType.IH_LEVEL_07_BIBER] = new MiscItem(offset++) { Name = "IH_LEVEL_07_BIBER", IconLarge = "UI/lernboxen/52_Biber" };
            AllItems[(int)IH_ItemType.IH_LEVEL_16_SCHWARZBAER] = new MiscItem(offset++) { Name = "IH_LEVEL_16_SCHWARZBAER", IconLarge = "UI/lernboxen/55_Schwarzbaer" };
            AllItems[(int)IH_ItemType.IH_LEVEL_15_EAGLE] = new MiscItem(offset++) { Name = "IH_LEVEL_15_EAGLE", IconLarge = "UI/lernboxen/56_Weisskopfadler" };
            // The three potion entries use the same IconLarge path as the entry just above.
            AllItems[(int)IH_ItemType.IH_HEALING_POTION] = new MiscItem(offset++) { Name = "IH_HEALING_POTION", IconLarge = "UI/lernboxen/56_Weisskopfadler" };
            AllItems[(int)IH_ItemType.IH_REROLL_POTION] = new MiscItem(offset++) { Name = "IH_REROLL_POTION", IconLarge = "UI/lernboxen/56_Weisskopfadler" };
            AllItems[(int)IH_ItemType.IH_POISON_POTION] = new MiscItem(offset++) { Name = "IH_POISON_POTION", IconLarge = "UI/lernboxen/56_Weisskopfadler" };

            // The chief cards are plain MiscItems whose large icons sit under UI/Chiefs. In this
            // first card's Name the number follows the word, so GetItem(string) only finds it with
            // that exact spelling.
            AllItems[(int)IH_ItemType.IH_CHIEFCARD_01_BARBONCITO] = new MiscItem(offset++) { Name = "IH_CHIEFCARD_BARBONCITO_01", IconLarge = "UI/Chiefs/barboncito_iconlarge" };
            AllItems[(int)IH_ItemType.IH_CHIEFCARD_02_BIGFOOT] = new MiscItem(offset++) { Name = "IH_CHIEFCARD_02_BIGFOOT", IconLarge = "UI/Chiefs/bigFoot_iconlarge" };
            AllItems[(int)IH_ItemType.IH_CHIEFCARD_03_BLACKCOAL] = new MiscItem(offset++) { Name = "IH_CHIEFCARD_03_BLACKCOAL", IconLarge = "UI/Chiefs/blackCoal_iconlarge" };
            AllItems[(int)IH_ItemType.IH_CHIEFCARD_04_BLACKKETTLE] = new MiscItem(offset++) { Name = "IH_CHIEFCARD_04_BLACKKETTLE", IconLarge = "UI/Chiefs/blackKettle_iconlarge" };
            AllItems[(int)IH_ItemType.IH_CHIEFCARD_05_CHOCHISE] = new MiscItem(offset++) { Name = "IH_CHIEFCARD_05_CHOCHISE", IconLarge = "UI/Chiefs/chochise_iconlarge" };
            AllItems[(int)IH_ItemType.IH_CHIEFCARD_06_CRAZYHORSE] = new MiscItem(offset++) { Name = "IH_CHIEFCARD_06_CRAZYHORSE", IconLarge = "UI/Chiefs/crazyHorse_iconlarge" };
            AllItems[(int)IH_ItemType.IH_CHIEFCARD_07_GERONIMO] = new MiscItem(offset++) { Name = "IH_CHIEFCARD_07_GERONIMO", IconLarge = "UI/Chiefs/geronimo_iconlarge" };
            AllItems[(int)IH_ItemType.IH_CHIEFCARD_08_IGNACIO] = new MiscItem(offset++) { Name = "IH_CHIEFCARD_08_IGNACIO", IconLarge = "UI/Chiefs/ignacio_iconlarge" };
            AllItems[(int)IH_ItemType.IH_CHIEFCARD_09_JOSEPH] = new MiscItem(offset++) { Name = "IH_CHIEFCARD_09_JOSEPH", IconLarge = "UI/Chiefs/joseph_iconlarge" };
            AllItems[(int)IH_ItemType.IH_CHIEFCARD_10_JOSEPHBRANT] = new MiscItem(offset++) { Name = "IH_CHIEFCARD_10_JOSEPHBRANT", IconLarge = "UI/Chiefs/josephBrant_iconlarge" };
            AllItems[(int)IH_ItemType.IH_CHIEFCARD_11_LONGDOG] = new MiscItem(offset++) { Name = "IH_CHIEFCARD_11_LONGDOG", IconLarge = "UI/Chiefs/longDog_iconlarge" };
            AllItems[(int)IH_ItemType.IH_CHIEFCARD_12_OBJIIBWA] = new MiscItem(offset++) { Name = "IH_CHIEFCARD_12_OBJIIBWA", IconLarge = "UI/Chiefs/objiibwa_iconlarge" };
            AllItems[(int)IH_ItemType.IH_CHIEFCARD_13_POUNDMAKER] = new MiscItem(offset++) { Name = "IH_CHIEFCARD_13_POUNDMAKER", IconLarge = "UI/Chiefs/poundmaker_iconlarge" };
            AllItems[(int)IH_ItemType.IH_CHIEFCARD_14_QUANAHPARKER] = new MiscItem(offset++) { Name = "IH_CHIEFCARD_14_QUANAHPARKER", IconLarge = "UI/Chiefs/quanahParker_iconlarge" };
            AllItems[(int)IH_ItemType.IH_CHIEFCARD_15_REDCLOUD] = new MiscItem(offset++) { Name = "IH_CHIEFCARD_15_REDCLOUD", IconLarge = "UI/Chiefs/redCloud_iconlarge" };
            AllItems[(int)IH_ItemType.IH_CHIEFCARD_16_SHARITARISH] = new MiscItem(offset++) { Name = "IH_CHIEFCARD_16_SHARITARISH", IconLarge = "UI/Chiefs/sharitarish_iconlarge" };
            AllItems[(int)IH_ItemType.IH_CHIEFCARD_17_SITTINGBULL] = new MiscItem(offset++) { Name = "IH_CHIEFCARD_17_SITTINGBULL", IconLarge = "UI/Chiefs/sittingBull_iconlarge" };
            AllItems[(int)IH_ItemType.IH_CHIEFCARD_18_WASHAKIE] = new MiscItem(offset++) { Name = "IH_CHIEFCARD_18_WASHAKIE", IconLarge = "UI/Chiefs/washakie_iconlarge" };
            AllItems[(int)IH_ItemType.IH_CHIEFCARD_19_WOVOKA] = new MiscItem(offset++) { Name = "IH_CHIEFCARD_19_WOVOKA", IconLarge = "UI/Chiefs/wovoka_iconlarge" };
            AllItems[(int)IH_ItemType.IH_CHIEFCARD_20_YOUNGMAN] = new MiscItem(offset++) { Name = "IH_CHIEFCARD_20_YOUNGMAN", IconLarge = "UI/Chiefs/youngMan_iconlarge" };

            // Each level's dictionary is created before its entries are added. Dictionary.Add
            // throws ArgumentException on a repeated key, so an item type can appear only once per
            // level. The values are counts: the bonfire starts with 12 trails and 6 each of
            // spears, tomahawks and arrows.
            LevelInventory[(int)LevelID.Bonfire] = new Dictionary<IH_ItemType, int>(); ;
            LevelInventory[(int)LevelID.Bonfire].Add(IH_ItemType.TRAIL, 12);
            LevelInventory[(int)LevelID.Bonfire].Add(IH_ItemType.WEAPON_Spear_0, 6);
            LevelInventory[(int)LevelID.Bonfire].Add(IH_ItemType.WEAPON_Tomahawk, 6);
            LevelInventory[(int)LevelID.Bonfire].Add(IH_ItemType.WEAPON_Arrow, 6);
            // The tipi area starts with spears only, and no story level maps to it, so only
            // LevelID.Tipi reaches this list.
            LevelInventory[(int)LevelID.Tipi] = new Dictionary<IH_ItemType, int>(); ;
            LevelInventory[(int)LevelID.Tipi].Add(IH_ItemType.WEAPON_Spear_0, 6);
            LevelInventory[(int)LevelID.ShootTarget] = new Dictionary<IH_ItemType, int>(); ;
            LevelInventory[(int)LevelID.ShootTarget].Add(IH_ItemType.WEAPON_Spear_0, 6);
            LevelInventory[(int)LevelID.ShootTarget].Add(IH_ItemType.TRAIL, 10);
            LevelInventory[(int)LevelID.PrairieStone] = new Dictionary<IH_ItemType, int>(); ;
            LevelInventory[(int)LevelID.PrairieStone].Add(IH_ItemType.WEAPON_Spear_0, 6);
            LevelInventory[(int)LevelID.PrairieStone].Add(IH_ItemType.TRAIL, 10);
            LevelInventory[(int)LevelID.PrairieStone].Add(IH_ItemType.WEAPON_Arrow, 6);
            // River, TramblingAspen and CreepingJuniper give 4 arrows instead of the 6 used for
            // the other areas.
            LevelInventory[(int)LevelID.River] = new Dictionary<IH_ItemType, int>(); ;
            LevelInventory[(int)LevelID.River].Add(IH_ItemType.WEAPON_Spear_0, 6);
            LevelInventory[(int)LevelID.River].Add(IH_ItemType.TRAIL, 10);
            LevelInventory[(int)LevelID.River].Add(IH_ItemType.WEAPON_Arrow, 4);
            LevelInventory[(int)LevelID.TramblingAspen] = new Dictionary<IH_ItemType, int>(); ;
            LevelInventory[(int)LevelID.TramblingAspen].Add(IH_ItemType.WEAPON_Spear_0, 6);
            LevelInventory[(int)LevelID.TramblingAspen].Add(IH_ItemType.TRAIL, 10);
            LevelInventory[(int)LevelID.TramblingAspen].Add(IH_ItemType.WEAPON_Arrow, 4);
            LevelInventory[(int)LevelID.CreepingJuniper] = new Dictionary<IH_ItemType, int>(); ;
            LevelInventory[(int)LevelID.CreepingJuniper].Add(IH_ItemType.WEAPON_Spear_0, 6);
            LevelInventory[(int)LevelID.CreepingJuniper].Add(IH_ItemType.TRAIL, 10);
            LevelInventory[(int)LevelID.CreepingJuniper].Add(IH_ItemType.WEAPON_Arrow, 4);
            LevelInventory[(int)LevelID.BisonTrack] = new Dictionary<IH_ItemType, int>(); ;
            LevelInventory[(int)LevelID.BisonTrack].Add(IH_ItemType.WEAPON_Spear_0, 6);
            LevelInventory[(int)LevelID.BisonTrack].Add(IH_ItemType.WEAPON_Tomahawk, 6);
            LevelInventory[(int)LevelID.BisonTrack].Add(IH_ItemType.TRAIL, 10);
            LevelInventory[(int)LevelID.BisonTrack].Add(IH_ItemType.WEAPON_Arrow, 6);
            LevelInventory[(int)LevelID.HorseHerd] = new Dictionary<IH_ItemType, int>(); ;
            LevelInventory[(int)LevelID.HorseHerd].Add(IH_ItemType.WEAPON_Spear_0, 6);
            LevelInventory[(int)LevelID.HorseHerd].Add(IH_ItemType.WEAPON_Tomahawk, 6);
            LevelInventory[(int)LevelID.HorseHerd].Add(IH_ItemType.TRAIL, 10);
            LevelInventory[(int)LevelID.HorseHerd].Add(IH_ItemType.WEAPON_Arrow, 6);
            // WhiteBison and BisonBoss do not appear in StoryLevelAreas, so only their own LevelID
            // reaches these lists.
            LevelInventory[(int)LevelID.WhiteBison] = new Dictionary<IH_ItemType, int>(); ;
            LevelInventory[(int)LevelID.WhiteBison].Add(IH_ItemType.WEAPON_Spear_0, 6);
            LevelInventory[(int)LevelID.WhiteBison].Add(IH_ItemType.WEAPON_Tomahawk, 6);
            LevelInventory[(int)LevelID.WhiteBison].Add(IH_ItemType.TRAIL, 10);
            LevelInventory[(int)LevelID.WhiteBison].Add(IH_ItemType.WEAPON_Arrow, 6);
            LevelInventory[(int)LevelID.BisonBoss] = new Dictionary<IH_ItemType, int>(); ;
            LevelInventory[(int)LevelID.BisonBoss].Add(IH_ItemType.WEAPON_Spear_0, 6);
            LevelInventory[(int)LevelID.BisonBoss].Add(IH_ItemType.WEAPON_Tomahawk, 6);
            LevelInventory[(int)LevelID.BisonBoss].Add(IH_ItemType.TRAIL, 10);
            LevelInventory[(int)LevelID.BisonBoss].Add(IH_ItemType.WEAPON_Arrow, 6);
            // BisonHide gets an empty dictionary. GetLevelInventory returns it for BisonHide and
            // for Level_05 and Level_06, which map here, so callers get an empty list rather than
            // null.
            LevelInventory[(int)LevelID.BisonHide] = new Dictionary<IH_ItemType, int>(); ;
            LevelInventory[(int)LevelID.Bow] = new Dictionary<IH_ItemType, int>(); ;
            LevelInventory[(int)LevelID.Bow].Add(IH_ItemType.WEAPON_Spear_0, 6);
            LevelInventory[(int)LevelID.Bow].Add(IH_ItemType.WEAPON_Tomahawk, 6);
            LevelInventory[(int)LevelID.Bow].Add(IH_ItemType.TRAIL, 10);
            LevelInventory[(int)LevelID.Bow].Add(IH_ItemType.WEAPON_Arrow, 6);
            // This one dictionary also serves Level_08 through Level_12, so a change made through
            // any of them shows in all six.
            LevelInventory[(int)LevelID.WarArea] = new Dictionary<IH_ItemType, int>(); ;
            LevelInventory[(int)LevelID.WarArea].Add(IH_ItemType.WEAPON_Spear_0, 6);
            LevelInventory[(int)LevelID.WarArea].Add(IH_ItemType.WEAPON_Tomahawk, 6);
            LevelInventory[(int)LevelID.WarArea].Add(IH_ItemType.TRAIL, 10);
            LevelInventory[(int)LevelID.WarArea].Add(IH_ItemType.WEAPON_Arrow, 6);


        }
    }
}
