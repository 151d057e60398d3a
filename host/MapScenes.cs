using Evolution.IndianHunter;
using Evolution.IndianHunter.GUI;
using Evolution.IndianHunter.Types;
using UnityEngine;

using static Host.CampScenes;

namespace Host
{
	/// <summary>
	/// The map scene (IH_Map) as its file would hold it for the NGUI map and tutorials: the
	/// level buttons with their highlights, the first-time-on-map sender, the mission goal and the
	/// tutorial popups. The NGUI root with the camp and menu screens is CampScenes'/NguiScenes'.
	/// A button's method is what its onClick binding calls (the host's `call`/`send`); the markers
	/// are tapped through the map's camera. Also the developers' scene of the debug and film
	/// helpers (DebugTools), which the game never loads, and the film's bison in level 9.
	/// </summary>
	public static class MapScenes
	{
		/// <summary>The TUTORIAL actions that open a tutorial popup on the map.</summary>
		static readonly string[] MapInfoboxes = { "DISPLAY_MAP_INFOBOX", "DISPLAY_REGION_INFOBOX", "DISPLAY_MULTIPLAYER_INFOBOX" };

		public static void Register()
		{
			EngineHost.RegisterScene(Level.Map.LevelFileName, BuildMap);
			EngineHost.RegisterPrefab("Prefabs/MapHighlight", () => Root("MapHighlight"));
			EngineHost.RegisterPrefab("Prefabs/UI/Tutorial_ButtonHighlight", ButtonHighlight);
			EngineHost.RegisterPrefab("Prefabs/UI/Tutorials/Tutorial_Popup", TutorialPopup);
			EngineHost.RegisterPrefab("Prefabs/UI/RegionLevelPopup", RegionLevelPopup);
			EngineHost.RegisterScene("DebugTools", BuildDebugTools);
			LevelScenes.Built += FilmSet;
			EngineHost.RegisterPrefab("Prefabs/UI/LogEntryCell", LogEntryCell);
		}

		/// <summary>
		/// The map: the camp's NGUI root with the menu screens (new-message popups, inbox, options), a button per story level (each after the one before), the regions after level 2,
		/// the first challenge after level 2 once multiplayer is unlocked; the multiplayer button that
		/// opens the opponent list, with its radar camera; the tutorial highlights on the first level,
		/// the first region and the multiplayer button.
		/// </summary>
		public static void BuildMap()
		{
			NguiScenes.AddMenuUI(AddCampUI());
			new GameObject("MainMenuMap", typeof(MainMenuMap));
			// The map's camera looks along +z onto the markers (before it, the NGUI root behind it);
			// its UICamera sends a tapped marker OnClick.
			new GameObject("MapCamera", typeof(Camera), typeof(UICamera)).transform.position = new Vector3(0, 0, 80);
			var buttons = new GameObject("LevelButtons");
			for (LevelID level = LevelID.Level_01; level <= LevelID.Level_12; level++)
				LevelButton(buttons, level, level - 1, "Prefabs/UI/LevelPopup");
			for (LevelID level = LevelID.Region_01; level <= LevelID.Region_03; level++)
				LevelButton(buttons, level, LevelID.Level_02, "Prefabs/UI/RegionLevelPopup");
			LevelButton(buttons, LevelID.Challenge_01, LevelID.Level_02, "Prefabs/UI/LevelPopup", "IH_MULTIPLAYER_UNLOCKED");
			MapHighlight(buttons.transform.Find("Level_01MapButton").gameObject, "LEVEL_01");
			MapHighlight(buttons.transform.Find("Region_01MapButton").gameObject, "REGION_01");
			var multiplayer = new GameObject("MultiplayerButton", typeof(BoxCollider));
			multiplayer.SetActive(false);
			var highlight = multiplayer.AddComponent<HighlightButtonTrigger>();
			highlight.actionName = "HIGHLIGHT_MULTIPLAYER_BUTTON";
			highlight.playerPrefKey = "IH_HIGHLIGHT_MULTIPLAYER_BUTTON";
			// It opens the opponent list of the level whose popup was opened last (its play button set it).
			multiplayer.AddComponent<OpenPopup>().myPrefab = Load("Prefabs/UI/ChallengeMode");
			multiplayer.SetActive(true);
			// The opponent list's camera (its layer holds no collider, so it takes no taps).
			var radar = new GameObject("RadarCamera", typeof(Camera), typeof(UICamera)) { tag = "RadarCamera" };
			radar.camera.cullingMask = 0;

			var goal = new GameObject("MissionGoal");
			goal.SetActive(false);
			var controller = goal.AddComponent<OutgameMissionGoalController>();
			controller.MissionGoalObject = Child(goal, "MissionGoalBox");
			controller.MissionGoalLabel = Label(controller.MissionGoalObject, "MissionGoalLabel");
			goal.SetActive(true);

			var tutorials = new GameObject("Tutorials");
			tutorials.SetActive(false);
			tutorials.AddComponent<TutorialPopupManager>();
			foreach (string action in MapInfoboxes)
				tutorials.AddComponent<ActivateTutorialTrigger>().ActionIdentifier = action;
			tutorials.SetActive(true);
		}

