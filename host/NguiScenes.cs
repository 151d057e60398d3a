using System;
using System.Collections.Generic;
using Evolution.IndianHunter;
using Evolution.IndianHunter.GUI;
using Evolution.IndianHunter.Types;
using Evolution.IndianHunter.Web;
using Evolution.Messages;
using UnityEngine;
using Object = UnityEngine.Object;

using static Host.CampScenes;

namespace Host
{
	/// <summary>
	/// The prefabs of the NGUI screens as their files would hold them: the game's
	/// controllers with the widgets they bind. A button's method is what its onClick binding calls
	/// (the host's `call`/`send`).
	/// </summary>
	public static class NguiScenes
	{
		public static void Register()
		{
			EngineHost.RegisterPrefab("Prefabs/UI/LevelPopup", LevelPopup);
			EngineHost.RegisterPrefab("Prefabs/UI/LevelStats", LevelStats);
			EngineHost.RegisterPrefab("Prefabs/UI/Messages", Messages);
			EngineHost.RegisterPrefab("Prefabs/UI/ChallengeScene", ChallengeScene);
			EngineHost.RegisterPrefab("Prefabs/UI/EnemyWindow", EnemyWindow);
			EngineHost.RegisterPrefab("Prefabs/UI/ChallengeMode", ChallengeMode);
			EngineHost.RegisterPrefab("Prefabs/UI/ChallengeDisplay", ChallengeDisplay);
			EngineHost.RegisterPrefab("Prefabs/UI/StatItem", StatItem);
			// Under the state's name, as its container asks for it (StatSelectionScreen, or its alias
			// MAIN_SUCCESS_POPUP).
			EngineHost.RegisterPrefab("Prefabs/UI/States/" + UIState.StatSelectionScreen, StatSelection);
			EngineHost.RegisterPrefab("Prefabs/UI/MessageCell", () => MessageCell("MessageCell", typeof(MessageViewController)));
			EngineHost.RegisterPrefab("Prefabs/UI/CombatMessage", CombatMessage);
			EngineHost.RegisterPrefab("Prefabs/UI/NewMessagePopup", NewMessagePopup);
			EngineHost.RegisterPrefab("Prefabs/UI/States/ForgotPasswordMenu", ForgotPassword);
			EngineHost.RegisterPrefab("Prefabs/UI/States/ChangePassword", ChangePassword);
			EngineHost.RegisterPrefab("Prefabs/UI/States/Profile", Profile);
			EngineHost.RegisterPrefab("Prefabs/UI/States/Highscores", Highscores);
			EngineHost.RegisterPrefab("Prefabs/UI/States/InGameMenu", InGameMenu);
			EngineHost.RegisterPrefab("Prefabs/UI/UseConsumableDialogue", UseConsumableDialogue);
			EngineHost.RegisterPrefab("Prefabs/UI/States/ChallengeResultScreen", ChallengeResultScreen);
			EngineHost.RegisterPrefab("Prefabs/UI/ChallengeResultScene", ChallengeResultScene);
			LevelScenes.Built += level => AddLevelUI();
			// The host's own scene of the menu screens (the game shows them over its map).
			EngineHost.RegisterScene("NguiMenu", () => AddMenuUI(CampScenes.AddCampUI()));
			// IN_Main as Scenes builds it, with the NGUI screens that live for the whole game.
			EngineHost.RegisterScene("IN_Main", () => { Scenes.BuildMain(); AddMainUI(); });
		}

		static void AddContainers(GameObject root, params UIState[] states)
		{
			foreach (UIState state in states)
			{
				var container = Child(root, "IH:" + state).AddComponent<StateContainer>();
				container.State = state;
				container.StatePrefabPath = state.ToString();
			}
		}

		/// <summary>
		/// IN_Main's NGUI root, kept across loads: the end-of-level summary, shown over the menu
		/// background once a level is left, and the overlay the connection view on the web-service
		/// manager (WebServiceViewController) shows while the client tries again.
		/// </summary>
		static void AddMainUI()
		{
			var root = new GameObject("NGUI Root (Main)", typeof(UIPanel));
			Object.DontDestroyOnLoad(root);
			AddContainers(root, UIState.Highscores);
			var overlay = Child(root, "TimeoutOverlay", typeof(UIPanel));
			overlay.SetActive(false);
			IHWebserviceManager.Instance.gameObject.AddComponent<WebServiceViewController>().TimeoutOverlay = overlay.transform;
		}

