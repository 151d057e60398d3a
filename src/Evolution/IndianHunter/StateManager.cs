/*
 * Central static hub for game-wide state: settings kept in PlayerPrefs, the current UI type and
 * screen with their change events, and the loading and leaving of levels. The static constructor
 * runs on first use of any member. It creates the score and level-state holders, reads the stored
 * preferences, picks a font and applies the language. LoadLevel starts a coroutine on TouchManager
 * that raises LevelLoading, brackets the scene load with DataLoading and DataLoaded, then raises
 * LevelLoaded and switches the UI to the map or the in-game HUD. LeaveLevel records a win, loss or
 * quit, updates scores, unlocks and achievements, then goes either back to the map or through the
 * splash screen to a menu screen.
 */
namespace Evolution.IndianHunter
{
    using Evolution;
    using Evolution.Common;
    using Evolution.Components.Character;
    using Evolution.Quests;
    using Evolution.IAP;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using Evolution.IndianHunter.Character;
    using Evolution.IndianHunter.Character.NPC;
    using Evolution.IndianHunter.Character.Player;
    using Evolution.IndianHunter.GUI;
    using Evolution.IndianHunter.GUI.Controls;
    using Evolution.IndianHunter.Misc;
    using Evolution.IndianHunter.Preloader;
    using Lanvovio;
    using Evolution.IndianHunter.World;
    using Evolution.IndianHunter.Web;
    using Evolution.Tutorials;
    using Evolution.IndianHunter.World.Triggers;
    using Evolution.Achievements;
    using Evolution.IndianHunter.Types;
    using Evolution.IndianHunter.World.Items;
    using Lanvovio.Mobile.UI;
    using UnityEngine;
    using Random = UnityEngine.Random;
    using Evolution.IndianHunter.GUI.Behaviours;
    using Lanvovio.Mobile;
    using Evolution.IndianHunter.World.Resources;
using System.IO;

    public static class StateManager
    {
        #region Definition of variables and properties

        /// <summary>
        /// LEVEL_LOADING and LEAVE_GAME are the type tags that LoadLevelAsync and LeaveGameAsync
        /// pass to DataLoading and DataLoaded, so listeners can tell a level load from a return to
        /// the menus; Load lets callers pass a tag of their own.
        /// </summary>
        public const string LEVEL_LOADING = "LEVEL_LOADING";
        public const string LEAVE_GAME = "LEAVE_GAME";

        /// <summary>
        /// Starts as Undefined, but the UIType setter refuses Undefined, so once a real type has
        /// been set it can never return to Undefined.
        /// </summary>
        private static UIType _UIType;
        /// <summary>
        /// Unlike _UIType this may go back to Undefined: LoadLevel resets it for every level except
        /// the map.
        /// </summary>
        private static UIState _ActiveUI;
        /// <summary>
        /// Info items registered in the current level; LoadLevelAsync clears the set before each
        /// scene load, so ItemRegistered only answers for the level being played.
        /// </summary>
        private static readonly HashSet<ItemInfo> _InfoItems;

        private static float  _MusicVolume;
        private static float  _EffectsVolume;
        private static SystemLanguage _Language;
        private static bool _TutorialsEnabled;
        /// <summary>
        /// Held in memory only; unlike the volumes and language below it is never written to
        /// PlayerPrefs.
        /// </summary>
        private static bool autoFollowCameraActive = true;
        private static LevelRewards _levelRewards;

        public static bool AutoFollowCameraActive
      {
          get
          {
              return autoFollowCameraActive;
          }
          set
          {
              autoFollowCameraActive = value;
          }
      }
        
        /// <summary>
        /// Plain public flags with no persistence; AllLevelsFreeToPlay left at true makes
        /// HandleLevelSucceededStateChanged leave the level buttons untouched.
        /// </summary>
        public static bool AllLevelsFreeToPlay = true;
        public static bool AllAchievementsAchieved = true;
        public static bool IsOnlineMode = true;
        /// <summary>
        /// Read from PlayerPrefs on every access; any nonzero stored value counts as unlocked, and
        /// a missing key gives 0, so false.
        /// </summary>
        public static bool IsMultiplayerUnlocked
        {
            get
            {
                return (Convert.ToBoolean(PlayerPrefs.GetInt("IH_MULTIPLAYER_UNLOCKED", 0)));
            }
        }
        /// <summary>
        /// Same rule as IsMultiplayerUnlocked: read on each access, nonzero means unlocked.
        /// </summary>
        public static bool AreSensesUnlocked
        {
            get
            {
                return (Convert.ToBoolean(PlayerPrefs.GetInt("IH_ANIMALS_SENSES_UNLOCKED", 0)));
            }
        }

        /// <summary>
        /// Set to Time.time at the start of every LoadLevel call, including restarts.
        /// </summary>
        private static float LevelStartedStamp;
        public static bool DeveloperViewEnabled = false;
        private static string promoCode = "";
        
        private static bool _areControlsInverted = false;
        /// <summary>
        /// Every set writes the flag through PlayerPrefKey as the string "1" or "0", even when the
        /// value does not change.
        /// </summary>
        public static bool AreControlsInverted
        {
            get { return (_areControlsInverted); }
            set
            {
                _areControlsInverted = value;
                Evolution.IndianHunter.Character.Player.PlayerPrefKey.SetKey("INVERTCONTROLS", Convert.ToInt32(value).ToString());
            }
        }

        private static bool _areSensesActive = true;
        /// <summary>
        /// Unlike AreControlsInverted, setting the current value does nothing: no write and no
        /// OnSensesActiveStateChanged call.
        /// </summary>
        public static bool AreSensesActive
        {
            get { return _areSensesActive; }
            set
            {
                if (_areSensesActive != value)
                {
                    _areSensesActive = value;
                    //set permanentl
                    Evolution.IndianHunter.Character.Player.PlayerPrefKey.SetKey("SENSES_ACTIVE", Convert.ToInt32(value).ToString());

                    if (_SensesActiveStateChanged != null)
                    {
                        _SensesActiveStateChanged(value);
                    }
                }
            }
        }
        /// <summary>
        /// As a static field initializer this runs before the static constructor body, so the
        /// tutorial manager already exists when preferences are loaded.
        /// </summary>
        private static Evolution.Quests.TutorialManager _tutorialManager = new Evolution.Quests.TutorialManager(TutorialLibrary.Tutorials);
        
        #endregion Definition of variables and properties