		/// <summary>
		/// A level on the map: a tapped 3D marker (renderer and collider, four in a row before the
		/// map's camera) whose click binding opens its popup.
		/// </summary>
		static void LevelButton(GameObject parent, LevelID level, LevelID requires, string popup, string condition = "")
		{
			var button = Child(parent, level + "MapButton", typeof(MeshRenderer), typeof(BoxCollider));
			int index = parent.transform.childCount - 1;
			button.transform.position = new Vector3(index % 4 * 6 - 9, 6 - index / 4 * 4, 100);
			button.SetActive(false);
			var behaviour = button.AddComponent<LevelButtonBehaviour>();
			behaviour.Level = level;
			behaviour.unlockedFromStart = level == LevelID.Level_01;
			behaviour.RequiresCompletionOfLevel = requires;
			behaviour.RequiresConditionToUnlock = condition;
			behaviour.UseCondition = condition != "";
			behaviour.HighlightPrefab = "MapHighlight";
			behaviour.PopupPrefab = Load(popup);
			EventDelegate.Add(button.AddComponent<UIButton>().onClick, behaviour.OnLevelSelection);
			button.SetActive(true);
		}

		static void MapHighlight(GameObject button, string name)
		{
			button.SetActive(false);
			var trigger = button.AddComponent<HighlightMapButtonTrigger>();
			trigger.actionName = "HIGHLIGHT_" + name + "_BUTTON";
			trigger.playerPrefKey = "IH_HIGHLIGHT_" + name + "_BUTTON";
			trigger.prefabName = "MapHighlight";
			trigger._highlightScale = Vector3.one;
			button.SetActive(true);
		}

		static GameObject ButtonHighlight()
		{
			var highlight = Root("Tutorial_ButtonHighlight");
			highlight.AddComponent<UISprite>();
			return highlight;
		}

		/// <summary>A tutorial popup: its panel, text and the close button (bound to Dismiss).</summary>
		static GameObject TutorialPopup()
		{
			var popup = Root("Tutorial_Popup");
			popup.AddComponent<UIPanel>();
			popup.AddComponent<TutorialViewController>();
			Label(popup, "Text");
			Child(popup, "CloseButton", typeof(BoxCollider), typeof(UIButton));
			return popup;
		}

		/// <summary>The popup of a region: what grows and what is ready there, and the play button.</summary>
		static GameObject RegionLevelPopup()
		{
			var popup = Root("RegionLevelPopup");
			popup.AddComponent<UIPanel>();
			var view = popup.AddComponent<RegionLevelPopupViewController>();
			view.collectableKey = "IH_REGION_COLLECTABLE";
			view.harvestingKey = "IH_REGION_HARVESTING";
			Child(popup, "PlayButton", typeof(BoxCollider), typeof(ButtonLoadSceneBehaviour));
			return popup;
		}

