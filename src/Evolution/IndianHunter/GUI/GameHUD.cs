/*
 * Persistent component that builds the game's UI from an XML layout and keeps the UI camera's
 * audio listener in step with the active UI state. Awake keeps the object alive across scene loads
 * and registers a debug logger. It hands the rest of setup to the preloader as a callback. That
 * callback subscribes to StateManager.ActiveUIChanged, picks one of three layouts by build flags,
 * loads it through LoadUI, and resets the UI state. The event handler only records the newest
 * state; Update compares it with the last applied one and switches the listener once per change.
 */
using System.IO;

using UnityEngine;

using Lanvovio.Mobile;
using Lanvovio.Mobile.UI;
using Evolution.IndianHunter.GUI.Behaviours;
using Evolution.IndianHunter.GUI.Controls;
using Evolution.Components.Character.Items;
using Evolution.Common;
using Evolution.IndianHunter.GUI.Utilities;
using Evolution.IndianHunter.Quests;
using Evolution.IndianHunter.Preloader;

namespace Evolution.IndianHunter.GUI {
	[AddComponentMenu("! EVO !/UI/Hud")]
	[RequireComponent(typeof(UIContainer))]
	public class GameHUD : MonoBehaviour
    {
        public delegate void WeaponChanged(WeaponInfo SelectedWeapon);

        /// <summary>
        /// The UIContainer on this object, which RequireComponent guarantees; it receives the
        /// parsed layout and is then handed to the menu background as its UI parent.
        /// </summary>
        private UIContainer _Container;

		//States we need to know.
		private UIState _LastState;
        /// <summary>
        /// _RequiredState is written by the ActiveUIChanged handler and _LastState by Update; both
        /// start at the enum's default value, so nothing is toggled until the handler stores a
        /// different state.
        /// </summary>
        private UIState _RequiredState;

        private float ScreenWidth;
        private float ScreenHeight;

		#region Singleton Unity callbacks
		
		/// <summary>
		/// Applies a state change on the next frame after it arrives rather than inside the event
		/// handler; if several changes arrive within one frame, only the last one is applied.
		/// </summary>
		private void Update() {

            if (_RequiredState != _LastState)
            {
                _LastState = _RequiredState;

                // fix audiolistener thing
                var cam = Preloader.Preloader.UIMainCamera;
                // _LastState has already been updated above, so when the UI camera is null this
                // change is skipped and not retried until the state changes again.
                if (cam != null) {
                    // The listener is disabled only for IngameHUD and enabled for every other
                    // state: a switch to IngameHUD sets enabled to false, and a later switch to
                    // Undefined sets it back to true. The camera must carry an AudioListener,
                    // since the GetComponent result is used directly.
                    cam.GetComponent<AudioListener>().enabled = _LastState != UIState.IngameHUD;
                }
            }
		}

        /// <summary>
        /// Only stores the new state; the old state is ignored, and the audio work waits for
        /// Update.
        /// </summary>
        private void HandleActiveUIChanged(UIState oldActiveUi, UIState newActiveUi)
        {
            _RequiredState = newActiveUi;       
        }