        /// <summary>
        /// The holders are created before LoadPreferences because that method writes into
        /// Highscores. The LevelSucceededStates handler is attached before anything can change a
        /// level state.
        /// </summary>
        static StateManager()
        {
            _UIType = UIType.Undefined;
            _ActiveUI = UIState.Undefined;
            _InfoItems = new HashSet<ItemInfo>();
            _Language = SystemLanguage.Unknown;
            _TutorialsEnabled = true;
            _levelRewards = new LevelRewards();

            StateManager.Highscores = new Highscores();
            StateManager.LevelStates = new LevelStates();
            StateManager.LevelSucceededStates = new SavedLevelSucceededStates();
            StateManager.LevelSucceededStates.LevelSucceededStateChanged += new SavedLevelSucceededStates.LevelSucceededStateChangedHandler(StateManager.HandleLevelSucceededStateChanged);
            
            // Register points from the LevelStates on the Highscores
            StateManager.LevelStates.PointsEarned += new Action<int>(REFACTOR_LEGACY_TODO.PointsEarned);
            // The setters called here write each value straight back to PlayerPrefs and save, so
            // the first start stores the defaults (0.5 for both volumes, tutorials on).
            StateManager.LoadPreferences();

            // Only when nothing was stored does the device language become the setting, before the
            // font is chosen. Russian, Polish and Turkish share one font; any other language gets
            // the Latin font.
            SystemLanguage systemLanguage = StateManager.Language;
            if (systemLanguage == SystemLanguage.Unknown)
            {
                systemLanguage = Application.systemLanguage;
            }
            if (systemLanguage == SystemLanguage.Japanese)
            {
                IHData.Instance.loadJapaneseFont();
            }
            else if (systemLanguage == SystemLanguage.Russian || systemLanguage == SystemLanguage.Polish || systemLanguage == SystemLanguage.Turkish)
            {
                IHData.Instance.loadRussianFont();
            }
            else if (systemLanguage == SystemLanguage.Chinese)
            {
                IHData.Instance.loadChineseFont();
            }
            else
            {
                IHData.Instance.loadLatinFont();
            }

            // The setter persists the language, so later starts read it back from LANGUAGE.
            StateManager.Language = systemLanguage;

            // Apply configured language
            EvoApplication.LoadLanguage(systemLanguage);
        }
        
        // Apply glow on decals
        //
        private static void ApplyGlowOnDecals()
        {
            // When the cached TracesClearlyVisible attribute converts to true, the bison, human
            // and horse base materials get glow textures and the human and horse glow materials
            // the full glow texture. Otherwise the base textures come back and both glow materials
            // fall back to the low glow textures. LoadLevel calls this on every load, so each
            // level starts with the current attribute value.
            bool bTracesClearlyVisible = Convert.ToBoolean(AttributeManager.Instance.GetCachedAttributeValue(ItemAttributeType.TracesClearlyVisible));

            if (bTracesClearlyVisible == true)
            {
                IHData.Instance.BisonMat.mainTexture = IHData.Instance.BisonGlowTex;
                IHData.Instance.HumanMat.mainTexture = IHData.Instance.HumanGlowLowTex;
                IHData.Instance.HumanGlowMat.mainTexture = IHData.Instance.HumanGlowTex;

                IHData.Instance.HorseMat.mainTexture = IHData.Instance.HorseGlowLowTex;
                IHData.Instance.HorseGlowMat.mainTexture = IHData.Instance.HorseGlowTex;

                return;
            }
            else
            {
                IHData.Instance.BisonMat.mainTexture = IHData.Instance.BisonTex;
                IHData.Instance.HumanMat.mainTexture = IHData.Instance.HumanTex;
                IHData.Instance.HumanGlowMat.mainTexture = IHData.Instance.HumanGlowLowTex;

                IHData.Instance.HorseMat.mainTexture = IHData.Instance.HorseTex;
                IHData.Instance.HorseGlowMat.mainTexture = IHData.Instance.HorseGlowLowTex;

                return;
            }
        }

        /// <summary>
        /// Called only from the static constructor. NetworkState has never been assigned at that
        /// point, because any assignment would itself first run the static constructor. It still
        /// holds its default, NotReachable, so the stored highscores are always copied in. A
        /// missing key gives 0.
        /// </summary>
        private static void LoadPreferences()
        {
            StateManager.MusicVolume = PlayerPrefs.GetFloat("KEY_MUSIC_VOLUME", 0.5f);
            StateManager.EffectsVolume = PlayerPrefs.GetFloat("KEY_EFFECT_VOLUME", 0.5f);
            // A stored Unknown, or no key at all, leaves _Language unchanged at Unknown without
            // loading a language; the constructor then falls back to the device language.
            StateManager.Language = (SystemLanguage)PlayerPrefs.GetInt("LANGUAGE", (int)SystemLanguage.Unknown);
            // Stored as 1 or 0; a missing key counts as enabled.
            StateManager.TutorialsEnabled = 1 == PlayerPrefs.GetInt("TUTORIALSENABLED", 1);

            if (StateManager.NetworkState == NetworkReachability.NotReachable)
            {
                //set the high scores from the player pref values
                StateManager.Highscores[Level.Level_01] = PlayerPrefs.GetInt("IH_SCORE_" + Level.Level_01, 0);
                StateManager.Highscores[Level.Level_02] = PlayerPrefs.GetInt("IH_SCORE_" + Level.Level_02, 0);
                StateManager.Highscores[Level.Level_03] = PlayerPrefs.GetInt("IH_SCORE_" + Level.Level_03, 0);
                StateManager.Highscores[Level.Level_04] = PlayerPrefs.GetInt("IH_SCORE_" + Level.Level_04, 0);
                StateManager.Highscores[Level.Level_05] = PlayerPrefs.GetInt("IH_SCORE_" + Level.Level_05, 0);
                StateManager.Highscores[Level.Level_06] = PlayerPrefs.GetInt("IH_SCORE_" + Level.Level_06, 0);
                StateManager.Highscores[Level.Level_07] = PlayerPrefs.GetInt("IH_SCORE_" + Level.Level_07, 0);
                StateManager.Highscores[Level.Level_08] = PlayerPrefs.GetInt("IH_SCORE_" + Level.Level_08, 0);
                StateManager.Highscores[Level.Level_09] = PlayerPrefs.GetInt("IH_SCORE_" + Level.Level_09, 0);
                StateManager.Highscores[Level.Level_10] = PlayerPrefs.GetInt("IH_SCORE_" + Level.Level_10, 0);
                StateManager.Highscores[Level.Level_11] = PlayerPrefs.GetInt("IH_SCORE_" + Level.Level_11, 0);
                StateManager.Highscores[Level.Level_12] = PlayerPrefs.GetInt("IH_SCORE_" + Level.Level_12, 0);

                StateManager.Highscores[Level.Challenge_01] = PlayerPrefs.GetInt("IH_SCORE_" + Level.Challenge_01, 0);
                StateManager.Highscores[Level.Challenge_02] = PlayerPrefs.GetInt("IH_SCORE_" + Level.Challenge_02, 0);
                StateManager.Highscores[Level.Challenge_03] = PlayerPrefs.GetInt("IH_SCORE_" + Level.Challenge_03, 0);
            }
        }

