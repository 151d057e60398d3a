using System;
using System.Collections.Generic;
using Evolution.IndianHunter;
using Evolution.IndianHunter.GUI;
using Evolution.Messages;
using UnityEngine;

using static Host.CampScenes;

namespace Host
{
	/// <summary>
	/// The prefabs of 006's NGUI screens (issue 11) as their files would hold them: the game's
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
			EngineHost.RegisterPrefab("Prefabs/UI/StatItem", StatItem);
			EngineHost.RegisterPrefab("Prefabs/UI/StatSelection", StatSelection);
			EngineHost.RegisterPrefab("Prefabs/UI/MessageCell", () => MessageCell("MessageCell", typeof(MessageViewController)));
			EngineHost.RegisterPrefab("Prefabs/UI/CombatMessage", CombatMessage);
			EngineHost.RegisterPrefab("Prefabs/UI/NewMessagePopup", NewMessagePopup);
		}

		/// <summary>
		/// What a menu scene adds to the camp UI (CampScenes.AddCampUI): the back button on its
		/// background, the inbox button, the new-message popups over the map and a
		/// map button that opens the first region's level popup.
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

			var open = Child(root, "Region_01LevelButton", typeof(BoxCollider), typeof(OpenPopup)).GetComponent<OpenPopup>();
			open.myPrefab = Load("Prefabs/UI/LevelPopup");
			open.levelToOpen = Evolution.IndianHunter.Types.LevelID.Region_01;
			return root;
		}

		/// <summary>
		/// The options screen as the menu scene holds it: a state container without a prefab shows
		/// its children on OptionMenu. Localized labels, the language buttons with their outline,
		/// the volume sliders and the graphics quality list.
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

		/// <summary>An opponent's window: it slides in with its name, feathers, rank and portrait.</summary>
		static GameObject EnemyWindow()
		{
			var window = Root("EnemyWindow");
			window.AddComponent<TweenPosition>().enabled = false;
			var view = window.AddComponent<EnemyWindowBehaviour>();
			view.FeatherOds = Label(window, "Feathers");
			view.PlayerName = Label(window, "Name");
			view.OverAllPoints = Label(window, "Rank");
			view.Portrait = Child(window, "Portrait", typeof(UITexture)).GetComponent<UITexture>();
			return window;
		}

		/// <summary>The opponent list of a duel, opened on the level challenged on.</summary>
		static GameObject ChallengeMode()
		{
			var popup = Root("ChallengeMode");
			popup.AddComponent<UIPanel>();
			popup.AddComponent<ChallengeModeBehaviour>().EnemyWindow = Load("Prefabs/UI/EnemyWindow");
			return popup;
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
			stats.ConfirmButton = Child(popup, "ConfirmButton", typeof(BoxCollider), typeof(UIButton)).GetComponent<UIButton>();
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