		/// <summary>
		/// What a story level or a region holds of the NGUI screens: the pause menu, and the HUD
		/// with its pause button and the continue button that leaves the level (in a story level
		/// once it is done).
		/// </summary>
		internal static void AddLevelUI()
		{
			var root = new GameObject("NGUI Root (Level)", typeof(UIPanel));
			AddContainers(root, UIState.InGameMenu);
			var hud = Child(root, "InGameHUD");
			hud.SetActive(false);
			var view = hud.AddComponent<InGameHUDViewController>();
			view.SpiritAnimal = Child(hud, "SpiritAnimal", typeof(UITexture));
			view.MissionGoal = Child(hud, "MissionGoal", typeof(UILabel));
			view.Points = Child(hud, "Points", typeof(UILabel));
			view.Timer = Child(hud, "Timer", typeof(UILabel));
			view.ContinueJourney = Child(hud, "ContinueJourney", typeof(UIButton));
			EventDelegate.Add(view.ContinueJourney.GetComponent<UIButton>().onClick, view.OnLeaveLevel);
			Child(hud, "PauseButton", typeof(SwitchMenuBehaviour)).GetComponent<SwitchMenuBehaviour>().StateToSwitchTo = UIState.InGameMenu;
			hud.SetActive(true);
		}

		/// <summary>The end-of-level summary: Chayton's picture, the feather row and the resources won.</summary>
		static GameObject Highscores()
		{
			var screen = Root("Highscores");
			screen.AddComponent<UIPanel>();
			var summary = screen.AddComponent<HighscoreViewController>();
			summary.Chayton = Child(screen, "Chayton", typeof(UITexture)).GetComponent<UITexture>();
			summary.FeatherTex = (Texture2D)Resources.Load("UI/Feather", typeof(Texture2D));
			summary.Feathers = Child(screen, "Feathers", typeof(UIGrid)).GetComponent<UIGrid>();
			summary.ResourcePanel = Child(screen, "ResourcePanel");
			return screen;
		}

		/// <summary>The pause menu: its controller and the animal-senses button it swaps.</summary>
		static GameObject InGameMenu()
		{
			var menu = Root("InGameMenu");
			menu.AddComponent<UIPanel>();
			var view = menu.AddComponent<InGameMenuViewController>();
			view.AnimalSensesButton = Child(menu, "AnimalSensesButton", typeof(UITexture), typeof(BoxCollider)).GetComponent<UITexture>();
			view.AnimalSensesActiveTexture = (Texture)Resources.Load("UI/Buttons/senses_on", typeof(Texture));
			view.AnimalSensesInActiveTexture = (Texture)Resources.Load("UI/Buttons/senses_off", typeof(Texture));
			return menu;
		}

		static UIInput TextInput(GameObject parent, string name)
		{
			var input = Child(parent, name, typeof(BoxCollider), typeof(UIInput)).GetComponent<UIInput>();
			input.label = Label(input.gameObject, "Text");
			return input;
		}

		/// <summary>The forgotten-password screen: the mail field and the link label.</summary>
		static GameObject ForgotPassword()
		{
			var screen = Root("ForgotPasswordMenu");
			screen.AddComponent<UIPanel>();
			var view = screen.AddComponent<ForgotPasswortController>();
			view.MailInput = TextInput(screen, "MailInput");
			view.LinkLabel = Label(screen, "LinkLabel");
			return screen;
		}

		/// <summary>The change-password screen: the old password and the new one twice.</summary>
		static GameObject ChangePassword()
		{
			var screen = Root("ChangePassword");
			screen.AddComponent<UIPanel>();
			var view = screen.AddComponent<ChangePasswordController>();
			view.oldPass = TextInput(screen, "OldPassword");
			view.newPass = TextInput(screen, "NewPassword");
			view.newPassRepeat = TextInput(screen, "NewPasswordRepeat");
			return screen;
		}