        /// <summary>
        /// Builds the LevelSucceededStates key: "IH_" plus the name in upper case, so "Level_04"
        /// becomes "IH_LEVEL_04". A null name throws NullReferenceException.
        /// </summary>
        public static string GetIHLevelName(string levelName)
        {
            string levelNameKey = "";
            levelNameKey = "IH_" + levelName.ToUpper();
            return levelNameKey;
        }

        #region In-app purchases

        private static void LoadPurchasedItems()
        {
            if (!Application.isEditor)
            {
                IAPManager.Instance.UseLogging = true;
                IAPManager.Instance.ProductListReceivedFromServer += new ProductListReceivedFromServerEventHandler(HandleIAPManagerInstanceProductListReceivedFromServer);
                IAPManager.Instance.ProductSuccessfullyPurchased += new ProductSuccessfullyPurchasedEventHandler(REFACTOR_LEGACY_TODO.HandleIAPManagerInstanceProductSuccessfullyPurchased);
                IAPManager.Instance.requestAllProductData();
            }
        }

        public static void RegisterPurchasedProduct(IAPIdentifier identifier, int quantity){
            // Written and saved at once, so the purchase record survives the app being closed
            // right after. The key is the number the product shares with its upgrade.
            PlayerPrefs.SetInt("IH_PFI_DONE_" + (int)identifier, 1);
            PlayerPrefs.Save();

            if (IAPManager.Instance.UseLogging == true)
            {
                Debug.Log("StateManager::RegisterPurchasedProduct purchased features saved: " + identifier);
            }
        }

        #endregion In-app purchases

        public static bool AdsEnabled()
        {
            return (true);
        }

        #region single events

        /// <summary>
        /// A single event counts as happened once the key "IH_EVENT_" plus the enum member's name
        /// holds a positive value. A missing key reads as 0, meaning not yet happened.
        /// </summary>
        public static bool IsEventTriggered(SingleEventContent eventToCheck)
        {
            bool singleEventAlreadyHappened = false;

            int iValue = PlayerPrefs.GetInt("IH_EVENT_" + eventToCheck, 0);
            if (iValue > 0)
            {
                singleEventAlreadyHappened = true;
            }

            return singleEventAlreadyHappened;
        }

        public static void SetEventTriggered(SingleEventContent eventToCheck)
        {
            // Saved at once, so the flag survives the app being closed right after the event.
            PlayerPrefs.SetInt("IH_EVENT_" + eventToCheck, 1);
            PlayerPrefs.Save();
        }

        #endregion single events

        #region Properties

        /// <summary>
        /// IN_GAME while a scene is played, including its in-game menu; IN_MENU otherwise.
        /// </summary>
        public static GameState State
        {
            // LoadLevelAsync sets UIType to Game for the map as well, so State reports IN_GAME
            // while the map is shown.
            get { return (_UIType == UIType.Game || _UIType == UIType.IngameMenu) ? GameState.IN_GAME : GameState.IN_MENU; }
        }

        public static UIType UIType
        {
            get { return _UIType; }

            set
            {
                // A set with the current value returns before validation, so it never throws and
                // raises no event. Undefined and values outside the enum throw
                // InvalidOperationException.
                if (value == _UIType) return;
                if (!Enum.IsDefined(typeof(UIType), value) || value == UIType.Undefined) throw new InvalidOperationException(string.Format("Cannot set ui-state to {0}", value));

                var oldUIType = _UIType;
                _UIType = value;
                // Listeners receive the old and the new type after the field has already changed.
                if (_UITypeChanged != null)
                {
                    _UITypeChanged(oldUIType, _UIType);
                }
            }
        }

       public static UIState ActiveUI
       {
           get
           {
               return _ActiveUI;
           }
           set
           {
               // Setting the current screen again returns early, so PreviousActiveUI, listeners,
               // music and asset unloading are all skipped.
               if(value == _ActiveUI)
               {
                   return;
               }
               else if (!Enum.IsDefined(typeof(UIState), value))
               {
                   throw new InvalidOperationException(string.Format("Cannot set ui-state to {0}", value));
               }

                PreviousActiveUI = _ActiveUI;

               
               UIState prev = _ActiveUI;
               _ActiveUI = value;

               // Listeners run first, then the music check, then the asset unload.
               if(_ActiveUIChanged != null)
               {
                   _ActiveUIChanged(prev, _ActiveUI);
               }

               // Entering the map starts the map music unless the previous screen was one of those
               // listed. Going from TipiMainMenu to Map keeps the current music, while going from
               // IngameHUD or SplashScreen to Map starts "IH:Sound:Map".
               if (value == UIState.Map &&
                   prev != UIState.ShieldShop &&
                   prev != UIState.OptionMenu &&
                   prev != UIState.ShopMenu &&
                   prev != UIState.TipiBeaverSkin &&
                    prev != UIState.TipiMainMenu && 
                   prev != UIState.Ranking_Main)
               {
                   MusicPlayer.Instance.playTitle("IH:Sound:Map");
               }

               // Runs on every real change of screen. The returned operation is not waited on
               // here, unlike in LeaveGameAsync.
               Resources.UnloadUnusedAssets();
           }
       }

       /// <summary>
       /// Written only by the ActiveUI setter on a real change, so it holds the screen that was
       /// active before the last change.
       /// </summary>
       public static UIState PreviousActiveUI { get; private set; }

       /// <summary>
       /// Plain holder with no change notification; nothing in this class assigns it.
       /// </summary>
       public static PlayerCharacter CurrentPlayerCharacter { get; set; }

        /// <summary>
        /// Created in the static constructor and assigned nowhere else, so it is never null after
        /// first use; the same holds for LevelStates and LevelSucceededStates.
        /// </summary>
        public static Highscores Highscores
        {
            get;
            private set;
        }

