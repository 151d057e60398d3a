/*
 * Supplies the numbers used for challenge comparisons. GetStatValue maps each listed IHStat to a
 * live value read from the crafting manager, the resource manager, the global inventory or the
 * last level state fetched from the webservice. GetUpdatedLevelStats attaches a one-shot handler
 * and requests a level's state; when the answer arrives, the handler stores it in _levelState and
 * fires the caller's callback once. The level-point stats and HasLevelStats depend on that answer
 * having arrived, and GetRandomStats draws distinct stats for a challenge.
 */
using System;
using System.Collections;
using System.Linq;

using Evolution.IndianHunter.Types;
using Evolution.IndianHunter.Web;
using Evolution.IndianHunter.World;
using Evolution.IndianHunter.World.Items;
using Evolution.IndianHunter.World.Resources;
using Evolution.IndianHunter.Character;

using UnityEngine;

namespace Evolution.IndianHunter.Web
{

    public static class ChallengeHelper
    {
        
        /// <summary>
        /// Every member has a different value, LevelOverallPoints being 0 and each other member a
        /// single bit, so GetRandomStats can treat all twenty values as separate picks.
        /// </summary>
        [Flags]
        public enum IHStat
        {
            LevelOverallPoints = 0,
            LevelTrackPoints = 1 << 0,
            LevelMiscPoints = 1 << 1,
            LevelFeatherPoints = 1 << 2,
            LevelTimerPoints = 1 << 3,
            LevelHuntPoints = 1 << 4,
            LevelBestRunPoints = 1 << 20,
            ItemCount = 1 << 5,
            SpearLevel = 1 << 6,
            TomahawkLevel = 1 << 7,
            BowLevel = 1 << 8,
            ArrowLevel = 1 << 9,
            SkinCount = 1 << 13,
            FoodCount = 1 << 14,
            BonesCount = 1 << 15,
            WoodCount = 1 << 16,
            BeaverCount = 1 << 19,
            FeathersFromMissions = 1 << 10,
            AnimalsHunted = 1 << 11,
            AnimalsUsed = 1 << 12,
        }

        public delegate void Callback();
        
        public static IHWebserviceManager.ChallengeUserData Opponent
        {
            get;
            set;
        }
    
        private static LevelID _levelChallengedOn;
        public static LevelID LevelChallengedOn {
            get { return _levelChallengedOn; }
            set { _levelChallengedOn = value; }
        }

        /// <summary>
        /// _levelState stays null until the first response arrives; _callback holds a caller's
        /// callback only until that caller's response is handled.
        /// </summary>
        private static IHWebserviceManager.LevelStateResponse _levelState = null;
        private static Callback _callback = null;
    