        /// <summary>
        /// Reads the named layout from Resources as a TextAsset and feeds its bytes to the
        /// container's XML loader. The loader gets a callback that maps each name the layout may
        /// use to the control or behaviour type to build for it.
        /// </summary>
        private void LoadUI(string name)
        {
            Debug.Log("Loading UI");

            _Container = GetComponent<UIContainer>();

            // With the empty prefix the path is just the name, so LoadUI("UI") loads the resource
            // called UI. The resource must exist and be a text asset; otherwise the as-cast yields
            // null and reading bytes throws.
            var res = Resources.Load(GetResourcePrefix() + name);
            TextAsset textAsset = res as TextAsset;

            // The byte stream lives only for the LoadXml call; the using block disposes it when
            // that call returns.
            using (var stream = new MemoryStream(textAsset.bytes))
            {
                // The strings passed to RegisterType are the names the layout refers to. Most
                // equal the class name, but IHButton is registered as Button and IHTextBlock as
                // TextBlock, so renaming a class or a registration string must stay consistent
                // with the layout files.
                _Container.LoadXml(stream, parser =>
                                    {
                                        parser.RegisterType<SceneChangeBehaviour>("SceneChangeBehaviour");
                                        parser.RegisterType<PaidSceneChangeBehaviour>("PaidSceneChangeBehaviour");
                                        parser.RegisterType<SceneRestartBehaviour>("SceneRestartBehaviour");
                                        parser.RegisterType<MenuChangeBehaviour>("MenuChangeBehaviour");
                                        parser.RegisterType<PreviousUIStateBehaviour>("PreviousUIStateBehaviour");
                                        parser.RegisterType<PointDisplayBehaviour>("PointDisplayBehaviour");
                                        parser.RegisterType<ShootTrailBehaviour>("ShootTrailBehaviour");
                                        parser.RegisterType<ClickSoundBehaviour>("ClickSoundBehaviour");
                                        parser.RegisterType<LeaveGameBehaviour>("LeaveGameBehaviour");
                                        parser.RegisterType<MenuSoundBehaviour>("MenuSoundBehaviour");
                                        parser.RegisterType<QuitHighscoreBehaviour>("QuitHighscoreBehaviour");
                                        parser.RegisterType<LanguageSelectionBehaviour>("LanguageSelectionBehaviour");
                                        parser.RegisterType<Behaviours.WeaponContextBehaviour>("WeaponContextBehaviour"); // not the global MonoBehaviour of that name
                                        parser.RegisterType<TimerBehaviour>("TimerBehaviour");
                                        parser.RegisterType<ChallengeTimerBehaviour>("ChallengeTimerBehaviour");
                                        parser.RegisterType<PurchaseGameUpgradeBehavior>("PurchaseGameUpgradeBehavior");
                                        parser.RegisterType<PurchaseManagementBehavior>("PurchaseManagementBehavior");
                                        parser.RegisterType<VisualizeHitZonesBehaviour>("VisualizeHitZonesBehaviour");
                                        parser.RegisterType<VisualizeSensesBehaviour>("VisualizeSensesBehaviour");
                                        parser.RegisterType<ShowHighscoreBehaviour>("ShowHighscoreBehaviour");
                                        parser.RegisterType<InactiveBehaviour>("InactiveBehaviour");
                                        parser.RegisterType<GUIInvisibleBehaviour>("GUIInvisibleBehaviour");
                                        parser.RegisterType<ThrowDistanceBehaviour>("ThrowDistanceBehaviour");
                                        parser.RegisterType<CombatModeTextureBehaviour>("CombatModeTextureBehaviour");
                                        parser.RegisterType<CloseIngameMenuBehaviour>("CloseIngameMenuBehaviour");
                                        parser.RegisterType<ShootBehaviour>("ShootBehaviour");
                                        parser.RegisterType<OpenShopLinkBehaviour>("OpenShopLinkBehaviour");
                                        parser.RegisterType<OpenLinkBehaviour>("OpenLinkBehaviour");
                                        parser.RegisterType<ActivateMissionGoalsBehaviour>("ActivateMissionGoalsBehaviour");
                                        parser.RegisterType<HorseMountBehaviour>("HorseMountBehaviour");
                                        parser.RegisterType<ValidateCodeBehaviour>("ValidateCodeBehaviour");
                                        parser.RegisterType<PurchaseWeaponBehaviour>("PurchaseWeaponBehaviour");
                                        parser.RegisterType<LexiconButtonBehaviour>("LexiconButtonBehaviour");
                                        parser.RegisterType<LexiconImageBehaviour>("LexiconImageBehaviour");
                                        parser.RegisterType<LexiconTextBlockBehaviour>("LexiconTextBlockBehaviour");
                                        parser.RegisterType<NextDifficultyBehaviour>("NextDifficultyBehaviour");
                                        parser.RegisterType<PreviousDifficultyBehaviour>("PreviousDifficultyBehaviour");
                                        parser.RegisterType<SwitchDisplayedContentBehaviour>("SwitchDisplayedContentBehaviour");
                                        parser.RegisterType<TriggerSpiritGuideBehaviour>("TriggerSpiritGuideBehaviour");
                                        parser.RegisterType<InputTextField>("InputTextField");
                                        parser.RegisterType<TextField>("TextField");
                                        parser.RegisterType<IHLoginButtonBehaviour>("IHLoginButtonBehaviour");
                                        parser.RegisterType<IHGuestLoginButtonBehaviour>("IHGuestLoginButtonBehaviour");
                                        parser.RegisterType<IHRegisterButtonBehaviour>("IHRegisterButtonBehaviour");
                                        parser.RegisterType<LoggedInBehaviour>("LoggedInBehaviour");
                                        parser.RegisterType<LogOutBehaviour>("LogOutBehaviour");
                                        parser.RegisterType<ChallengeHighscoreInfoBox>("ChallengeHighscoreInfoBox");
                                        parser.RegisterType<RankingBox>("RankingBox");
                                        parser.RegisterType<TurnOffPanelBehaviour>("TurnOffPanelBehaviour");
                                        parser.RegisterType<PasswordTextField>("PasswordTextField");
                                        parser.RegisterType<CheckDatabaseConnection>("CheckDatabaseConnection");
                                        parser.RegisterType<IHTryConnectBehaviour>("IHTryConnectBehaviour");
                                        parser.RegisterType<SelectClanBehaviour>("SelectClanBehaviour");
                                        parser.RegisterType<ScalableContainer>("ScalableContainer");
                                        parser.RegisterType<MultiTextBlock>("MultiTextBlock");
                                        // Registered under the plain name Button, so layout
                                        // entries named Button produce IHButton, the type that
                                        // button behaviours such as PreviousUIStateBehaviour and
                                        // SceneRestartBehaviour attach to.
                                        parser.RegisterType<IHButton>("Button");
                                        parser.RegisterType<ProgressButton>("ProgressButton");
                                        parser.RegisterType<LexiconButton>("LexiconButton");
                                        parser.RegisterType<AnimatedButton>("AnimatedButton");
                                        parser.RegisterType<Panel>("Panel");
                                        parser.RegisterType<CameraTouchZone>("CameraTouchZone");
                                        parser.RegisterType<UIStateContainer>("UIStateContainer");
                                        parser.RegisterType<QuestStateDisplay>("QuestStateDisplay");
                                        parser.RegisterType<LevelButton>("LevelButton");
                                        parser.RegisterType<PaidLevelButton>("PaidLevelButton");
                                        parser.RegisterType<ShopButton>("ShopButton");
                                        parser.RegisterType<LoadingScreen>("LoadingScreen");
                                        parser.RegisterType<IHTextBlock>("TextBlock");
                                        parser.RegisterType<ShootSwipe>("ShootSwipe");
                                        parser.RegisterType<HighscoreContainer>("HighscoreContainer");
                                        parser.RegisterType<Slider>("Slider");
                                        parser.RegisterType<ItemInfoBox>("ItemInfoBox");
                                        parser.RegisterType<ComboBox>("ComboBox");
                                        parser.RegisterType<LanguageComboBox>("LanguageComboBox");
                                        parser.RegisterType<ProgressBar>("ProgressBar");
                                        parser.RegisterType<SelectedWeaponButton>("SelectedWeaponButton");
                                        parser.RegisterType<ItemBuildInterface>("ItemBuildInterface");
                                        parser.RegisterType<Tutorial>("Tutorial");
                                        parser.RegisterType<TutorialToggle>("TutorialToggle");
                                        parser.RegisterType<MissionGoalsDisplay>("MissionGoalsDisplay");
                                        parser.RegisterType<ScrollableContainer>("ScrollableContainer");
                                        parser.RegisterType<WeaponShopButton>("WeaponShopButton");
                                        parser.RegisterType<SoundTrack>("SoundTrack");
                                        parser.RegisterType<SoundSetting>("SoundSetting");
                                        parser.RegisterType<LevelSettings>("LevelSettings");
                                        parser.RegisterType<TutorialInfo>("TutorialInfo");
                                        // Types the code expects in the layout (by name or behaviour) that were never registered.
                                        parser.RegisterType<ToggleIngameMenuBehaviour>("ToggleIngameMenuBehaviour");
                                        parser.RegisterType<IngameMenuBehaviour>("IngameMenuBehaviour");
                                        parser.RegisterType<Image>("Image");
                                        // Qualified with the Controls namespace, so the Joystick
                                        // entry is bound to that namespace's type.
                                        parser.RegisterType<Controls.Joystick>("Joystick");
                                        parser.RegisterType<SneakBar>("SneakBar");
                                        parser.RegisterType<WeaponTrailButton>("WeaponTrailButton");
                                        parser.RegisterType<HighscoreInfoBox>("HighscoreInfoBox");
                                        parser.RegisterType<ChangeVolumeBehaviour>("ChangeVolumeBehaviour");
                                        parser.RegisterType<LeaveLevelBehaviour>("LeaveLevelBehaviour");
                                        parser.RegisterType<ShowAchievementBehaviour>("ShowAchievementBehaviour");
                                        parser.RegisterType<CombatModeToggleBehaviour>("CombatModeToggleBehaviour");
                                    }, _Container);
            }
        }
		