        public static LevelStates LevelStates
        {
            get;
            private set;
        }

        public static SavedLevelSucceededStates LevelSucceededStates
        {
            get;
            private set;
        }

        /// <summary>
        /// Created once in the static constructor; there is no setter.
        /// </summary>
        public static LevelRewards LevelRewards
        {
            get
            {
                return _levelRewards;
            }
        }

        #region Volumes

        public static float MusicVolume
        {
            get
            {
                return _MusicVolume;
            }

            // Every set writes and saves at once, with no clamping and no equality check, so even
            // an unchanged value causes a save; EffectsVolume follows the same pattern.
            set
            {
                _MusicVolume = value;

                PlayerPrefs.SetFloat("KEY_MUSIC_VOLUME", value);
                PlayerPrefs.Save();
            }
        }

        public static float EffectsVolume
        {
            get
            {
                return _EffectsVolume;
            }

            set
            {
                _EffectsVolume = value;

                PlayerPrefs.SetFloat("KEY_EFFECT_VOLUME", value);
                PlayerPrefs.Save();
            }
        }

        #endregion Volumes

        public static SystemLanguage Language
        {
            get { return _Language; }
            // Persists and applies the language only on a real change. Storing Unknown keeps the
            // numeric value of Unknown, which the next start reads back as "nothing chosen" and
            // replaces with the device language.
            set
            {
                if (_Language == value)
                {
                    return;
                }

                _Language = value;

                PlayerPrefs.SetInt("LANGUAGE", (int)value);
                PlayerPrefs.Save();
                EvoApplication.LoadLanguage(value);
            }
        }

        public static bool TutorialsEnabled
        {
            get
            {
                return _TutorialsEnabled;
            }

            // Same pattern as Language: only on change, stored as 1 or 0, saved, then listeners
            // get the new value.
            set
            {
                if (value == _TutorialsEnabled)
                    return;

                _TutorialsEnabled = value;

                int kvValue = 0;
                if (value)
                    kvValue = 1;

                PlayerPrefs.SetInt("TUTORIALSENABLED", kvValue);
                PlayerPrefs.Save();

                if (_TutorialsEnabledStateChanged != null)
                    _TutorialsEnabledStateChanged(_TutorialsEnabled);
            }
        }

        /// <summary>
        /// Built once from TutorialLibrary.Tutorials by the field initializer; TutorialsEnabled
        /// does not touch this instance.
        /// </summary>
        public static TutorialManager TutorialManager
        {
            get { return _tutorialManager; }
        }

        /// <summary>
        /// GameEnabled and UseDummyOpponents are plain auto-properties, false until assigned and
        /// never persisted.
        /// </summary>
        public static bool GameEnabled{get;set;}

        public static bool UseDummyOpponents { get; set; }

        #endregion Properties

        /// <summary>
        /// Notifies listeners that the player's character hit a friendly object
        /// </summary>
        /// <param name="hitObject">Object who player did friendly fire</param>
        public static void SetFriendlyFire(GameObject hitObject)
        {
            // Without subscribers the call does nothing.
            if (_FriendlyFire != null)
            {
                _FriendlyFire(hitObject);
            }
        }

        private static bool DoDeblockNextLevel(LevelID currentLevelID)
        {
            return (true);
        }

        /// <summary>
        /// Raised by LeaveLevel on every won finish of a level; LevelCompletedFirstTime is the
        /// variant raised only on the first win.
        /// </summary>
        public static event Action<Level> LevelCompleted
        {
            add
            {
                _LevelCompleted = (Action<Level>)Delegate.Combine(_LevelCompleted, value);
            }
            remove
            {
                _LevelCompleted = (Action<Level>)Delegate.Remove(_LevelCompleted, value);
            }
        }