		/// <summary>The player's profile panel: name, feathers and the rank picture.</summary>
		static GameObject Profile()
		{
			var panel = Root("Profile");
			panel.AddComponent<UIPanel>();
			var view = panel.AddComponent<PlayerInfoViewController>();
			view.Name = Label(panel, "Name");
			view.Feathers = Label(panel, "Feathers");
			view.PlayerImage = Child(panel, "PlayerImage", typeof(UITexture)).GetComponent<UITexture>();
			return panel;
		}

		/// <summary>
		/// What a menu scene adds to the camp UI (CampScenes.AddCampUI): the back button on its
		/// background, the inbox button, the new-message popups over the map, the options, the
		/// containers of the account screens, the profile, the duel's stat selection and its result
		/// with the buttons that switch to the first three, and a map button that opens the first
		/// region's level popup.
		/// </summary>
		public static GameObject AddMenuUI(GameObject root)
		{
			var background = Child(root, "BackButtonBackground", typeof(UITexture));
			var back = Child(background, "BackButton", typeof(UITexture), typeof(BoxCollider), typeof(BackButton)).GetComponent<BackButton>();
			back.BackTexture = (Texture)Resources.Load("UI/Buttons/back", typeof(Texture));
			back.OptionTexture = (Texture)Resources.Load("UI/Buttons/options", typeof(Texture));

			// The inbox opens over the map (its list finds the message manager by tag).
			IHMessageManager.Instance.gameObject.tag = "MessageManager";
			Child(root, "InboxButton", typeof(BoxCollider), typeof(OpenPopup)).GetComponent<OpenPopup>().myPrefab = Load("Prefabs/UI/Messages");

			var display = Child(root, "NewMessages");
			display.SetActive(false);
			var manager = display.AddComponent<IHMessageDisplayManager>();
			manager.MessageAnchor = display;
			manager.MessageManager = IHMessageManager.Instance;
			manager.MessageTypeToPrefabMapper = new Dictionary<MessageType, GameObject>();
			foreach (MessageType type in Enum.GetValues(typeof(MessageType)))
				manager.MessageTypeToPrefabMapper[type] = Load("Prefabs/UI/NewMessagePopup");
			display.SetActive(true);

			AddOptions(root);
			AddContainers(root, UIState.ForgotPasswordMenu, UIState.ChangePassword, UIState.Profile, UIState.ChallengeResultScreen, UIState.StatSelectionScreen);
			foreach (UIState state in new[] { UIState.Profile, UIState.ChangePassword, UIState.ForgotPasswordMenu })
				Child(root, state + "Button", typeof(BoxCollider), typeof(SwitchMenuBehaviour)).GetComponent<SwitchMenuBehaviour>().StateToSwitchTo = state;

			var open = Child(root, "Region_01LevelButton", typeof(BoxCollider), typeof(OpenPopup)).GetComponent<OpenPopup>();
			open.myPrefab = Load("Prefabs/UI/LevelPopup");
			open.levelToOpen = Evolution.IndianHunter.Types.LevelID.Region_01;
			return root;
		}

		/// <summary>
		/// The options screen as the menu scene holds it: a state container without a prefab shows
		/// its children on OptionMenu. Localized labels, the language buttons with their outline,
		/// the volume and camera sensitivity sliders, the social links and the graphics quality list.
		/// </summary>
		static void AddOptions(GameObject root)
		{
			var container = Child(root, "IH:OptionMenu");
			var options = Child(container, "Options", typeof(UIPanel));
			options.SetActive(false);
			container.AddComponent<StateContainer>().State = UIState.OptionMenu;
			foreach (var volume in new[] { UIChangeVolumeBehaviour.Target.Music, UIChangeVolumeBehaviour.Target.Effects })
			{
				string name = volume == UIChangeVolumeBehaviour.Target.Music ? "MUSIC" : "EFFECTS";
				Child(options, volume + "Label", typeof(UILabel), typeof(IHTextBehaviour)).GetComponent<IHTextBehaviour>().Key = "IH_OPTIONS_" + name;
				var slider = Child(options, volume + "Slider", typeof(BoxCollider), typeof(UISlider));
				var change = slider.AddComponent<UIChangeVolumeBehaviour>();
				change.slider = slider.GetComponent<UISlider>();
				change.target = volume;
			}
			foreach (SystemLanguage language in new[] { SystemLanguage.English, SystemLanguage.German })
			{
				var button = Child(options, language + "Button", typeof(BoxCollider));
				var change = button.AddComponent<ChangeLanguageBehaviour>();
				change.language = language;
				change.outline = Child(button, "Outline", typeof(UISprite));
			}
			var sensitivity = Child(options, "SensitivitySlider", typeof(BoxCollider), typeof(UISlider));
			sensitivity.AddComponent<ChangeCameraSensitivity>().Slider = sensitivity.GetComponent<UISlider>();
			Child(options, "SocialLinks", typeof(SocialLinks));
			Child(options, "QualityLabel", typeof(UILabel), typeof(IHTextBehaviour)).GetComponent<IHTextBehaviour>().Key = "IH_OPTIONS_QUALITY";
			var quality = Child(options, "Quality", typeof(BoxCollider), typeof(UIPopupList));
			var list = quality.GetComponent<UIPopupList>();
			list.items.AddRange(new[] { "IH_QUALITY_LOW", "IH_QUALITY_MEDIUM", "IH_QUALITY_HIGH" });
			quality.AddComponent<SelectGraphicsQuality>().popupList = list;
		}

