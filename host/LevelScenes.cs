using System;
using Evolution.IndianHunter;
using Evolution.IndianHunter.Character.Player;
using Evolution.IndianHunter.GUI;
using Evolution.IndianHunter.Preloader;
using Evolution.IndianHunter.Types;
using Evolution.IndianHunter.World;
using Evolution.IndianHunter.World.Weapons;
using Lanvovio.Mobile.UI;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// The level scenes IH_&lt;LevelID&gt; as their files would hold them (shared/survey/B.md §4): the
	/// player with its real classes, the camera with its controller, the ground, the wind, and the
	/// prefabs the level loads. Art is left out.
	/// </summary>
	public static class LevelScenes
	{
		/// <summary>Weapon prefab levels registered ("WeaponPrefabs/wpn_Spear0_prefab" …).</summary>
		const int WeaponLevels = 6;

		public static void Register()
		{
			for (LevelID id = LevelID.Level_01; id <= LevelID.Level_12; id++)
			{
				Level level = (Level)id;
				EngineHost.RegisterScene(level.LevelFileName, () => BuildStoryLevel(level));
			}
			EngineHost.RegisterPrefab("Prefabs/SpiritAnimal", () => Inactive("SpiritAnimal"));
			foreach (string kind in new[] { "Spear", "Tomahawk", "Bow" })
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
		/// A story level: the player PlayerRideCharacter (002; the story code checks Level_01 and
		/// Level_12 on PlayerCharacter_LEGACY) on "char_child_Riding". Loaded directly (not through
		/// StateManager.LoadLevel), the level states do not yet name the level, so the load is
		/// passed on to StateManager.LoadLevel as the level buttons do (after the boot, if the game
		/// has not yet reached IN_Main).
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

			if (level == Level.Level_12)
			{
				var horse = new GameObject("anml_mustang@readyForRidingChayton", typeof(Animation)) { tag = "Horses" };
				new GameObject("Bone_Ce_Hip_Jnt").transform.parent = horse.transform;
				horse.transform.position = new Vector3(0f, 0f, 0f);
			}

			BuildPlayer();

			var camera = new GameObject("Main Camera") { tag = "MainCamera" };
			camera.SetActive(false);
			camera.AddComponent<Camera>();
			camera.AddComponent<AudioSource>();
			var controller = camera.AddComponent<CameraController>();
			var fade = new GameObject("FadeOutPlane", typeof(MeshRenderer));
			fade.renderer.material = new Material { name = "FadeOutPlane" };
			fade.transform.parent = camera.transform;
			controller.FadeOutPlane = fade;
			camera.transform.position = new Vector3(0f, 3f, -6f);
			camera.SetActive(true);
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

		/// <summary>A preview marker as the scene references it: an asset (art only).</summary>
		static GameObject Marker(string name)
		{
			return (GameObject)Resources.Load("Prefabs/Preview/" + name, typeof(GameObject));
		}

		static GameObject Inactive(string name)
		{
			var go = new GameObject(name);
			go.SetActive(false);
			return go;
		}

		/// <summary>A throwable weapon: body, collider, trail, its item type and the NPC hit switch.</summary>
		static GameObject Weapon(string name, IH_ItemType type)
		{
			var go = Inactive(name);
			go.AddComponent<Rigidbody>();
			go.AddComponent<BoxCollider>().size = new Vector3(0.1f, 0.1f, 1.2f);
			go.AddComponent<TrailRenderer>().enabled = false;
			go.AddComponent<ItemTypeInfo>().ItemType = type;
			var hit = new GameObject("NPCHitCollider", typeof(SphereCollider), typeof(WeaponNPCColliderOnOffSwitcher));
			hit.GetComponent<SphereCollider>().isTrigger = true;
			hit.transform.parent = go.transform;
			return go;
		}
	}
}