        public static void LeaveLevel(bool finished, bool failed)
        {

            // Reset here so the smell-sense count from this level does not carry into the next
            // one.
            NPCSmellSense.FoeInDistanceOfCount = 0;
            QuestTextPlayer.Instance.Stop();
            // Requires a GameObject named "UI" with a UIContainer in the scene; if none exists,
            // GetComponent on the null result throws.
            GameObject.Find("UI").GetComponent<Lanvovio.Mobile.UI.UIContainer>().enabled = true;

            // Any of these buttons may be missing, and the null checks below then skip its reset.
            IHButton hitZonesButton = UIContext.Instance.GetComponent<IHButton>("VisHit");

            UIContext.Instance.GetComponent<IHButton>("VisSense");

            IHButton invisButton = UIContext.Instance.GetComponent<IHButton>("hideuibutton");
            IHButton mountButton = UIContext.Instance.GetComponent<IHButton>("mountbutton");

            REFACTOR_LEGACY_TODO.CombatMode = false;
            if (hitZonesButton != null)
            {

                // Reset the visual hit button 
                foreach (BehaviourBase beh in hitZonesButton.Behaviours)
                {
                    if (beh is VisualizeHitZonesBehaviour)
                    {
                        ((VisualizeHitZonesBehaviour)beh).resetButton();
                    }
                }
            }

            if (mountButton != null)
            {
                // Reset the mount button 
                foreach (BehaviourBase beh in mountButton.Behaviours)
                {
                    if (beh is HorseMountBehaviour)
                    {
                        ((HorseMountBehaviour)beh).resetButton();
                    }
                }
            }

            if (invisButton != null)
            {
                // Reset the invisible / visible button 
                foreach (BehaviourBase beh in invisButton.Behaviours)
                {
                    if (beh is GUIInvisibleBehaviour)
                    {
                        ((GUIInvisibleBehaviour)beh).resetButton();
                    }
                }
            }

            // Raycast input stays off until LoadLevelAsync turns it back on after the next load.
            RaycastListener.Instance.Active = false;

            bool bIsDemoEnd = false;
            // Only a finish without failure counts as a win. With finished and failed both true,
            // only the loss is recorded below, and navigation still goes to highscores except on
            // region levels.
            if (finished && !failed)
            {
                Level compLevel = StateManager.LevelStates.Level;
                int compLevelPts = StateManager.LevelStates.Points;

                // The score ID is "IH_" plus the LevelID name as declared, e.g. "IH_Level_04".
                // This differs from the upper-case key that GetIHLevelName builds for
                // LevelSucceededStates.
                Social.ReportScore(compLevelPts, "IH_" + compLevel.LevelID, pointsReported);
                // The win record carries the full point breakdown; loss and quit records below
                // send null instead.
                IHWebserviceManager.Instance.InsertMissionData(compLevel.LevelID, MissionState.Won,
                    new IHWebserviceManager.LevelStateData()
                    {
                        LevelID = compLevel.LevelID,
                        missionState = MissionState.Won,
                        FeatherPoints = StateManager.LevelStates.FeatherPoints,
                        HuntPoints = StateManager.LevelStates.HuntPoints,
                        MiscPoints = StateManager.LevelStates.MiscPoints,
                        TrackPoints = StateManager.LevelStates.TrackPoints,
                        TimerPoints = StateManager.LevelStates.TimerPoints,
                        BestLevelPoints = StateManager.LevelStates.Points
                    });

                if (_LevelCompleted != null)
                {
                    _LevelCompleted(compLevel);
                }
                
                // Only the even levels from Level_04 to Level_12 unlock an avatar item; every
                // other level unlocks nothing here.
                switch (compLevel.LevelID)
                {
                    case LevelID.Level_04:
                        //unlock pants (level 1)
                        IHWebserviceManager.Instance.Inventory.AddUnlockedItem("avatar_a_pants_all_11_01");
                        break;
                    case LevelID.Level_06:
                        //unlock pinny (level 1)
                        IHWebserviceManager.Instance.Inventory.AddUnlockedItem("avatar_a_pinny_all_11_01");	
                        break;
                    case LevelID.Level_08:
                        //unlock shield (level 1)
                        IHWebserviceManager.Instance.Inventory.AddUnlockedItem("avatar_a_shield_all_10_01");
                        break;
                    case LevelID.Level_10:
                        //unlock shoulderskin (level 1)
                        IHWebserviceManager.Instance.Inventory.AddUnlockedItem("avatar_a_shoulder_all_11_01");
                        break;
                    case LevelID.Level_12:
                        //unlock war-shirt (level 1)
                        IHWebserviceManager.Instance.Inventory.AddUnlockedItem("avatar_a_warshirt_all_11_01");
                        break;
                }
                


                // Stores this run's points under the level; no comparison with the earlier value
                // is made in this method.
                Highscores[compLevel] = compLevelPts;

                // True only when the demo build finishes Level_10; navigation below then stops at
                // the demo end screen.
                bIsDemoEnd = (REFACTOR_LEGACY_TODO.IsDemoVersion && compLevel.LevelID == LevelID.Level_10) ? true : false;

                Debug.Log("STATEMANGER: Checking if level was completed for first time...");
                // This must be read before the write below sets it to true. Otherwise the
                // first-completion event could never fire. For LevelID.Level_04 the key is
                // "IH_LEVEL_04".
                if(LevelSucceededStates[StateManager.GetIHLevelName(compLevel.LevelID.ToString())] == false)
                {
                    Debug.Log("STATEMANGER: Level  "+compLevel.LevelID +"was completed for first time!");
                    Action<Level> completedCallback = _LevelCompletedFirstTime;
                    if (completedCallback != null)
                    {
                        completedCallback(compLevel);
                    }
                }
                LevelSucceededStates[StateManager.GetIHLevelName(compLevel.LevelID.ToString())] = true;

                //check first killed animal, evasion, level feather, and ACh achievements.

                List<KeyValuePair<AchievementIdentifier, double>> achievements = new List<KeyValuePair<AchievementIdentifier, double>>();
                
                //first kill
                AchievementIdentifier achi1Id = AchievementIdentifier.Unspecified;
                // Only these levels carry a hunt achievement. Other levels leave achi1Id
                // Unspecified, and then nothing is submitted or shown.
                if (compLevel.LevelID == LevelID.Level_01)
                    achi1Id = AchievementIdentifier.HuntRabbit;
                else if (compLevel.LevelID == LevelID.Level_03)
                    achi1Id = AchievementIdentifier.HuntElch;
                else if (compLevel.LevelID == LevelID.Level_06)
                {
                    //check feather level achi
                    if (!AchievementManager.Instance.IsAchievementComplete(AchievementIdentifier.FeatherTutor0) && StateManager.LevelStates.Feathers == 5)
                        achievements.Add(new KeyValuePair<AchievementIdentifier, double>(AchievementIdentifier.FeatherTutor0, 100));
                    
                    achi1Id = AchievementIdentifier.HuntBeaver;
                }
                else if (compLevel.LevelID == LevelID.Level_07)
                    achi1Id = AchievementIdentifier.HuntBear;
                else if (compLevel.LevelID == LevelID.Level_08)
                    achi1Id = AchievementIdentifier.HuntMoose;
                else if (compLevel.LevelID == LevelID.Level_09)
                    achi1Id = AchievementIdentifier.HuntBison;
                else if (compLevel.LevelID == LevelID.Level_10)
                    achi1Id = AchievementIdentifier.HuntWolf;
                else if (compLevel.LevelID == LevelID.Level_11)
                    achi1Id = AchievementIdentifier.HuntLion;
                else if (compLevel.LevelID == LevelID.Level_12)
                    achi1Id = AchievementIdentifier.HuntRhino;

                // Level_06's feather achievement is only submitted because HuntBeaver makes
                // achi1Id specified; levels without a hunt achievement skip this block entirely.
                if (achi1Id != AchievementIdentifier.Unspecified)
                { 
                    if (!AchievementManager.Instance.IsAchievementComplete(achi1Id))
                    {
                        achievements.Add(new KeyValuePair<AchievementIdentifier, double>(achi1Id, 100));
                    }

                    // The list is submitted even when it is empty: replaying Level_01 after
                    // HuntRabbit is complete sends an empty list and opens no window.
                    AchievementManager.Instance.AddAchievementsProgress(achievements);

                    foreach (var achievement in achievements)
                    {
                        // Each achievement added in this run gets a window on the highscores
                        // container, which is shown after the level is left.
                        UIContext.Instance.GetComponent<UIStateContainer>("IH:Highscores").AddChild(new AchievementWindow(achievement.Key.ToString()));
                    }
                }
            }

            // Failure and not finishing are checked separately, so a call with finished false and
            // failed true records both Lost and Quit.
            if (failed)
            {
                IHWebserviceManager.Instance.InsertMissionData(LevelStates.Level.LevelID, MissionState.Lost, null);
                LevelStates.Failed = true;
            }

            if (!finished)
            {
                IHWebserviceManager.Instance.InsertMissionData(LevelStates.Level.LevelID, MissionState.Quit, null);
            }

            if (finished)
            {
                // The demo end screen replaces all other navigation, so this return comes before
                // the build and file-name checks below.
                if (bIsDemoEnd)
                {
                    TouchManager.Instance.StartCoroutine(LeaveGameAsync(UIState.DemoEndScreen));
                    return;
                }
            }

            // The LevelID as an integer; below it is used only in offline mode, to choose between
            // the shop and the ranking.
            int curLevelGoToHighscore = (int)LevelStates.Level.LevelID;            

            // Light and demo builds always return through the splash screen: highscores after a
            // finish, the shop otherwise.
            if (REFACTOR_LEGACY_TODO.IsLightVersion || REFACTOR_LEGACY_TODO.IsDemoVersion)
            {
                UIState UINextState = (finished) ? (UIState.Highscores) : (UIState.ShopMenu);
                TouchManager.Instance.StartCoroutine(LeaveGameAsync(UINextState));
            }
            else if (LevelStates.Level.LevelFileName.StartsWith("IH_Challenge"))
            {
                // Challenge level files go to highscores whether or not they were finished.
                TouchManager.Instance.StartCoroutine(LeaveGameAsync(UIState.Highscores));
            }
            else if (LevelStates.Level.LevelFileName.StartsWith("IH_Region"))
            {
                // Region files reload the map directly instead of passing through the splash
                // screen; LoadLevel keeps the UI state and sends no mission record for the map.
                LoadLevel(Level.Map);
                EvoApplication.TriggerLevelLeft();
            }
            else
            {
                // The switch has only a default case, so every remaining level takes this path.
                switch (curLevelGoToHighscore)
                {
                    //All level manually!
                    default:
                        {
                            // Online, a finish shows highscores and anything else reloads the map,
                            // and TriggerLevelLeft runs in both cases. Offline, TriggerLevelLeft
                            // is not called.
                            if (false == IHWebserviceManager.Instance.IsOfflineMode)
                            {
                                if (finished)
                                {
                                    TouchManager.Instance.StartCoroutine(LeaveGameAsync(UIState.Highscores));
                                }
                                else
                                {
                                    LoadLevel(Level.Map);
                                }

                                EvoApplication.TriggerLevelLeft();
                            }
                            else
                            {
                                // Offline quits choose by LevelID value: one casting to 3 opens
                                // the shop, one casting to 7 opens Ranking_Main; any finish opens
                                // highscores.
                                UIState UINextState = (finished) ? (UIState.Highscores) : ((curLevelGoToHighscore <= 5) ? (UIState.ShopMenu) : (UIState.Ranking_Main));
                                TouchManager.Instance.StartCoroutine(LeaveGameAsync(UINextState));
                            }
                        } break;
                }
            }
        }