        /// <summary>
        /// Values are read at call time, and nothing is cached here except the level state. Any
        /// value not listed, such as a combination of flags like SpearLevel | BowLevel, falls to
        /// the default branch, logs a warning and returns -1.
        /// </summary>
        public static int GetStatValue(IHStat stat)
        {
        
            switch (stat)
            {
                case IHStat.AnimalsHunted:
                    return 0;
                case IHStat.AnimalsUsed:
                    return 0;
                case IHStat.ArrowLevel:
                    return CraftingManager.Instance.GetItemLevel(CraftingItemType.Arrow);
                case IHStat.BeaverCount:
                    return ResourceManager.Instance.Resources[ResourceType.BeaverSkin];
                case IHStat.BonesCount:
                    return ResourceManager.Instance.Resources[ResourceType.Bone];
                case IHStat.BowLevel:
                    return CraftingManager.Instance.GetItemLevel(CraftingItemType.Bow);
                case IHStat.FeathersFromMissions:
                    return ResourceManager.Instance.Resources[ResourceType.Feather];
                case IHStat.SkinCount:
                    return ResourceManager.Instance.Resources[ResourceType.Skin];
                case IHStat.ItemCount:
                    // When no slot holds the reroll potion, FirstOrDefault over the counts gives
                    // 0, so ItemCount is 0.
                    return CharacterBase.GlobalInventory.Where(slot => slot.Item.Name == "IH_REROLL_POTION").Select(slot => slot.Count).FirstOrDefault();
                // The Level* cases dereference _levelState, so they need a completed
                // GetUpdatedLevelStats; before that they throw a NullReferenceException.
                case IHStat.LevelFeatherPoints:
                    return _levelState.FeatherPoints;
                case IHStat.LevelHuntPoints:
                    return _levelState.HuntPoints;
                case IHStat.LevelMiscPoints:
                    return _levelState.MiscPoints;
                case IHStat.LevelOverallPoints:
                    return _levelState.OverallPoints;
                case IHStat.LevelTimerPoints:
                    return _levelState.TimerPoints;
                case IHStat.LevelTrackPoints:
                    return _levelState.TrackPoints;
                case IHStat.LevelBestRunPoints:
                    return _levelState.BestRunPoints;
                case IHStat.FoodCount:
                    return ResourceManager.Instance.Resources[ResourceType.Food];
                case IHStat.SpearLevel:
                    return CraftingManager.Instance.GetItemLevel(CraftingItemType.Spear);
                case IHStat.TomahawkLevel:
                    return CraftingManager.Instance.GetItemLevel(CraftingItemType.Tomahawk);
                 
                case IHStat.WoodCount:
                    return ResourceManager.Instance.Resources[ResourceType.Wood];
                default:
                    Debug.LogWarning("Stat does not exist");
                    return -1;
            }
        
        }
    
        /// <summary>
        /// Draws without replacement: each pick is removed from validArray, so no stat repeats.
        /// amount is clamped first; with twenty values, a request for 25 becomes 19, and a negative
        /// request gives an empty array.
        /// </summary>
        public static IHStat[] GetRandomStats(int amount)
        {
            Array statValues = Enum.GetValues(typeof(IHStat));
            ArrayList validArray = new ArrayList();
            validArray.AddRange(statValues);
        
            amount = Mathf.Clamp(amount, 0,statValues.Length -1);
        
        
            IHStat[] randomStats = new IHStat[amount];
        
            for (int i = 0; i < amount; i++)
            {
                int currentIndex = UnityEngine.Random.Range(0, validArray.Count - 1);
                randomStats[i] = (IHStat)validArray[currentIndex];
                validArray.RemoveAt(currentIndex);
            }
            return randomStats;
        }
    
        /// <summary>
        /// The handler is attached before the request goes out, and it detaches itself, so each
        /// call is served by one response.
        /// </summary>
        public static void GetUpdatedLevelStats(LevelID level, Callback callback)
        {
            IHWebserviceManager.Instance.LevelDataReceivedHandler += OnLevelDataReceived;
            IHWebserviceManager.Instance.GetLevelState(level);
            _callback = callback;
        }
    
        /// <summary>
        /// Returns true only when fetched stats show a score, that is, when OverallPoints or
        /// BestRunPoints is nonzero; both 0 gives false. If nothing has been fetched, it logs an
        /// error and also returns false, so the result alone cannot tell the two cases apart.
        /// </summary>
        public static bool HasLevelStats()
        {
            if (_levelState != null)
            {
                if (_levelState.OverallPoints != 0 || _levelState.BestRunPoints != 0)
                {
                    return true;
                }
                else { return false; }
            }
            else { Debug.LogError("CHALLENGEHELPER: Level stats have not yet been obtained from Webservice! Call GetUpdatedLevelStats()."); }
        
            return false;
    
        }
        /// <summary>
        /// Detaches first so later level-data events do not reach this handler, then stores the
        /// response and invokes the pending callback. Clearing the callback afterwards makes it
        /// fire only once.
        /// </summary>
        private static void OnLevelDataReceived(IHWebserviceManager.LevelStateResponse levelStateResponse)
        {
            IHWebserviceManager.Instance.LevelDataReceivedHandler -= OnLevelDataReceived;
            _levelState = levelStateResponse;
            if (_callback != null)
            {
                _callback();
            }
            _callback = null;
        }
    }
}