		/// <summary>The level popup: its controller and the play button that loads the level.</summary>
		static GameObject LevelPopup()
		{
			var popup = Root("LevelPopup");
			popup.AddComponent<UIPanel>();
			popup.AddComponent<LevelPopupViewController>().LevelStatsPrefab = Load("Prefabs/UI/LevelStats");
			Child(popup, "PlayButton", typeof(BoxCollider), typeof(ButtonLoadSceneBehaviour));
			return popup;
		}

		/// <summary>The best-run stats of a level, with a feather per feather won.</summary>
		static GameObject LevelStats()
		{
			var popup = Root("LevelStats");
			popup.AddComponent<UIPanel>();
			var stats = popup.AddComponent<LevelStatsViewController>();
			stats.FeatherTexturePath = "UI/Feather";
			stats.Feathers = Child(popup, "Feathers", typeof(UIGrid)).GetComponent<UIGrid>();
			return popup;
		}

		/// <summary>An opponent's window: it slides in with its name, feathers, rank, portrait and attack button.</summary>
		static GameObject EnemyWindow()
		{
			var window = Root("EnemyWindow");
			window.AddComponent<TweenPosition>().enabled = false;
			var view = window.AddComponent<EnemyWindowBehaviour>();
			view.FeatherOds = Label(window, "Feathers");
			view.PlayerName = Label(window, "Name");
			view.OverAllPoints = Label(window, "Rank");
			view.Portrait = Child(window, "Portrait", typeof(UITexture)).GetComponent<UITexture>();
			Child(window, "AttackButton", typeof(BoxCollider), typeof(AttackButtonBehaviour));
			return window;
		}

		/// <summary>The opponent list of a duel, opened on the level challenged on.</summary>
		static GameObject ChallengeMode()
		{
			var popup = Root("ChallengeMode");
			popup.AddComponent<UIPanel>();
			var list = popup.AddComponent<ChallengeModeBehaviour>();
			list.EnemyWindow = Load("Prefabs/UI/EnemyWindow");
			list.UseConsumbaleDialoguePrefab = Load("Prefabs/UI/UseConsumableDialogue");
			list.ChallengePrefab = Load("Prefabs/UI/ChallengeDisplay");
			return popup;
		}

		/// <summary>The duel shown over the opponent list (found by its tag): both names, both fighters with their clips, a row per skill.</summary>
		static GameObject ChallengeDisplay()
		{
			var popup = Root("ChallengeDisplay");
			popup.tag = "ChallengeDisplayManager";
			popup.AddComponent<UIPanel>();
			var view = popup.AddComponent<ChallengeDisplayManager>();
			view.PlayerNameLabel = Label(popup, "PlayerName");
			view.EnemyNameLabel = Label(popup, "EnemyName");
			view.PlayerController = Fighter(popup, "Player");
			view.EnemyController = Fighter(popup, "Enemy");
			view.SkillDisplayBehaviours = new List<SkillDisplayBehaviour>();
			for (int i = 0; i < 5; i++)
				view.SkillDisplayBehaviours.Add(Child(popup, "Skill" + i, typeof(SkillDisplayBehaviour)).GetComponent<SkillDisplayBehaviour>());
			return popup;
		}