        private static void GiveUserRewards(int newFeatherCnt, int prevFeatherCnt)
        {
            if ((newFeatherCnt - prevFeatherCnt) <= 0)
                return;
            //give item awards
            for (int i = newFeatherCnt; i > prevFeatherCnt; i--)
            {
                if (i < 1)
                    break;
                if(i > 5)
                    return;
                ResourceType rt = ResourceType.Eyeball;
                switch (i)
                {
                    case 1:
                        rt = ResourceType.Eyeball;
                        break;
                    case 2:
                        rt = ResourceType.EyeTurkey;
                        break;
                    case 3:
                        rt = ResourceType.Rattlesnake;
                        break;
                    case 4:
                        rt = ResourceType.Eagle;
                        break;
                    case 5:
                        rt = ResourceType.Golem;
                        break;
                }

                ResourceManager.Instance.AddResource(rt, 5);
            
            }
        }

        /// <summary>
        /// Callback for Social.ReportScore in LeaveLevel; it only logs whether the report
        /// succeeded.
        /// </summary>
        public static void pointsReported(bool reported)
        {
            Debug.Log("points reported: " + reported);
        }

        public static void RestartLevel()
        {
            // A failure while leaving is logged and swallowed so the reload below still runs.
            try
            {
                EvoApplication.TriggerLevelLeft();
            }
            catch (Exception)
            {
                Debug.LogError("STATEMANAGER: Error while leaving level");
            }
            // The reload keeps the registered animation events. For a level other than the map it
            // also resets ActiveUI and sends a new Started record.
            StateManager.LoadLevel(LevelStates.Level, false);
        }

        #region Level Loading/Leaving

        public static void LoadLevel(Level level, bool clearAnimationEvents = true)
        {

            // LoadLevel returns at once; the scene load itself runs in LoadLevelAsync as a
            // coroutine on TouchManager.
            LevelStartedStamp = Time.time;

            if (level == null)
                throw new ArgumentNullException("level");

            // Passing false keeps the animation events already registered, as RestartLevel does.
            if(clearAnimationEvents)
            IHData.ClearAnimEvents();
            ApplyGlowOnDecals();

            REFACTOR_LEGACY_TODO.CombatMode = false;
            // Loads of the map keep the current UI state until the map is loaded and send no
            // mission record. Every other level first resets the UI to Undefined and records the
            // start.
            if(level != Level.Map)
                ActiveUI = UIState.Undefined;

            if(level != Level.Map)
                IHWebserviceManager.Instance.InsertMissionData(level.LevelID, MissionState.Started, null);

            TouchManager.Instance.StartCoroutine(LoadLevelAsync(level));
        }

        /// <summary>
        /// A lighter path than LoadLevel(Level.Map): no LevelLoading, LevelLoaded or DataLoading
        /// events, no UI type or screen change, no glow refresh and no clearing of info items. The
        /// caller learns of completion only through mapLoaded.
        /// </summary>
        public static void LoadMap(Action mapLoaded)
        {
            Level level = Level.Map;
            
            if (level == null)
                throw new ArgumentNullException("level");

            REFACTOR_LEGACY_TODO.CombatMode = false;

            TouchManager.Instance.StartCoroutine(LoadMapAsync(mapLoaded));
        }

        private static IEnumerator LoadMapAsync(Action mapLoaded)
        {
            Level level = Level.Map;
            // In the editor the synchronous Application.LoadLevel is used without yielding;
            // elsewhere the coroutine waits on the async operation before calling back. A null
            // callback is skipped in both cases.
            if (Application.isEditor)
            {
                Application.LoadLevel(level);
                if (mapLoaded != null)
                    mapLoaded();
            }
            else
            {
                AsyncOperation async = Application.LoadLevelAsync(level);
                yield return async;

                if (mapLoaded != null)
                    mapLoaded();
            }
        }