		/// <summary>
		/// Runs once per HUD instance. The UI is not built here but in the callback given to the
		/// preloader; only the debug logger below is registered immediately.
		/// </summary>
		private void Awake() {
			Debug.Log("GameHUD Awakes");
			// Keeps the HUD and its container across scene loads, so the same UI object survives
			// level changes and restarts.
			GameObject.DontDestroyOnLoad(transform.gameObject);
			_Container = GetComponent<UIContainer>();
            Debug.Log("Invoking UI Load into Preloader");
			// Inside this callback the steps run in the order written: render settings, event
			// subscription, layout load, background parenting, then state reset.
			Preloader.Preloader.Invoke(() =>
			{    
                Debug.Log("Setting Menu Render Settings");
                StateManager.SetMenuRenderSettings();
				
                // Subscribed before ActiveUI is assigned below, so the HUD is already listening
                // when that assignment takes place.
                StateManager.ActiveUIChanged += HandleActiveUIChanged;
                
                Debug.Log("Chosing UIXML");
                // The flags are checked in order, so a build with both the demo and light flags
                // gets the free-version layout, and a build with neither gets UI.
                if (REFACTOR_LEGACY_TODO.IsDemoVersion) {
                    LoadUI("UI_FreeVersion");
                } else if (REFACTOR_LEGACY_TODO.IsLightVersion) {
                    LoadUI("UI_Lightversion");
                } else {
                    LoadUI("UI");
                }
				// Set only after LoadUI, so the menu background receives a container that already
				// holds the loaded layout.
				Preloader.MenuBackground.Instance.UIParent = _Container;
                StateManager.UIType = UIType.UI;
                // Resets the active UI to Undefined once the layout and the UI type are in place.
                StateManager.ActiveUI = UIState.Undefined;

                // Called last, after the UI exists and the state has been reset.
                StateManager.HandleLevelSucceededStateChanged();
			});
            
            // Registered directly in Awake, outside the preloader callback. Each action on the
            // DEBUG channel is logged with its Name, Sender, State and Tag, and the State value is
            // printed under the label Stage.
            EvoApplication.ActionChannels["DEBUG"].Add((p) =>
                Debug.Log(string.Format("[Action-Log Name:{0} Sender:{1} Stage:{2} Tag:{3}]",
                                        p.Name, p.Sender, p.State, p.Tag)));
		}
        #endregion

        #region String Functions       
        /// <summary>
        /// Always returns an empty string, so LoadUI uses the bare layout name as the Resources
        /// path.
        /// </summary>
        private string GetResourcePrefix() {
            string resource_prefix = "";
            return resource_prefix;
        }
        #endregion
    }
}
