using Evolution.CombatMiniGame;
using Evolution.IndianHunter;
using Evolution.IndianHunter.Types;
using UnityEngine;

using static Host.CampScenes;

namespace Host
{
	/// <summary>
	/// The PlayerCharacterExtensions player in the region levels and level 1's target
	/// practice, whose code and NGUI HUD tell regions apart (global inventory, resource panel),
	/// and the combat mini-game prefab it opens there: the region as CampScenes builds it, with the
	/// ground, the player on its motor and animator, the NGUI root's "UI-Camera" and the level HUD
	/// (NguiScenes). The animator controller (art) is missing: its clip events
	/// (OnWeaponEquippedComplete, Shoot) are sent as the clips would send them.
	/// </summary>
	public static class CombatScenes
	{
		public static void Register()
		{
			foreach (LevelID level in new[] { LevelID.Region_01, LevelID.Region_02, LevelID.Region_03 })
			{
				LevelID l = level;
				EngineHost.RegisterScene("IH_" + level, () => BuildRegion(l));
			}
			EngineHost.RegisterPrefab("Prefabs/UI/CombatMiniGame", MiniGame);
		}

		static void BuildRegion(LevelID level)
		{
			CampScenes.BuildRegion(level);
			var ground = new GameObject("TERRAIN_0", typeof(BoxCollider)) { layer = LayerMask.NameToLayer("T4MObj") };
			ground.GetComponent<BoxCollider>().size = new Vector3(400f, 1f, 400f);
			ground.transform.position = new Vector3(0f, -0.5f, 0f);

			RootCamera(GameObject.FindGameObjectWithTag("2D-UI-Root"));

			BuildPlayer();
			NguiScenes.AddLevelUI();
		}

		/// <summary>The NGUI root's camera: it looks along +z onto the widgets' plane and sees only the UI layer.</summary>
		static void RootCamera(GameObject root)
		{
			var uiCamera = Child(root, "Camera", typeof(Camera), typeof(UICamera));
			uiCamera.tag = "UI-Camera";
			uiCamera.transform.localPosition = new Vector3(0f, 0f, -10f);
			uiCamera.camera.cullingMask = 1 << LayerMask.NameToLayer("UI");
		}

		/// <summary>A scene camera's NGUI events (taps on what it sees of the layers): it draws nothing.</summary>
		public static void WorldEvents(GameObject camera, int layers)
		{
			var events = new GameObject("WorldEventCamera", typeof(Camera), typeof(UICamera));
			events.transform.parent = camera.transform;
			events.transform.localPosition = Vector3.zero;
			events.transform.localRotation = Quaternion.identity;
			events.camera.enabled = false;
			events.camera.cullingMask = layers;
		}

		/// <summary>
		/// Level 1's target practice (a story level to the player's code): the
		/// PlayerCharacterExtensions player, and the NGUI root of its mini-game with its camera and
		/// popups.
		/// </summary>
		public static void BuildStoryPlayer()
		{
			var root = new GameObject("UI Root (2D)") { tag = "2D-UI-Root" };
			Child(root, "PopupPanel").tag = "PopupPanel";
			RootCamera(root);
			BuildPlayer().transform.position = new Vector3(0f, 0.05f, 0f);
		}

		/// <summary>
		/// The child with the PlayerCharacterExtensions components and the bones its sheet and
		/// weapons use.
		/// </summary>
		static GameObject BuildPlayer()
		{
			var player = new GameObject("char_child") { tag = "Player", layer = LayerMask.NameToLayer("Player") };
			player.SetActive(false);
			var cc = player.AddComponent<CharacterController>();
			cc.height = 1.6f;
			cc.radius = 0.3f;
			cc.center = new Vector3(0f, 0.8f, 0f);
			player.AddComponent<PlayerCharacterMotor>().Settings = new CharacterMotorSettings { MoveSpeed = 4.5f, TurnSpeed = 10f, TurnSpeedBackwards = 5f, AccelerationDamping = 5f, JumpHeight = 1f };
			var model = Child(player, "fbx_char_child");
			foreach (var bone in new[] { "Bone_Lf_Hand_Att", "Bone_Rt_Hand_Att" })
				Child(model, bone).transform.localPosition = new Vector3(bone.StartsWith("Bone_Lf") ? -0.3f : 0.3f, 1.3f, 0.2f);
			var scent = Child(player, "EvaporateParticles", typeof(ParticleSystem));
			for (int i = 0; i < 3; i++)
				Child(scent, "Scent" + i, typeof(ParticleSystem));
			var character = player.AddComponent<PlayerCharacterExtensions>();
			character.Items = new IH_ItemType[0];
			character.Prefabs = new GameObject[0];
			player.AddComponent<PlayerAnimationControlBehaviour>();
			// The sticks (on a device the screen's halves) that move it.
			player.AddComponent<Evolution.IndianHunter.Character.Player.InputHandler>();
			// Placed once its parts stand at its origin.
			player.transform.position = new Vector3(0f, 0.05f, -6f);
			player.SetActive(true);
			return player;
		}

		/// <summary>
		/// The mini-game under the NGUI root: the crosshair with its fingerprint, the power bar whose
		/// arrow swings over green (±20°), yellow (±50°) and red, the out-of-range icon and the
		/// background that aborts, on the UI layer; a widget is 1 unit (some 60 pixels) wide.
		/// </summary>
		static GameObject MiniGame()
		{
			var root = Root("CombatMiniGame");
			var game = root.AddComponent<CombatMiniGameController>();
			game.Crosshair = Widget(root, "Crosshair", 2);
			Widget(game.Crosshair.gameObject, "Fingerprint", 3, false);
			var bar = Widget(root, "PowerBar", 2);
			game.PowerBar = bar.gameObject.AddComponent<CombatPowerBar>();
			game.PowerBar.MaxRotation = 80f;
			game.PowerBar.Arrow = Widget(bar.gameObject, "Arrow", 3, false);
			game.PowerBar.Vertices = new[] { Vertex(bar, "GreenEdge", 20f), Vertex(bar, "YellowEdge", 50f) };
			game.OutOfRangeIcon = Widget(root, "OutOfRangeIcon", 2, false);
			game.BackgroundCollider = Widget(root, "BackgroundCollider", 0);
			foreach (UIWidget w in new[] { game.Crosshair, bar, game.OutOfRangeIcon, game.BackgroundCollider })
				w.gameObject.SetActive(false);
			return root;
		}

		static UIWidget Widget(GameObject parent, string name, int depth, bool tapped = true)
		{
			var go = Child(parent, name, typeof(UISprite));
			go.layer = LayerMask.NameToLayer("UI");
			var widget = go.GetComponent<UISprite>();
			widget.depth = depth;
			widget.SetDimensions(1, 1);
			if (tapped) NGUITools.AddWidgetCollider(go);
			return widget;
		}

		/// <summary>A corner of a colour zone, the given angle from straight up over the arrow's pivot.</summary>
		static Transform Vertex(UIWidget bar, string name, float angle)
		{
			var vertex = Child(bar.gameObject, name).transform;
			vertex.localPosition = Quaternion.Euler(0f, 0f, angle) * new Vector3(0f, 0.5f, 0f);
			return vertex;
		}
	}
}