        /// <summary>
        /// Runs any caller-supplied enumerable as a coroutine, wrapped in DataLoading and
        /// DataLoaded with the given tag. Both arguments are checked before anything starts.
        /// </summary>
        public static void Load(IEnumerable coroutine, string type)
        {
            if (coroutine == null) throw new ArgumentNullException("coroutine");
            if (type == null) throw new ArgumentNullException("type");

            TouchManager.Instance.StartCoroutine(LoadAsync(coroutine, type));
        }

        /// <summary>
        /// Backed by _LevelChanging; LoadLevelAsync raises it first, before DataLoading and before
        /// the scene load.
        /// </summary>
        public static event Action<Level> LevelLoading
        {
            add { _LevelChanging = (Action<Level>)Delegate.Combine(_LevelChanging, value); }
            remove { _LevelChanging = (Action<Level>)Delegate.Remove(_LevelChanging, value); }
        }

        /// <summary>
        /// Raised after the scene load and DataLoaded, but before UIType and ActiveUI switch, so
        /// listeners still see the previous screen.
        /// </summary>
        public static event Action<Level> LevelLoaded
        {
            add { _LevelLoaded = (Action<Level>)Delegate.Combine(_LevelLoaded, value); }
            remove { _LevelLoaded = (Action<Level>)Delegate.Remove(_LevelLoaded, value); }
        }

        /// <summary>
        /// Raised by LeaveLevel only when the succeeded flag for the level is still false, before
        /// the flag is written.
        /// </summary>
        public static event Action<Level> LevelCompletedFirstTime
        {
            add { _LevelCompletedFirstTime = (Action<Level>)Delegate.Combine(_LevelCompletedFirstTime, value); }
            remove { _LevelCompletedFirstTime = (Action<Level>)Delegate.Remove(_LevelCompletedFirstTime, value); }
        }

        public static event ChangeHandler<UIType> UITypeChanged
        {
            add { _UITypeChanged = (ChangeHandler<UIType>)Delegate.Combine(_UITypeChanged, value); }
            remove { _UITypeChanged = (ChangeHandler<UIType>)Delegate.Remove(_UITypeChanged, value); }
        }
        
        public static event ChangeHandler<UIState> ActiveUIChanged
        {
            add { _ActiveUIChanged = (ChangeHandler<UIState>)Delegate.Combine(_ActiveUIChanged, value); }
            remove { _ActiveUIChanged = (ChangeHandler<UIState>)Delegate.Remove(_ActiveUIChanged, value); }
        }

        #endregion Loading/Leaving collections

        /// <summary>
        /// Backing delegates for the custom event accessors above; the code that raises them copies
        /// each to a local first.
        /// </summary>
        private static Action<Level> _LevelLoaded;
        private static Action<Level> _LevelChanging;
        private static Action<Level> _LevelCompletedFirstTime;
        private static Action<Level> _LevelCompleted;

        /// <summary>
        /// The set ignores duplicates, but the event fires on every call: registering the same item
        /// twice with the default points notifies listeners twice with 50 each time.
        /// </summary>
        public static void RegisterInfoItem(ItemInfo item, int points = 50)
        {
            _InfoItems.Add(item);
            if (_InfoItemRegistered != null)
                _InfoItemRegistered(item, points); // normal IH_Info : 50 P
        }

        #region --- Checheing methods ---

        public static bool ItemRegistered(IH_ItemType type)
        {
            // Compares each stored item by == with ItemLibrary.GetItem(type), calling GetItem once
            // per element. An empty set, e.g. right after a level load, gives false.
            return _InfoItems.Any(x => x == ItemLibrary.GetItem(type));
        }

        #endregion --- Checheing methods ---

        public static event Action<GameObject> FriendlyFire
        {
            add { _FriendlyFire = (Action<GameObject>)Delegate.Combine(_FriendlyFire, value); }
            remove { _FriendlyFire = (Action<GameObject>)Delegate.Remove(_FriendlyFire, value); }
        }
        public static event Action<ItemInfo, int> InfoItemRegistered
        {
            add { _InfoItemRegistered = (Action<ItemInfo, int>)Delegate.Combine(_InfoItemRegistered, value); }
            remove { _InfoItemRegistered = (Action<ItemInfo, int>)Delegate.Remove(_InfoItemRegistered, value); }
        }

        public static event Action<bool> TutorialsEnabledStateChanged
        {
            add { _TutorialsEnabledStateChanged = (Action<bool>)Delegate.Combine(_TutorialsEnabledStateChanged, value); }
            remove { _TutorialsEnabledStateChanged = (Action<bool>)Delegate.Remove(_TutorialsEnabledStateChanged, value); }
        }
        /// <summary>
        /// Raised only from the AreSensesActive setter on a real change, with the new value.
        /// </summary>
        public static event Action<bool> OnSensesActiveStateChanged
        {
            add { _SensesActiveStateChanged = (Action<bool>)Delegate.Combine(_SensesActiveStateChanged, value); }
            remove { _SensesActiveStateChanged = (Action<bool>)Delegate.Remove(_SensesActiveStateChanged, value); }
        }

        #region --- Code-Quality ---

        #region --- Events ---

        /// <summary>
        /// Raised by LoadLevelAsync, LeaveGameAsync and LoadAsync with their type tag; DataLoaded
        /// follows once the same work is done.
        /// </summary>
        public static event Action<string> DataLoading
        {
            add
            {
                _DataLoading = (Action<string>)Delegate.Combine(_DataLoading, value);
            }
            remove
            {
                _DataLoading = (Action<string>)Delegate.Remove(_DataLoading, value);
            }
        }
        
        private static Action<string> _DataLoading;
        private static Action<string> _DataLoaded;
        private static Action<ItemInfo, int> _InfoItemRegistered;
        private static Action<GameObject> _FriendlyFire;
        private static ChangeHandler<UIType> _UITypeChanged;
        private static ChangeHandler<UIState> _ActiveUIChanged;
        private static Action<bool> _TutorialsEnabledStateChanged;
        private static Action<bool> _SensesActiveStateChanged;

        public static event Action<string> DataLoaded
        {
            add
            {
                _DataLoaded = (Action<string>)Delegate.Combine(_DataLoaded, value);
            }
            remove
            {
                _DataLoaded = (Action<string>)Delegate.Remove(_DataLoaded, value);
            }
        }

        #endregion --- Events ---

