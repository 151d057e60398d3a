using System;
using Evolution.IndianHunter;
using Evolution.IndianHunter.Character.NPC;
using Evolution.IndianHunter.Character.Player;
using Evolution.IndianHunter.World.Triggers;
using Evolution.IndianHunter.GUI;
using Evolution.IndianHunter.Preloader;
using Evolution.IndianHunter.Types;
using Evolution.IndianHunter.World;
using Evolution.IndianHunter.World.Weapons;
using Evolution.Weather;
using Lanvovio.Mobile.UI;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// The level scenes IH_&lt;LevelID&gt; as their files would hold them: the
	/// player with its real classes, the camera with its controller, the ground, the wind, and the
	/// prefabs the level loads. Art is left out.
	/// </summary>
	public static class LevelScenes
	{
		/// <summary>Weapon prefab levels registered ("WeaponPrefabs/wpn_Spear0_prefab" …).</summary>
		const int WeaponLevels = 6;

		/// <summary>What other builders add to a story level (animals, quests, the world) once its player and camera stand.</summary>
		public static event Action<Level> Built;

		public static void Register()
		{
			for (LevelID id = LevelID.Level_01; id <= LevelID.Level_12; id++)
			{
				Level level = (Level)id;
				EngineHost.RegisterScene(level.LevelFileName, () => BuildStoryLevel(level));
			}
			// The PlayerCharacterExtensions player loads the bow weapon as "Arrow" (ItemLibrary), the
			// riding one as "Bow".
			foreach (string kind in new[] { "Spear", "Tomahawk", "Bow", "Arrow" })
			{
				IH_ItemType type = kind == "Spear" ? IH_ItemType.WEAPON_Spear_0 : kind == "Tomahawk" ? IH_ItemType.WEAPON_Tomahawk : IH_ItemType.WEAPON_Arrow;
				for (int i = 0; i < WeaponLevels; i++)
				{
					string name = "wpn_" + kind + i + "_prefab";
					EngineHost.RegisterPrefab("WeaponPrefabs/" + name, () => Weapon(name, type));
				}
			}
		}

		/// <summary>
		/// A story level: the player PlayerRideCharacter (the story code checks Level_01 and
		/// Level_12 on PlayerCharacter_LEGACY) on "char_child_Riding"; level 1's target practice has
		/// the PlayerCharacterExtensions player "char_child" with its camera (CombatScenes). Loaded
		/// directly (not through StateManager.LoadLevel), the level states do not yet name the level,
		/// so the load is passed on to StateManager.LoadLevel as the level buttons do (after the boot,
		/// if the game has not yet reached IN_Main).
		/// </summary>
		static void BuildStoryLevel(Level level)
		{
			if (!Preloader.Completed || StateManager.LevelStates.Level != level)
			{
				// Before the game has booted (IN_Main) the managers are missing: load once it has.
				Preloader.Invoke(() => StateManager.LoadLevel(level));
				return;
			}
			if (GameObject.Find("UI") == null)
				new GameObject("UI", typeof(UIContainer), typeof(GameHUD));

			var ground = new GameObject("LevelGround", typeof(BoxCollider)) { tag = "LevelGround" };
			ground.layer = LayerMask.NameToLayer("Ground");
			ground.GetComponent<BoxCollider>().size = new Vector3(400f, 1f, 400f);
			ground.transform.position = new Vector3(0f, -0.5f, 0f);

			var wind = new GameObject("WindObject");
			wind.SetActive(false);
			var w = wind.AddComponent<WindObject>();
			w.WindStrength = 1f;
			w.WindDirection = 90;
			wind.SetActive(true);

			// The level's climate: a dry sky turns wet at a draw with odds 0.4, a wet one stays wet with 0.6.
			BuildSkydome(new Location { Latitude = 41f, Longitude = -100f, UTC = -6, DayNumberOfYear = 172 }, 24f, 12f,
				dcm => dcm.weatherManager.Climate.SetTransitionProbabilityMatrix(new[] { 0.6f, 0.4f }));

			// Level 12 starts on Chayton's horse; the other levels keep a mustang with its mount trigger aside.
			if (level == Level.Level_12)
				BuildHorse("anml_mustang@readyForRidingChayton", Vector3.zero);
			else
				BuildHorse("anml_mustang", new Vector3(-30f, 0f, 0f));

			// Level 1's target practice is played by the PlayerCharacterExtensions player with its
			// combat mini-game.
			if (level == Level.Level_01)
				CombatScenes.BuildStoryPlayer();
			else
				BuildPlayer();

			var camera = new GameObject("Main Camera") { tag = "MainCamera" };
			camera.SetActive(false);
			camera.AddComponent<Camera>();
			camera.AddComponent<AudioSource>();
			var fade = new GameObject("FadeOutPlane", typeof(MeshRenderer));
			fade.renderer.material = new Material { name = "FadeOutPlane" };
			fade.transform.parent = camera.transform;
			camera.transform.position = new Vector3(0f, 3f, -6f);
			// The PlayerCharacterExtensions player has its own camera, whose taps target the practice
			// target.
			if (level == Level.Level_01)
			{
				camera.AddComponent<EvoCameraController>().FadeOutPlane = fade;
				CombatScenes.WorldEvents(camera, 1 << LayerMask.NameToLayer("Obstacle"));
			}
			else
				camera.AddComponent<CameraController>().FadeOutPlane = fade;
			camera.SetActive(true);
			if (Built != null) Built(level);
		}

		/// <summary>The child on its horse rig: controller capsule, legacy animation, hand bones.</summary>
		static GameObject BuildPlayer()
		{
			var player = new GameObject("char_child_Riding") { tag = "Player" };
			player.layer = LayerMask.NameToLayer("Player");
			player.SetActive(false);
			player.transform.position = new Vector3(0f, 0.05f, 0f);
			var cc = player.AddComponent<CharacterController>();
			cc.height = 1.6f;
			cc.radius = 0.3f;
			cc.center = new Vector3(0f, 0.8f, 0f);
			player.AddComponent<Animation>();
			player.AddComponent<RidingAnimationController>();
			var model = new GameObject("fbx_char_child");
			model.transform.parent = player.transform;
			model.transform.localPosition = Vector3.zero;
			foreach (var bone in new[] { "Bone_Lf_Hand_Att", "Bone_Rt_Hand_Att" })
			{
				var b = new GameObject(bone);
				b.transform.parent = model.transform;
				b.transform.localPosition = new Vector3(bone.StartsWith("Bone_Lf") ? -0.3f : 0.3f, 1.3f, 0.2f);
			}
			var particles = new GameObject("EvaporateParticles", typeof(ParticleSystem));
			particles.transform.parent = player.transform;
			var rider = player.AddComponent<PlayerRideCharacter>();
			// The mount and unmount clips the player's scene object names (the mount buttons pass none).
			rider.ObjectMountAnimation = Clip(new GameObject("MountAnimation"), "mount_horse");
			rider.ObjectUnmountAnimation = Clip(new GameObject("UnmountAnimation"), "unmount_horse");
			rider.ObjectMountAnimation.transform.parent = rider.ObjectUnmountAnimation.transform.parent = player.transform;
			rider.Items = new IH_ItemType[0];
			rider.Prefabs = new GameObject[0];
			rider.ShootPreviewObject = Marker("ShootPreviewObject");
			rider.ShootTrailPreviewObject = Marker("ShootTrailPreviewObject");
			rider.ShootPreviewTarget = Marker("ShootPreviewTarget");
			rider.ShootTrailPreviewTarget = Marker("ShootTrailPreviewTarget");
			rider.ShootGroundHitAreaObject = Marker("ShootGroundHitArea");
			rider.ShootTrailGroundHitAreaObject = Marker("ShootTrailGroundHitArea");
			player.SetActive(true);
			return player;
		}

		/// <summary>
		/// The sky dome with its day-night cycle (the player's torch follows its sun) at a place, a
		/// game day per cycle, starting at the hour; what else the inspector sets comes in setup,
		/// before the dome wakes.
		/// </summary>
		public static DomeComponentManager BuildSkydome(Location place, float cycleMinutes, float hour, Action<DomeComponentManager> setup = null)
		{
			var dome = new GameObject("Skydome");
			dome.SetActive(false);
			dome.AddComponent<MeshRenderer>();
			var dcm = dome.AddComponent<DomeComponentManager>();
			var cycle = dcm.dayNightCycleManager = dome.AddComponent<DayNightCycleManager>();
			var weather = dcm.weatherManager = dome.AddComponent<WeatherManager>();
			dcm.sun = DomePart<Sun>(dome, "Sun");
			dcm.moon = DomePart<Moon>(dome, "Moon");
			dcm.clouds = DomePart<Clouds>(dome, "Clouds");
			dcm.moon.domeComponentManager = cycle.DCM = weather.DCM = dcm;
			dcm.clouds.Textures = new[] { new Texture2D(), new Texture2D(), new Texture2D() };
			cycle.Location = place;
			cycle.DayNightCycleInMinutes = cycleMinutes;
			cycle.CurrentTimeFloat = hour;
			var tone = new DayNightCycleColor { Night = Color.black, DawnDusk = new Color(0.5f, 0.4f, 0.3f), Day = Color.white };
			cycle.SkyColor = cycle.HorizonColor = cycle.AmbientColor = cycle.AmbientColorPrecip = cycle.FogColor = cycle.FogColorPrecip = tone;
			if (setup != null) setup(dcm);
			dome.SetActive(true);
			return dcm;
		}

		static T DomePart<T>(GameObject dome, string name) where T : Component
		{
			var go = new GameObject(name, typeof(MeshRenderer), typeof(Light));
			go.transform.parent = dome.transform;
			return go.AddComponent<T>();
		}

		/// <summary>
		/// A mustang as the level's horses are: NPC (quest AI, no behaviour tree), avoidance, horse
		/// escape behaviour and animation; its hip bone, the mount point on its left and the
		/// mount trigger (mount offered, not automatic) with the mount and unmount clips.
		/// </summary>
		internal static GameObject BuildHorse(string name, Vector3 position)
		{
			var horse = new GameObject(name) { tag = "Horses" };
			horse.SetActive(false);
			horse.transform.position = position;
			var cc = horse.AddComponent<CharacterController>();
			cc.height = 1.8f;
			cc.radius = 0.6f;
			cc.center = new Vector3(0f, 0.9f, 0f);
			horse.AddComponent<Animation>();
			var npc = horse.AddComponent<NpcCharacter>();
			npc.NpcType = Evolution.IndianHunter.NPC.Animal;
			npc.BehaviourTreeIdentifier = "";
			npc.Items = new IH_ItemType[0];
			npc.Prefabs = new GameObject[0];
			horse.AddComponent<LocalAvoidance>();
			horse.AddComponent<HorseExtension>();
			horse.AddComponent<NPCAnimationController>();
			new GameObject("Bone_Ce_Hip_Jnt").transform.parent = horse.transform;
			var mountPoint = new GameObject("MountPoint").transform;
			mountPoint.parent = horse.transform;
			mountPoint.localPosition = new Vector3(-1f, 0f, 0f);
			var trigger = new GameObject("PlayerMountTrigger", typeof(SphereCollider), typeof(Animation));
			trigger.SetActive(false);
			trigger.transform.parent = horse.transform;
			trigger.transform.localPosition = Vector3.zero;
			var sphere = trigger.GetComponent<SphereCollider>();
			sphere.isTrigger = true;
			sphere.radius = 3f;
			var mount = trigger.AddComponent<PlayerMountTrigger>();
			mount.AutomaticMount = false;
			mount.ObjectToMountOnMountPoint = mountPoint.gameObject;
			trigger.SetActive(true);
			horse.SetActive(true);
			return horse;
		}

		static Animation Clip(GameObject holder, string clip)
		{
			var anim = holder.GetComponent<Animation>() ?? holder.AddComponent<Animation>();
			anim.clip = new AnimationClip { name = clip, length = 1f };
			anim.AddClip(anim.clip, clip);
			return anim;
		}

		/// <summary>A preview marker as the scene references it: an asset (art only).</summary>
		static GameObject Marker(string name)
		{
			return (GameObject)Resources.Load("Prefabs/Preview/" + name, typeof(GameObject));
		}

		/// <summary>A throwable weapon: body, collider, trail, its item type and the NPC hit switch.</summary>
		static GameObject Weapon(string name, IH_ItemType type)
		{
			var go = CampScenes.Root(name);
			go.AddComponent<Rigidbody>();
			go.AddComponent<BoxCollider>().size = new Vector3(0.1f, 0.1f, 1.2f);
			go.AddComponent<TrailRenderer>().enabled = false;
			go.AddComponent<ItemTypeInfo>().ItemType = type;
			// The tip a scripted projectile starts its flight from.
			CampScenes.Child(go, "PointOfImpact").transform.localPosition = new Vector3(0f, 0f, 0.6f);
			// The bow prefab is also the bow in the left hand, whose "Intro" clip draws it.
			if (type == IH_ItemType.WEAPON_Arrow)
				go.AddComponent<Animation>().AddClip(new AnimationClip { name = "Intro" }, "Intro");
			var hit = new GameObject("NPCHitCollider", typeof(SphereCollider), typeof(WeaponNPCColliderOnOffSwitcher));
			hit.GetComponent<SphereCollider>().isTrigger = true;
			hit.transform.parent = go.transform;
			return go;
		}
	}
}