		static Evolution.IndianHunter.Character.Player.ChallengePlayerController Fighter(GameObject parent, string name)
		{
			var fighter = Child(parent, name, typeof(Animation), typeof(Evolution.IndianHunter.Character.Player.ChallengePlayerController));
			foreach (string clip in new[] { "IdleA", "Jump", "Spirit_call", "GestureA", "IdleB" })
				fighter.animation.AddClip(new AnimationClip { name = clip, length = 1f }, clip);
			return fighter.GetComponent<Evolution.IndianHunter.Character.Player.ChallengePlayerController>();
		}

		/// <summary>The question before a duel: a reroll potion for new stats (yes) or the duel as it stands (no).</summary>
		static GameObject UseConsumableDialogue()
		{
			var popup = Root("UseConsumableDialogue");
			popup.AddComponent<UIPanel>();
			var dialogue = popup.AddComponent<UseConsumbaleDialogueBehaviour>();
			dialogue.dialogueLabel = Label(popup, "Dialogue");
			dialogue.iconDescriptionLabel = Label(popup, "IconDescription");
			Message(Child(popup, "YesButton", typeof(UIButton)), popup, "OnYes");
			Message(Child(popup, "NoButton", typeof(UIButton)), popup, "OnNo");
			return popup;
		}

		/// <summary>
		/// The duel's result screen (found by its tag): both names, a row per skill compared, each
		/// side's feathers won, the contestants popup and the won/lost box, over the duel's stage.
		/// </summary>
		static GameObject ChallengeResultScreen()
		{
			var screen = Root("ChallengeResultScreen");
			screen.tag = "ChallengeResultScreen";
			screen.AddComponent<UIPanel>();
			var result = screen.AddComponent<ChallengeResultScreenViewController>();
			result.playerNameLabel = Label(screen, "PlayerName");
			result.opponentNameLabel = Label(screen, "OpponentName");
			result.skillDisplayBehaviours = new SkillDisplayBehaviour[5];
			for (int i = 0; i < result.skillDisplayBehaviours.Length; i++)
			{
				result.skillDisplayBehaviours[i] = Child(screen, "Skill" + i, typeof(SkillDisplayBehaviour)).GetComponent<SkillDisplayBehaviour>();
				result.skillDisplayBehaviours[i].gameObject.SetActive(false);
			}
			result.playerFeathers = Child(screen, "PlayerFeathers", typeof(UIGrid)).GetComponent<UIGrid>();
			result.opponentFeathers = Child(screen, "OpponentFeathers", typeof(UIGrid)).GetComponent<UIGrid>();
			result.featherPrefab = Child(screen, "Feather", typeof(UITexture));
			result.featherPrefab.GetComponent<UITexture>().mainTexture = (Texture)Resources.Load("UI/Feather", typeof(Texture));
			result.featherPrefab.SetActive(false);
			result.contestantsPopup = Child(screen, "ContestantsPopup", typeof(UILabel));
			result.contestantsPopup.SetActive(false);
			result.messageBox = Child(screen, "MessageBox", typeof(Evolution.IndianHunter.GUI_Classes.MessageBoxController));
			result.messageBox.SetActive(false);
			result.scenePrefabName = "ChallengeResultScene";
			return screen;
		}

		/// <summary>The duel's stage with its two fighters: player on the left, opponent on the right, each with a target.</summary>
		static GameObject ChallengeResultScene()
		{
			var scene = Root("ChallengeResultScene");
			var view = scene.AddComponent<ChallengeSceneViewController>();
			foreach (bool left in new[] { true, false })
			{
				var side = Child(scene, left ? "LeftChar" : "RightChar");
				side.transform.localPosition = new Vector3(left ? -3f : 3f, 0f, 0f);
				var indian = Child(side, "Indian", typeof(Evolution.IndianHunter.Character.Player.ChallengePlayerController));
				foreach (var bone in new[] { "Bone_Lf_Hand_Att", "Bone_Rt_Hand_Att" })
					Child(indian, bone);
				indian.AddComponent<PlayerCharacterMotor>().Settings = new CharacterMotorSettings { MoveSpeed = 4.5f, TurnSpeed = 10f, TurnSpeedBackwards = 5f, AccelerationDamping = 5f, JumpHeight = 1f };
				var fighter = indian.AddComponent<PlayerCharacterExtensions>();
				fighter.Items = new IH_ItemType[0];
				fighter.Prefabs = new GameObject[0];
				// What each fires at: a point at the other fighter.
				var target = Child(scene, left ? "PlayerTarget" : "OpponentTarget").transform;
				target.localPosition = new Vector3(left ? 3f : -3f, 1f, 0f);
				if (left)
				{
					view.playerController = indian.GetComponent<Evolution.IndianHunter.Character.Player.ChallengePlayerController>();
					view.playerAnimator = indian.GetComponent<Animator>();
					view.player = fighter;
					view.playerTarget = target;
				}
				else
				{
					view.opponentController = indian.GetComponent<Evolution.IndianHunter.Character.Player.ChallengePlayerController>();
					view.opponentAnimator = indian.GetComponent<Animator>();
					view.opponent = fighter;
					view.opponentTarget = target;
				}
			}
			return scene;
		}

