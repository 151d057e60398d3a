using System;
using System.Collections.Generic;
using System.Linq;
using Evolution;
using Evolution.Components;
using Evolution.Components.Character.Items;
using Evolution.CombatMiniGame;
using Evolution.IndianHunter;
using Evolution.IndianHunter.Character;
using Evolution.IndianHunter.Character.Player;
using Evolution.IndianHunter.Types;
using Evolution.IndianHunter.World;
using Evolution.IndianHunter.World.Weapons;
using Evolution.Equipment;
using Evolution.IndianHunter.Web;
using Evolution.Weather;
using Evolution.World;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Playing a story level, loaded as the level buttons load it (StateManager.LoadLevel).</summary>
	public class LevelTests
	{
		/// <summary>The booted game and its layout, then the level (on the keyboard platform unless another is given).</summary>
		static PlayerRideCharacter Load(Level level, RuntimePlatform platform = RuntimePlatform.WindowsPlayer)
		{
			LayoutUI.Load(true);
			Application.platform = platform;
			REFACTOR_LEGACY_TODO.CombatMode = false;
			// The level's random draws (wind, throw spread) do not depend on the tests run before.
			UnityEngine.Random.seed = 1;
			// The level buttons are on the map: the level's HUD comes in as the map goes.
			StateManager.ActiveUI = Evolution.IndianHunter.GUI.UIState.Map;
			StateManager.LoadLevel(level);
			EngineHost.Step(3);
			// The HUD takes input again, as leaving a level (StateManager.LeaveLevel) turns it on after a fade.
			GameObject.Find("UI").GetComponent<Lanvovio.Mobile.UI.UIContainer>().enabled = true;
			var player = UnityEngine.Object.FindObjectOfType(typeof(PlayerRideCharacter)) as PlayerRideCharacter;
			Assert.Equal(level, StateManager.LevelStates.Level);
			return player;
		}

		static int Count(CharacterBase player, IH_ItemType type)
		{
			var slot = player.Inventory.FirstOrDefault(s => s.Item == ItemLibrary.GetItem(type));
			return slot == null ? -1 : slot.Count;
		}

		[Fact]
		public void ArrowKeysMoveTheChildAndRunMakesMoreNoiseThanSneak()
		{
			var player = Load(Level.Level_02);
			var noise = new List<float>();
			Action<ActionData> listener = a => { if (a.Name == "CURRENT" && a.Sender == player) noise.Add((float)a.Tag); };
			EvoApplication.ActionChannels["NOISE"].Add(listener);
			Vector3 start = player.transform.position;

			EngineHost.KeyState(KeyCode.UpArrow, true);
			EngineHost.Step(20);
			Assert.Equal(MovementState.Run, player.MovementState);
			float runNoise = noise.Last();
			Vector3 ran = player.transform.position;
			Assert.True(ran.z - start.z > 1f, "ran " + ran);

			EngineHost.KeyState(KeyCode.LeftAlt, true);
			EngineHost.Step(60);
			Assert.Equal(MovementState.Sneak, player.MovementState);
			Assert.True(noise.Last() < runNoise, noise.Last() + " < " + runNoise);

			EngineHost.KeyState(KeyCode.LeftAlt, false);
			EngineHost.KeyState(KeyCode.RightArrow, true);
			EngineHost.Step(30);
			Assert.True(player.transform.eulerAngles.y > 20f, "turned " + player.transform.eulerAngles.y);
			EngineHost.KeyState(KeyCode.UpArrow, false);
			EngineHost.KeyState(KeyCode.RightArrow, false);
			EngineHost.Step(30);
			Assert.Equal(MovementState.Idle, player.MovementState);
			Assert.True(player.IsGrounded);
			EvoApplication.ActionChannels["NOISE"].Remove(listener);
		}

		[Fact]
		public void TheStickPushedUpByTheHostsDragMovesTheChildForward()
		{
			var player = Load(Level.Level_02, RuntimePlatform.IPhonePlayer);
			// From the stick's centre (95;95 from the bottom left, 70 wide) 70 points up.
			Host.Program.Run("drag 130 638 130 568 1");
			Assert.True(player.transform.position.z > 0.5f, "at " + player.transform.position);
		}

		[Fact]
		public void TheHostHoldsControlOrAltWithAnArrowToGoSlowerThanARun()
		{
			var player = Load(Level.Level_02);
			// A run takes the child 5 m a second, Control (0.7 of the input) about a quarter of that, Alt (0.2) a crawl.
			Host.Program.Run("hold LeftControl+UpArrow 1");
			float walked = player.transform.position.z;
			Assert.InRange(walked, 0.5f, 2f);
			Host.Program.Run("hold LeftAlt+UpArrow 1");
			Assert.InRange(player.transform.position.z - walked, 0.001f, 0.1f);
		}

		[Fact]
		public void Level01StartsWithTheBonfireWeapons()
		{
			// The PlayerCharacterExtensions player (the story level's inventory).
			Load(Level.Level_01);
			var player = UnityEngine.Object.FindObjectOfType<PlayerCharacterExtensions>();
			Assert.Equal(6, Count(player, IH_ItemType.WEAPON_Spear_0));
			Assert.Equal(6, Count(player, IH_ItemType.WEAPON_Tomahawk));
			Assert.Equal(12, Count(player, IH_ItemType.TRAIL));
			// The PlayerCharacterExtensions player stores what it wears: answered before the next test's screens.
			Booted.Settle();
		}

		[Fact]
		public void SpearsAreThrownFromTheInventoryUntilNoneIsLeftAndALandedOneIsPickedUp()
		{
			var player = Load(Level.Level_02);
			new ActionData(null, "firebutton", ActionState.Started, null).Send("GUIINVISIBLE");
			REFACTOR_LEGACY_TODO.CombatMode = true;
			EngineHost.Step();
			Assert.Equal(CharacterState.Combat, player.State);
			Assert.Equal(5, Count(player, IH_ItemType.WEAPON_Spear_0));
			var thrown = new List<GameObject>();
			for (int i = 0; i < 6 && REFACTOR_LEGACY_TODO.CombatMode; i++)
			{
				EngineHost.Wait(2.1f);
				REFACTOR_LEGACY_TODO.Shoot();
				EngineHost.Wait(1.5f);
				thrown = UnityEngine.Object.FindObjectsOfType(typeof(ItemTypeInfo)).Cast<ItemTypeInfo>().Select(w => w.gameObject).Where(g => g.transform.parent == null).ToList();
			}
			Assert.Equal(0, Count(player, IH_ItemType.WEAPON_Spear_0));
			Assert.False(REFACTOR_LEGACY_TODO.CombatMode);
			Assert.Equal(CharacterState.Normal, player.State);
			Assert.Equal(6, thrown.Count);

			// The landed spears lie ahead as pickups; walking onto one takes it back.
			var landed = UnityEngine.Object.FindObjectsOfType(typeof(WalkByPickupItem)).Cast<WalkByPickupItem>().Where(p => p.GetComponent<ItemTypeInfo>().ItemType == IH_ItemType.WEAPON_Spear_0).ToList();
			Assert.True(landed.Count > 0, "no landed spear");
			Vector3 spear = landed[0].transform.position;
			// The stand-in's physics may leave a spear sunk a little into the ground; it lies on it.
			landed[0].transform.position = new Vector3(spear.x, Mathf.Max(spear.y, 0f), spear.z);
			player.transform.position = new Vector3(spear.x, player.transform.position.y, spear.z - 2f);
			player.transform.rotation = Quaternion.identity;
			EngineHost.KeyState(KeyCode.UpArrow, true);
			for (int i = 0; i < 90 && Count(player, IH_ItemType.WEAPON_Spear_0) == 0; i++) EngineHost.Step();
			EngineHost.KeyState(KeyCode.UpArrow, false);
			EngineHost.Step();
			Assert.True(Count(player, IH_ItemType.WEAPON_Spear_0) > 0, "at " + player.transform.position + ", spear at " + spear);
		}

		[Fact]
		public void TheCameraFollowsIsPulledInFrontOfAWallPlaysCutscenesAndFades()
		{
			var player = Load(Level.Level_02);
			var cam = (CameraController)UnityEngine.Object.FindObjectOfType(typeof(CameraController));
			EngineHost.Step(30);
			Vector3 offset = cam.transform.position - player.transform.position;
			Assert.True(offset.magnitude > 2f, "offset " + offset);

			// Follows: the child runs ahead and the camera keeps its distance.
			EngineHost.KeyState(KeyCode.UpArrow, true);
			EngineHost.Step(30);
			EngineHost.KeyState(KeyCode.UpArrow, false);
			EngineHost.Step(30);
			Assert.True(player.transform.position.z > 2f);
			Assert.True(Vector3.Distance(cam.transform.position - player.transform.position, offset) < 0.5f, "moved " + (cam.transform.position - player.transform.position));

			// A wall between them pulls the camera in front of it.
			float free = Vector3.Distance(cam.transform.position, player.transform.position);
			Vector3 behind = Vector3.Lerp(cam.transform.position, player.transform.position + Vector3.up * 1.7f, 0.5f);
			var wall = new GameObject("Wall", typeof(BoxCollider));
			wall.GetComponent<BoxCollider>().size = new Vector3(6f, 6f, 0.2f);
			wall.transform.position = behind;
			EngineHost.Step(3);
			float blocked = Vector3.Distance(cam.transform.position, player.transform.position);
			Assert.True(blocked < free - 0.5f, blocked + " < " + free);
			UnityEngine.Object.Destroy(wall);

			// A cutscene shot: the camera stands at the position and looks at the target, UI hidden.
			var shotPos = new GameObject("ShotPos").transform;
			shotPos.position = new Vector3(10f, 2f, 0f);
			var shotTarget = new GameObject("ShotTarget").transform;
			shotTarget.position = new Vector3(10f, 2f, 10f);
			cam.SetNewCutSceneTarget(shotPos, shotTarget);
			EngineHost.Step(3);
			Assert.Equal(shotPos.position, cam.transform.position);
			Assert.True(Vector3.Angle(cam.transform.forward, Vector3.forward) < 1f);
			Assert.False(GameObject.Find("UI").GetComponent<Lanvovio.Mobile.UI.UIContainer>().enabled);
			cam.SetNewCutSceneTarget(null, null);
			EngineHost.Step(3);
			Assert.True(GameObject.Find("UI").GetComponent<Lanvovio.Mobile.UI.UIContainer>().enabled);

			// Fade to black over 1 s, then back.
			var plane = cam.FadeOutPlane;
			cam.StartFadeOut(1f);
			EngineHost.Wait(0.5f);
			Assert.True(plane.activeSelf);
			float half = plane.renderer.material.color.a;
			Assert.InRange(half, 0.3f, 0.7f);
			EngineHost.Wait(0.7f);
			Assert.False(plane.activeSelf);
			cam.StartFadeIn(1f);
			EngineHost.Wait(0.5f);
			Assert.True(plane.activeSelf);
			Assert.InRange(plane.renderer.material.color.a, 0.3f, 0.7f);
			EngineHost.Wait(0.7f);
			Assert.False(plane.activeSelf);
		}

		[Fact]
		public void TheTriggerOffersTheHorseTheChildMountsRidesAndDismountsAndLevel12StartsMounted()
		{
			var player = Load(Level.Level_02);
			var horse = GameObject.Find("anml_mustang");
			var offered = new List<bool>();
			Action<bool> listener = offered.Add;
			REFACTOR_LEGACY_TODO.MountAvailable += listener;
			player.transform.position = horse.transform.position + new Vector3(0f, 0.05f, -2f);
			EngineHost.Step(3);
			Assert.Equal(new[] { true }, offered);

			// The HUD's mount button: the mount clip plays, then the horse rides under the child.
			LayoutUI.Click("mountbutton");
			EngineHost.Wait(1.5f);
			Assert.True(player.IsRiding);
			Assert.False(REFACTOR_LEGACY_TODO.WalkMode);
			Assert.Equal(player.transform, horse.transform.parent);
			Vector3 start = player.transform.position;
			EngineHost.KeyState(KeyCode.UpArrow, true);
			EngineHost.Step(30);
			EngineHost.KeyState(KeyCode.UpArrow, false);
			EngineHost.Step(10);
			Assert.True(player.transform.position.z - start.z > 2f, "rode " + (player.transform.position - start));
			Assert.True(Vector3.Distance(horse.transform.position, player.transform.position) < 1f);

			// Dismount by the same button: the horse stays behind and the child walks again.
			LayoutUI.Click("mountbutton");
			EngineHost.Wait(1.5f);
			Assert.False(player.IsRiding);
			Assert.True(REFACTOR_LEGACY_TODO.WalkMode);
			Assert.Null(horse.transform.parent);
			REFACTOR_LEGACY_TODO.MountAvailable -= listener;

			player = Load(Level.Level_12);
			Assert.True(player.IsRiding);
			Assert.Equal(player.transform, GameObject.Find("anml_mustang@readyForRidingChayton").transform.parent);
		}

		/// <summary>
		/// Region 1 with the PlayerCharacterExtensions player and the given bows in the global inventory, and a dummy
		/// target 8 m ahead of it, in the arrow's range (an obstacle the projectile hits).
		/// </summary>
		static PlayerCharacterExtensions LoadRegion(int bows, out DummyTarget target)
		{
			Booted.Ensure();
			Application.platform = RuntimePlatform.WindowsPlayer;
			UnityEngine.Random.seed = 1;
			CharacterBase.GlobalInventory.CreateSlot(ItemLibrary.GetItem(IH_ItemType.WEAPON_Arrow)).Count = bows;
			StateManager.LoadLevel(Level.Region_01);
			EngineHost.Step(3);
			var player = UnityEngine.Object.FindObjectOfType<PlayerCharacterExtensions>();
			Assert.NotNull(player);
			var dummy = new GameObject("Dummy", typeof(MeshRenderer), typeof(BoxCollider)) { layer = LayerMask.NameToLayer("Obstacle") };
			dummy.transform.position = new Vector3(0f, 1f, 2f);
			target = dummy.AddComponent<DummyTarget>();
			target.Speed = 0f;
			EngineHost.Step();
			return player;
		}

		/// <summary>A tap on a widget as the NGUI root's camera sees it.</summary>
		internal static void Tap(Component widget)
		{
			var ui = GameObject.FindGameObjectWithTag("UI-Camera").camera;
			Vector3 s = ui.WorldToScreenPoint(widget.transform.position);
			EngineHost.Tap(new Vector2(s.x, Screen.height - s.y));
			EngineHost.Step(2);
		}

		/// <summary>An animation event of the player's animator controller (art): a message within a frame.</summary>
		internal static void Event(Component player, string message)
		{
			EngineHost.QueueFrame(() => player.SendMessage(message));
			EngineHost.Step();
		}

		[Fact]
		public void TheLockedCrosshairOpensThePowerBarItsGreenAimsAtTheHeadAndTheProjectileFliesThere()
		{
			var player = LoadRegion(3, out DummyTarget target);
			var results = new List<CombatResult>();
			target.SendMessage("OnClick");
			var game = CombatMiniGameController.Instance;
			game.OnCombatComplete += results.Add;
			Assert.Equal(CharacterState.Combat, player.State);
			Assert.Equal(2, Count(player, IH_ItemType.WEAPON_Arrow));
			Assert.True(target.IsMarked);

			// The equip clip's event starts the game: the crosshair pulses over the target until it locks.
			Event(player, "OnWeaponEquippedComplete");
			Assert.True(CombatMiniGameController.IsPlaying);
			Assert.True(game.Crosshair.gameObject.activeSelf);
			var fingerprint = game.Crosshair.transform.GetChild(0).gameObject;
			Assert.True(Booted.Until(() => fingerprint.activeSelf, 10));
			Tap(game.Crosshair);
			Assert.False(game.Crosshair.gameObject.activeSelf);
			Assert.True(game.PowerBar.gameObject.activeSelf);

			// Stopped in the green, the arrow aims at the head.
			Func<float> angle = () => game.PowerBar.Arrow.transform.localEulerAngles.z;
			Assert.True(Booted.Until(() => angle() < 8f || angle() > 352f, 3));
			Tap(game.PowerBar);
			EngineHost.Wait(0.6f);
			Assert.Equal(Hitzone.Head, results.Single().Hitzone);
			Assert.False(game.PowerBar.gameObject.activeSelf);

			// The fire clip's event throws: the projectile flies into the target and the next round starts.
			Event(player, "Shoot");
			var projectile = UnityEngine.Object.FindObjectOfType<Projectile>();
			Assert.NotNull(projectile);
			GameObject shot = projectile.gameObject;
			Assert.True(Booted.Until(() => shot.transform.parent == target.transform, 3));
			Vector3 tip = shot.transform.Find("PointOfImpact").position;
			Assert.True(Vector3.Distance(tip, target.transform.position) < 1f, "struck at " + tip);
			EngineHost.Step();
			Assert.Equal(CharacterState.Combat, player.State);
			Assert.Equal(1, Count(player, IH_ItemType.WEAPON_Arrow));
			Assert.True(game.Crosshair.gameObject.activeSelf);
			game.OnCombatComplete -= results.Add;
		}

		[Fact]
		public void ATapBesideTheCrosshairAbortsAndWithoutBowsOnlyOutOfAmmoShowsUntilTheGameEnds()
		{
			var player = LoadRegion(1, out DummyTarget target);
			var empty = new List<WeaponInfo.WeaponClassification>();
			Action<WeaponInfo.WeaponClassification> listener = empty.Add;
			player.HandleAmmoEmpty += listener;
			target.SendMessage("OnClick");
			Event(player, "OnWeaponEquippedComplete");
			var game = CombatMiniGameController.Instance;
			Assert.True(CombatMiniGameController.IsPlaying);
			Assert.Equal(0, Count(player, IH_ItemType.WEAPON_Arrow));

			// The background takes taps only after 1.5 s; one beside the crosshair then aborts.
			EngineHost.Wait(1.6f);
			Assert.True(game.BackgroundCollider.gameObject.activeSelf);
			EngineHost.Tap(new Vector2(20f, 20f));
			EngineHost.Step(2);
			Assert.False(CombatMiniGameController.IsPlaying);
			Assert.Equal(CharacterState.None, player.State);
			Assert.False(target.IsMarked);
			Assert.False(game.Crosshair.gameObject.activeSelf);

			// The last bow is gone: targeting again shows the out-of-ammo icon for 3 s, no combat.
			target.SendMessage("OnClick");
			EngineHost.Step();
			Transform root = GameObject.FindGameObjectWithTag("2D-UI-Root").transform;
			Assert.NotNull(root.Find("OutOfAmmo(Clone)"));
			Assert.Equal(CharacterState.None, player.State);
			Assert.Equal(new[] { WeaponInfo.WeaponClassification.BowAndArrows }, empty);
			EngineHost.Wait(3.2f);
			Assert.Null(root.Find("OutOfAmmo(Clone)"));
			Assert.False(CombatMiniGameController.IsPlaying);
			player.HandleAmmoEmpty -= listener;
		}

		[Fact]
		public void ATapBeforeTheLockMissesAndTheShotLandsOnTheGround()
		{
			var player = LoadRegion(2, out DummyTarget target);
			var results = new List<CombatResult>();
			target.SendMessage("OnClick");
			var game = CombatMiniGameController.Instance;
			game.OnCombatComplete += results.Add;
			Event(player, "OnWeaponEquippedComplete");
			Tap(game.Crosshair);
			Assert.Equal(Hitzone.None, results.Single().Hitzone);
			Assert.False(game.PowerBar.gameObject.activeSelf);

			// The miss is pushed aside (a random push): it lands on the ground, not in the target, and the next round starts.
			Event(player, "Shoot");
			GameObject shot = UnityEngine.Object.FindObjectOfType<Projectile>().gameObject;
			Assert.True(Booted.Until(() => shot.transform.parent != null && shot.transform.parent.name == "TERRAIN_0", 3));
			Assert.True(game.Crosshair.gameObject.activeSelf);
			game.OnCombatComplete -= results.Add;
		}

		/// <summary>Shoots the selected weapon and follows it until it lies on the ground.</summary>
		static GameObject ShootAndLand<T>(PlayerRideCharacter player) where T : WeaponBase
		{
			EngineHost.Wait(2.1f);
			REFACTOR_LEGACY_TODO.Shoot();
			GameObject shot = null;
			for (int i = 0; i < 150 && (shot == null || shot.GetComponent<WalkByPickupItem>() == null); i++)
			{
				EngineHost.Step();
				var flying = UnityEngine.Object.FindObjectOfType(typeof(T)) as T;
				if (shot == null && flying != null) shot = flying.gameObject;
			}
			Assert.NotNull(shot);
			return shot;
		}

		[Fact]
		public void TheBowShootsAlongItsAimArcTheWindDriftsArrowsTheTrailCostsATrailAndTheTomahawkFlies()
		{
			var player = Load(Level.Level_04);
			var wind = GameObject.Find("WindObject").GetComponent<WindObject>();
			wind.WindStrength = 1f;
			wind.WindDirection = 0;
			wind.UpdateWind();
			int distance = -1;
			Action<int> listener = d => distance = d;
			REFACTOR_LEGACY_TODO.ThrowDistance += listener;

			// The bow, chosen from the HUD's weapon button: it goes into the left hand.
			LayoutUI.Click("selectedWeaponButton");
			LayoutUI.Click("bowChoiceButton");
			REFACTOR_LEGACY_TODO.CombatMode = true;
			EngineHost.Step(3);
			Assert.Equal(CharacterState.Combat, player.State);
			Assert.NotNull(player.BowItemLeftHand);
			Assert.Equal(5, Count(player, IH_ItemType.WEAPON_Arrow));
			// Level aim from the hand (~1.4 m) at bow 15 + arrow 9 = 24 m/s: 24 * sqrt(2 * 1.4 / 9.81) ≈ 12 m.
			Assert.InRange(distance, 11, 13);

			// The trail preview (not in the level's first 3 s) takes one TRAIL item.
			Assert.Equal(10, Count(player, IH_ItemType.TRAIL));
			EngineHost.Wait(3f);
			REFACTOR_LEGACY_TODO.RaiseShootTrail();
			EngineHost.Step(2);
			Assert.Equal(9, Count(player, IH_ItemType.TRAIL));
			Assert.True(player.transform.Find("ShootTrailPreview").gameObject.activeSelf);

			// Head wind: the arrow lands straight ahead where the arc ended.
			Vector3 from = player.transform.position;
			var arrow = ShootAndLand<ArrowWeapon>(player);
			Vector3 straight = arrow.transform.position - from;
			Assert.InRange(straight.z, distance - 1.5f, distance + 1.5f);
			Assert.InRange(straight.x, -0.1f, 0.6f);

			// Wind from the side blows the next arrow off the line.
			wind.WindDirection = 90;
			wind.UpdateWind();
			var drifted = ShootAndLand<ArrowWeapon>(player).transform.position - from;
			Assert.True(Mathf.Abs(drifted.x) > 1f, "drift " + drifted);
			EngineHost.Wait(1f);
			Assert.Equal(3, Count(player, IH_ItemType.WEAPON_Arrow));

			// The tomahawk.
			LayoutUI.Click("selectedWeaponButton");
			LayoutUI.Click("tomahawkChoiceButton");
			Assert.Equal(5, Count(player, IH_ItemType.WEAPON_Tomahawk));
			var tomahawk = ShootAndLand<TomahawkWeapon>(player);
			Assert.True((tomahawk.transform.position - from).z > 3f, "tomahawk at " + tomahawk.transform.position);
			REFACTOR_LEGACY_TODO.ThrowDistance -= listener;

			// A weapon chosen in combat with none in stock cancels combat, and its count stays 0.
			LayoutUI.Click("selectedWeaponButton");
			LayoutUI.Click("bowChoiceButton");
			Assert.True(REFACTOR_LEGACY_TODO.CombatMode);
			player.Inventory.First(s => s.Item == ItemLibrary.GetItem(IH_ItemType.WEAPON_Tomahawk)).Count = 0;
			LayoutUI.Click("selectedWeaponButton");
			LayoutUI.Click("tomahawkChoiceButton");
			Assert.Equal(0, Count(player, IH_ItemType.WEAPON_Tomahawk));
			Assert.False(REFACTOR_LEGACY_TODO.CombatMode);
		}

		[Fact]
		public void RainOrSnowComesOverTime()
		{
			Load(Level.Level_04);
			Assert.True(Booted.Until(() => UnityEngine.Object.FindObjectOfType<WeatherParticleSystem>() != null, 600));
		}

		[Fact]
		public void ThePlayerWearsTheClansClothingAndCarriesATorchAtNight()
		{
			// A Pawnee player, as the login reports it, wearing a bought head.
			var web = Evolution.IndianHunter.Web.IHWebserviceManager.Instance;
			Clan clan = web.Clan;
			web.Clan = Clan.Pawnee;
			web.AttachedEquipmentItems = new List<string> { "avatar_a_head_all_02_01" };
			var player = Load(Level.Level_04);
			Assert.Equal(EquipmentWearable.Pawnee, player.EquipmentSlots.Wearable);
			Assert.Equal("avatar_a_head_all_02_01", player.EquipmentSlots.GetItemAtSlot(EquipmentSlot.Head).ID);
			Assert.Equal("avatar_a_body_all_01_01", player.EquipmentSlots.GetItemAtSlot(EquipmentSlot.Body).ID);
			Assert.NotNull(player.transform.Find("avatar_a_head_all_02_01(Clone)"));
			Assert.Null(player.EquipmentSlots.GetItemAtSlot(EquipmentSlot.Torch));

			// Night falls: the torch is lit; morning: it goes out.
			var cycle = GameObject.Find("Skydome").GetComponent<DayNightCycleManager>();
			cycle.CurrentTimeFloat = 23f;
			EngineHost.Wait(1.5f);
			Assert.Equal("avatar_a_torch_all_01_01", player.EquipmentSlots.GetItemAtSlot(EquipmentSlot.Torch).ID);
			cycle.CurrentTimeFloat = 10f;
			EngineHost.Wait(1.5f);
			Assert.Null(player.EquipmentSlots.GetItemAtSlot(EquipmentSlot.Torch));
			web.AttachedEquipmentItems = new List<string>();
			web.Clan = clan;
		}
	}
}