		/// <summary>
		/// The debug scene: a stand-in player, the film cameras picked by keys, a camera turning
		/// round the player, a standing actor and a rider on a horse with their looped clips, a far
		/// target culled by distance, the ballistics arc, and the debug UI
		/// (log list, state and item view, cheat bar, attribute output, the equipment debug GUI
		/// shown by its button's state).
		/// </summary>
		public static void BuildDebugTools()
		{
			var player = new GameObject("char_child");

			var director = new GameObject("FilmDirector");
			director.SetActive(false);
			var film = director.AddComponent<MOVIESCRIPT>();
			film.cam1 = FilmCamera("FilmCam1");
			film.cam2 = FilmCamera("FilmCam2");
			director.SetActive(true);

			var turning = new GameObject("TurningCamera", typeof(Camera));
			turning.SetActive(false);
			turning.transform.position = new Vector3(0f, 2f, -10f);
			var turn = turning.AddComponent<MOVIESKRIPT_drehung>();
			turn.target = player;
			turn.speedMod = 1f;
			turning.SetActive(true);

			new GameObject("StandingActor", typeof(Animation), typeof(MOVIESCRIPT_STAND));
			var horse = new GameObject("FilmHorse");
			horse.AddComponent<Evolution.IndianHunter.Character.Player.RidingAnimationController>().enabled = false;
			var body = Child(horse, "Bone_Ce_Hip_Jnt");
			var rider = Child(body, "FilmRider", typeof(Animation)).AddComponent<abd>();
			rider.horse = rider.ObjectToMountOn = horse;
			rider.ObjectToMountOnBody = body;

			var far = new GameObject("FarTarget", typeof(MeshRenderer), typeof(DummyTarget));
			far.transform.position = new Vector3(0f, 0f, 150f);
			Child(far, "Marker");
			far.AddComponent<CullGameObject>();

			var projectile = new GameObject("Projectile");
			var target = new GameObject("BallisticTarget");
			target.transform.position = new Vector3(20f, 0f, 10f);
			var arc = new GameObject("Ballistics");
			arc.SetActive(false);
			var ballistics = arc.AddComponent<BallisticTest>();
			ballistics.Projectile = projectile.transform;
			ballistics.Target = target.transform;
			ballistics.flightTime = 2f;
			arc.SetActive(true);

			var ui = new GameObject("DebugUI", typeof(UIPanel));
			var log = Child(ui, "LogList");
			log.SetActive(false);
			var list = log.AddComponent<FillDebugList>();
			list.ScrollView = Child(log, "ScrollView", typeof(UIScrollView)).GetComponent<UIScrollView>();
			list.Grid = Child(list.ScrollView.gameObject, "Grid", typeof(UIGrid)).GetComponent<UIGrid>();
			list.LogEntryCell = Load("Prefabs/UI/LogEntryCell");
			log.SetActive(true);
			Child(ui, "DebugView", typeof(DebugViewController));
			Child(ui, "CheatBar", typeof(CheatBar));
			new GameObject("AttributeOutput", typeof(AttributeOutput));

			Child(ui, "EquipmentDebugButton", typeof(BoxCollider), typeof(EquipmentDebugGUIButton));
			var container = Child(ui, "IH:EquipmentDebugGUI");
			var editor = Child(container, "char_child_editor");
			editor.SetActive(false);
			editor.AddComponent<Evolution.IndianHunter.Character.Player.PlayerEquipmentEditor>();
			editor.AddComponent<Evolution.Equipment.EquipmentDebugGUI>().DrawGui = true;
			container.AddComponent<StateContainer>().State = UIState.EquipmentDebugGUI;
		}

		/// <summary>
		/// The film's bison in a story level (their NPCs need one; the scripts name none, level 9 is
		/// taken): one the keys send ("x" to the waypoint, "f" to a spot), one walking to the
		/// level's origin from its start.
		/// </summary>
		static void FilmSet(Level level)
		{
			if (level != Level.Level_09) return;
			var waypoint = new GameObject("FilmWaypoint");
			waypoint.transform.position = new Vector3(60f, 0f, 80f);
			var keyed = FilmBison("FilmBison", new Vector3(50f, 0f, 60f));
			keyed.AddComponent<MOVIESKRIPT_flee>().wp = waypoint;
			keyed.AddComponent<abc>().gah = new Vector3(40f, 0f, 60f);
			FilmBison("FilmBisonWalking", new Vector3(0f, 0f, 40f)).AddComponent<DoStuff>();
		}

		/// <summary>A bison as NPC (no behaviour tree) standing on the ground, with its animation.</summary>
		static GameObject FilmBison(string name, Vector3 position)
		{
			var bison = new GameObject(name, typeof(Animation));
			bison.SetActive(false);
			bison.transform.position = position;
			var cc = bison.AddComponent<CharacterController>();
			cc.height = 1.8f;
			cc.radius = 0.6f;
			cc.center = new Vector3(0f, 0.9f, 0f);
			var npc = bison.AddComponent<Evolution.IndianHunter.Character.NPC.NpcCharacter>();
			npc.NpcType = NPC.Animal;
			npc.AnimalType = Evolution.IndianHunter.AnimalType.BisonMale;
			npc.BehaviourTreeIdentifier = "";
			npc.Items = new IH_ItemType[0];
			npc.Prefabs = new GameObject[0];
			bison.SetActive(true);
			return bison;
		}

		static GameObject FilmCamera(string name)
		{
			var camera = new GameObject(name, typeof(Camera));
			camera.SetActive(false);
			return camera;
		}

		static GameObject LogEntryCell()
		{
			var cell = Root("LogEntryCell");
			cell.AddComponent<LogEntryCell>();
			Label(cell, "Text");
			return cell;
		}
	}
}