        private static IEnumerator LoadLevelAsync(Level level)
        {
            // Copying to a local means an unsubscribe between the null check and the call cannot
            // leave a null delegate to invoke.
            Action<Level> changing = _LevelChanging;
            if (changing != null)
                changing(level);

            OnDataLoading(LEVEL_LOADING);

            // Cleared before the new scene loads, so items from the previous level never count in
            // the next one.
            _InfoItems.Clear();

            // In the editor the synchronous Application.LoadLevel is used and this coroutine does
            // not yield for it.
            if (Application.isEditor)
            {
                Application.LoadLevel(level);
            }
            else
            {
                AsyncOperation async = Application.LoadLevelAsync(level);
                yield return async;
            }

            OnDataLoaded(LEVEL_LOADING);

            // The sense button is reset after every load except Level_01, including loads of the
            // map.
            if (level != Level.Level_01)
            {
                IHButton senseButton = UIContext.Instance.GetComponent<IHButton>("VisSense");
                if (senseButton != null)
                {
                    // Reset the visual sense button 
                    foreach (BehaviourBase beh in senseButton.Behaviours)
                    {
                        if (beh is VisualizeSensesBehaviour)
                        {
                            ((VisualizeSensesBehaviour)beh).resetButton();
                        }
                    }
                }
            }

            Action<Level> loaded = _LevelLoaded;
            if (loaded != null)
                loaded(level);

            GameObject gameObject = GameObject.Find("TERRAIN_0");

            // Set to Game for every level, the map included, before the screen switches.
            StateManager.UIType = UIType.Game;
            // The loaded level's screen: the map's, or the HUD of a running level.
            ActiveUI = level == Level.Map ? UIState.Map : UIState.IngameHUD;
            // Input comes back on and time runs at normal speed, undoing the raycast switch-off in
            // LeaveLevel and any pause.
            RaycastListener.Instance.Active = true;
            Time.timeScale = 1;
        }

        private static IEnumerator LeaveGameAsync(UIState state)
        {
            // Showing the splash screen first hides the return to the menus; through the ActiveUI
            // setter it also starts an asset unload.
            ActiveUI = UIState.SplashScreen;
            // Reset so a game paused through timeScale does not stay frozen once the menus are
            // shown.
            Time.timeScale = 1;

            OnDataLoading(LEAVE_GAME);

            // Every value the background loader yields is yielded on, so its loading runs step by
            // step inside this coroutine.
            IEnumerable menuBackgroundLoading = MenuBackground.Instance.Load();
            foreach (var x in menuBackgroundLoading)
                yield return x;

            // Waits until unused assets are unloaded before forcing a garbage collection, then
            // DataLoaded is raised and the target screen shown.
            AsyncOperation op = Resources.UnloadUnusedAssets();
            yield return op;


            System.GC.Collect();
            OnDataLoaded(LEAVE_GAME);

            ActiveUI = state;
        }

        private static IEnumerator LoadAsync(IEnumerable coroutine, string type)
        {
            // DataLoaded is raised only if the caller's enumerable runs to its end; an exception
            // inside it stops the coroutine before that call.
            OnDataLoading(type);

            foreach (var x in coroutine)
                yield return x;

            OnDataLoaded(type);
        }

        public static void SetMenuRenderSettings()
        {
            // Setting the RenderSettings prepares the lobby in various ways
            RenderSettings.fog = true;
            RenderSettings.fogColor = new Color(0.466666667f, 0.494117647f, 0.552941176f);
            RenderSettings.fogStartDistance = 2600;
            RenderSettings.fogEndDistance = 14700;
            RenderSettings.ambientLight = new Color(0.552941176f, 0.556862745f, 0.603921569f);
            RenderSettings.fogMode = FogMode.Linear;
        }

        private static void OnDataLoading(string type)
        {
            // Local copy for the same reason as in LoadLevelAsync; OnDataLoaded does likewise.
            var e = _DataLoading;
            if (e != null)
                e(type);
        }

        private static void OnDataLoaded(string type)
        {
            var e = _DataLoaded;
            if (e != null)
                e(type);
        }

        #region In-app purchases

        private static void HandleIAPManagerInstanceProductListReceivedFromServer()
        {
            for (int i = 1; i < 6; i++)
            {
                int BuySuccessFull = PlayerPrefs.GetInt("IH_PFI_DONE_" + i, 0);
                if ( BuySuccessFull > 0)
                {
                    IAPIdentifier id = (IAPIdentifier)BuySuccessFull;
                    Debug.Log("StateManager::LoadPurchasedItems already purchased features: " + id);
                }
            }

            PlayerPrefs.Save();
        }
        #endregion In-app purchases

        #endregion --- Code-Quality ---

        #region Levelselection dil-icon callback
        public static void HandleLevelSucceededStateChanged()
        {
            // Wired to LevelSucceededStateChanged in the static constructor, and does nothing
            // while AllLevelsFreeToPlay is true, its default.
            if (AllLevelsFreeToPlay == false)
            {
                if (REFACTOR_LEGACY_TODO._LevelButtons != null)
                {
                    foreach (LevelButton selectButton in REFACTOR_LEGACY_TODO._LevelButtons)
                    {
                        if (selectButton != null)
                        {
                            // The button's Level string is used as the key as-is. A button is
                            // enabled after a win only if this string equals the key LeaveLevel
                            // wrote, such as "IH_LEVEL_04".
                            string imageName = selectButton.Level;
                            bool imageBroken = StateManager.LevelSucceededStates[imageName];
                            selectButton.IsDisabled = !imageBroken;
                        }
                    }
                }
            }
        }
        #endregion Levelselection dil-icon callback
        

        public static void HandleConnectionTimedOut(string message)
        {
            // Only logs a warning; no retry or state change follows.
            Debug.LogWarning("HandleConnectionTimeout>> "+message);
        }

        public static string PromoCode
        {
            get { return promoCode; }
            set { promoCode = value; }
        }

        /// <summary>
        /// Auto-property that stays at its default, NotReachable, until assigned; LoadPreferences
        /// reads it to decide whether to copy the stored highscores.
        /// </summary>
        public static NetworkReachability NetworkState
        {
            get;
            set;
        }


        public static string GetTextWithoutBOM(TextAsset textAsset)
        {
            MemoryStream memoryStream = new MemoryStream(textAsset.bytes);
            // With byte-order-mark detection the reader picks UTF-8, UTF-16 or UTF-32 from the
            // mark and leaves the mark out of the text; without a mark it reads UTF-8. A null
            // asset throws NullReferenceException.
            StreamReader reader = new StreamReader(memoryStream, true);
            string text = reader.ReadToEnd();
            reader.Close();
            memoryStream.Close();
            return text;
        }
    }
}
