using System;
using System.Collections.Generic;
using System.Linq;
using Evolution;
using Evolution.Components;
using Evolution.IndianHunter;
using Evolution.IndianHunter.Character;
using Evolution.IndianHunter.Character.Player;
using Evolution.IndianHunter.Types;
using Evolution.IndianHunter.World;
using Evolution.IndianHunter.World.Weapons;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Playing a story level, loaded as the level buttons load it (StateManager.LoadLevel).</summary>
	public class LevelTests
	{
		/// <summary>The booted game, then the level on the keyboard platform.</summary>
		static PlayerRideCharacter Load(Level level, RuntimePlatform platform = RuntimePlatform.WindowsPlayer)
		{
			Booted.Ensure();
			Application.platform = platform;
			REFACTOR_LEGACY_TODO.CombatMode = false;
			StateManager.LoadLevel(level);
			EngineHost.Step(3);
			var player = UnityEngine.Object.FindObjectOfType(typeof(PlayerRideCharacter)) as PlayerRideCharacter;
			Assert.NotNull(player);
			Assert.Equal(level, StateManager.LevelStates.Level);
			return player;
		}

		static int Count(CharacterBase player, IH_ItemType type)
		{
			var slot = player.Inventory.FirstOrDefault(s => s.Item == ItemLibrary.GetItem(type));
			return slot == null ? -1 : slot.Count;
		}

		[Fact]
		public void Job1_ArrowKeysMoveTheChildAndRunMakesMoreNoiseThanSneak()
		{
			var player = Load(Level.Level_01);
			var noise = new List<float>();
			Action<ActionData> listener = a => { if (a.Name == "CURRENT") noise.Add((float)a.Tag); };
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
		public void Job7_Level01StartsWithTheBonfireWeapons()
		{
			var player = Load(Level.Level_01);
			Assert.Equal(6, Count(player, IH_ItemType.WEAPON_Spear_0));
			Assert.Equal(6, Count(player, IH_ItemType.WEAPON_Tomahawk));
			Assert.Equal(12, Count(player, IH_ItemType.TRAIL));
		}

		[Fact]
		public void Job3_SpearsAreThrownFromTheInventoryUntilNoneIsLeftAndALandedOneIsPickedUp()
		{
			var player = Load(Level.Level_01);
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
			var landed = UnityEngine.Object.FindObjectsOfType(typeof(WalkByPickupItem)).Cast<WalkByPickupItem>().ToList();
			Assert.True(landed.Count > 0, "no landed spear");
			Vector3 spear = landed[0].transform.position;
			player.transform.position = new Vector3(spear.x, player.transform.position.y, spear.z - 2f);
			player.transform.rotation = Quaternion.identity;
			EngineHost.KeyState(KeyCode.UpArrow, true);
			for (int i = 0; i < 90 && Count(player, IH_ItemType.WEAPON_Spear_0) == 0; i++) EngineHost.Step();
			EngineHost.KeyState(KeyCode.UpArrow, false);
			EngineHost.Step();
			Assert.True(Count(player, IH_ItemType.WEAPON_Spear_0) > 0, "at " + player.transform.position + ", spear at " + spear);
		}
	}
}