		/// <summary>The duel's stage: the player on the left, the opponent on the right, each dressed.</summary>
		static GameObject ChallengeScene()
		{
			var scene = Root("ChallengeScene");
			foreach (string side in new[] { "LeftChar", "RightChar" })
				Child(Child(scene, side), "Indian", typeof(Evolution.IndianHunter.Character.Player.ChallengePlayerController));
			return scene;
		}

		static GameObject StatItem()
		{
			var item = Root("StatItem");
			item.AddComponent<UITexture>();
			item.AddComponent<UIButton>();
			item.AddComponent<StatItemBehaviour>();
			return item;
		}

		/// <summary>The stat selection of a duel: a table of stats, the reroll and confirm buttons.</summary>
		static GameObject StatSelection()
		{
			var popup = Root("StatSelection");
			popup.AddComponent<UIPanel>();
			var view = Child(popup, "Stats");
			view.AddComponent<UITable>();
			var stats = view.AddComponent<StatSelectionViewController>();
			stats.ItemPrefab = Load("Prefabs/UI/StatItem");
			stats.scenePrefab = Load("Prefabs/UI/ChallengeScene");
			stats.ConfirmButton = Message(Child(popup, "ConfirmButton", typeof(UIButton)), view, "OnConfirmSelection").GetComponent<UIButton>();
			Message(Child(popup, "RerollButton", typeof(UIButton)), view, "OnReroll");
			stats.PlayerLabel = Label(popup, "PlayerName");
			stats.OpponentLabel = Label(popup, "OpponentName");
			return popup;
		}

		/// <summary>The inbox: a grid of message cells (newest first) and the detail view beside it.</summary>
		static GameObject Messages()
		{
			var screen = Root("Messages");
			screen.AddComponent<UIPanel>();
			var list = screen.AddComponent<MessagesViewController>();
			var grid = Child(screen, "MessageGrid", typeof(UIGrid));
			list.grid = grid.GetComponent<UIGrid>();
			list.grid.arrangement = UIGrid.Arrangement.Vertical;
			list.grid.cellHeight = 60;
			list.UIGridTransform = grid.transform;
			list.MessagePrefab = Load("Prefabs/UI/MessageCell");
			list.MessageViewTransform = Child(screen, "MessageView").transform;
			list.CombatMessagePrefab = Load("Prefabs/UI/CombatMessage");
			return screen;
		}

		static GameObject MessageCell(string name, Type controller)
		{
			var cell = Root(name);
			cell.AddComponent<BoxCollider>();
			cell.AddComponent(controller);
			return cell;
		}

		/// <summary>The detail of a combat message: its texts and the grid of resources won or lost.</summary>
		static GameObject CombatMessage()
		{
			var view = MessageCell("CombatMessage", typeof(CombatMessageViewController));
			var combat = view.GetComponent<CombatMessageViewController>();
			combat.ResourceGrid = Child(view, "ResourceGrid", typeof(UIGrid)).GetComponent<UIGrid>();
			combat.ResourceDataCellPrefab = Load("Prefabs/UI/ResourceCell");
			return view;
		}

		static GameObject NewMessagePopup()
		{
			var popup = Root("NewMessagePopup");
			popup.AddComponent<UITexture>();
			popup.AddComponent<BoxCollider>();
			popup.AddComponent<MessageBehaviour>();
			return popup;
		}
	}
}
