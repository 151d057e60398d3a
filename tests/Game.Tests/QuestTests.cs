using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Evolution;
using Evolution.Achievements;
using Evolution.IndianHunter;
using Evolution.IndianHunter.Character.NPC;
using Evolution.IndianHunter.Character.Player;
using Evolution.IndianHunter.GUI.Controls;
using Evolution.IndianHunter.Web;
using Evolution.IndianHunter.World;
using Evolution.IndianHunter.World.Items;
using Evolution.IndianHunter.World.Weapons;
using Evolution.IndianHunter.GUI;
using Evolution.World;
using Lanvovio.Mobile;
using Lanvovio.Mobile.UI;
using UnityEngine;
using Xunit;

using static Game.Tests.LayoutUI;

namespace Game.Tests
{
	/// <summary>A story level's quest, its points and what the player finds on the way (QuestLibrary, host QuestScenes).</summary>
	public class QuestTests
	{
		/// <summary>
		/// The level loaded as the level buttons load it, with the mouse; a level an earlier test
		/// left standing is left first, as the game leaves a level, so its quests listen no more.
		/// </summary>
		static PlayerRideCharacter Start(Level level)
		{
			LayoutUI.Load(true);
			// Layouts that earlier tests loaded leave their timer displays on the TIMER channel,
			// each adding the timer points again: only the shown layout's display stays.
			var timers = (List<Action<ActionData>>)typeof(ActionChannel).GetField("_Handlers", BindingFlags.NonPublic | BindingFlags.Instance)
				.GetValue(EvoApplication.ActionChannels["TIMER"]);
			timers.RemoveAll(h => h.Target is BehaviourBase b && b.Parent != UIContext.Instance["timerDisplay"]);
			Application.platform = RuntimePlatform.WindowsPlayer;
			REFACTOR_LEGACY_TODO.CombatMode = false;
			UnityEngine.Random.seed = 1;
			Time.timeScale = 1f;
			EvoApplication.TriggerLevelLeft();
			StateManager.LoadLevel(level);
			EngineHost.Step(3);
			var player = (PlayerRideCharacter)UnityEngine.Object.FindObjectOfType(typeof(PlayerRideCharacter));
			Assert.Equal(level, StateManager.LevelStates.Level);
			return player;
		}

		static string[] Goals()
		{
			return Get<Control>("IH_MissionGoalsDisplay").Children.OfType<Image>().Where(Shown)
				.Select(p => p.Children.OfType<IHTextBlock>().Single().Text).ToArray();
		}

		/// <summary>Walks straight ahead until the condition holds.</summary>
		static void Walk(Func<bool> until)
		{
			EngineHost.KeyState(KeyCode.UpArrow, true);
			try { Assert.True(Booted.Until(until, 10)); }
			finally { EngineHost.KeyState(KeyCode.UpArrow, false); }
		}

		/// <summary>A spear flown at level 1's target onto a hit zone, as the combat player's Shoot flies it.</summary>
		static void Throw(Hitzone zone)
		{
			var board = (Darthboard)UnityEngine.Object.FindObjectOfType(typeof(Darthboard));
			Vector3 start = board.transform.position - new Vector3(0f, 0f, 6f);
			var spear = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("WeaponPrefabs/wpn_Spear0_prefab", typeof(GameObject)), start, Quaternion.identity);
			new GameObject("PointOfImpact").transform.parent = spear.transform;
			spear.transform.Find("PointOfImpact").localPosition = Vector3.zero;
			spear.AddComponent<Projectile>().Init(Vector3.zero, start, 1f, board, zone);
		}

		static bool ResultShown()
		{
			return StateManager.ActiveUI == UIState.Highscores;
		}

		[Fact]
		public void Job5_Level01GoalsAndTimerShowAndATargetHitEndsTheLevelOnTheResultScreen()
		{
			var player = Start(Level.Level_01);
			var over = new List<string>();
			Action<ActionData> misc = a => over.Add(a.Name);
			EvoApplication.ActionChannels["MISC"].Add(misc);
			try
			{
				Assert.Equal(new[] { "Go to the practice range by the river." }, Goals());
				Assert.True(Shown(Get<Control>("timerDisplay")));
				Walk(() => Goals().Length == 2);
				Assert.Equal(new[] { "Hit the target within 5 minutes.", "The closer to the middle, the more points." }, Goals());
				EngineHost.Wait(10f);
				Assert.StartsWith("04:4", Get<IHButton>("timerDisplay").Text);

				bool rabbit = AchievementManager.Instance.IsAchievementComplete(AchievementIdentifier.HuntRabbit);
				Throw(Hitzone.Core);
				Assert.True(Booted.Until(ResultShown));
				EngineHost.Step();
				Assert.Equal(300, StateManager.LevelStates.HuntPoints);
				// About 286 s were left: two points a second on the normal difficulty.
				Assert.InRange(StateManager.LevelStates.TimerPoints, 560, 580);
				Assert.Contains("IH_LEVEL_01_OVER", over);
				Assert.Equal(new[] { "IH:Highscores" }, Screens());
				Assert.Equal(StateManager.LevelStates.Points.ToString(), Get<TextBlock>("levelScore").Text);
				Assert.True(StateManager.Highscores[Level.Level_01] >= StateManager.LevelStates.Points);
				Assert.True(StateManager.LevelSucceededStates["IH_LEVEL_01"]);
				Assert.True(AchievementManager.Instance.IsAchievementComplete(AchievementIdentifier.HuntRabbit));
				Assert.Equal(!rabbit, Get<UIStateContainer>("IH:Highscores").Children.OfType<AchievementWindow>().Any(Shown));
			}
			finally
			{
				EvoApplication.ActionChannels["MISC"].Remove(misc);
			}
		}

		[Fact]
		public void Job5_WhenTheTimeRunsOutTheLevelFails()
		{
			Start(Level.Level_01);
			Walk(() => Goals().Length == 2);
			Assert.True(Booted.Until(ResultShown, 300));
			EngineHost.Step();
			Assert.True(StateManager.LevelStates.Failed);
			Assert.Equal(0, StateManager.LevelStates.TimerPoints);
			Assert.False(Get<Control>("nextLevel").Visible);
		}

		[Fact]
		public void Job5_HuntLevelsFollowTheTracksAndEndBackAtTheCamp_Level04UnlocksTheTrousers()
		{
			var player = Start(Level.Level_04);
			Assert.Equal(new[] { "Follow the tracks of the animals." }, Goals());
			Walk(() => Goals().Length == 1 && Goals()[0].StartsWith("Hunt"));
			Assert.Equal(new[] { "Hunt and come back to the camp within 10 minutes." }, Goals());
			player.transform.position = new Vector3(0f, 0.05f, -15f);
			Assert.True(Booted.Until(ResultShown));
			Assert.Contains("avatar_a_pants_all_11_01", IHWebserviceManager.Instance.Inventory.Unlocked);
		}
	}
}
