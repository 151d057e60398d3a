using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Evolution;
using Evolution.Achievements;
using Evolution.CombatMiniGame;
using Evolution.IndianHunter;
using Evolution.IndianHunter.Character;
using Evolution.IndianHunter.Character.NPC;
using Evolution.IndianHunter.Character.Player;
using Evolution.IndianHunter.GUI.Controls;
using Evolution.IndianHunter.Web;
using Evolution.IndianHunter.World;
using Evolution.IndianHunter.World.Items;
using Evolution.IndianHunter.Types;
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
	public class QuestTests : IDisposable
	{
		/// <summary>The level is left as the game leaves it, the booted platform and time back.</summary>
		public void Dispose()
		{
			EvoApplication.TriggerLevelLeft();
			Application.platform = RuntimePlatform.IPhonePlayer;
			Time.timeScale = 1f;
		}

		/// <summary>
		/// The level loaded as the level buttons load it, with the mouse; a level an earlier test
		/// left standing is left first, as the game leaves a level, so its quests listen no more.
		/// </summary>
		static CharacterBase Start(Level level)
		{
			LayoutUI.Load(true);
			// Layouts that earlier tests loaded leave their timer displays on the TIMER channel,
			// each adding the timer points again: only the shown layout's display stays.
			var timers = (List<Action<ActionData>>)typeof(ActionChannel).GetField("_Handlers", BindingFlags.NonPublic | BindingFlags.Instance)
				.GetValue(EvoApplication.ActionChannels["TIMER"]);
			timers.RemoveAll(h => h.Target is BehaviourBase b && b.Parent != UIContext.Instance["timerDisplay"]);
			// The PlayerCharacterExtensions player (level 1) walks with the stick of the touch screen, the riding one with the keys.
			Application.platform = level == Level.Level_01 ? RuntimePlatform.IPhonePlayer : RuntimePlatform.WindowsPlayer;
			REFACTOR_LEGACY_TODO.CombatMode = false;
			UnityEngine.Random.seed = 1;
			Time.timeScale = 1f;
			EvoApplication.TriggerLevelLeft();
			// Levels are started from the level menu (a layout loaded later shows its HUD on the change).
			StateManager.ActiveUI = UIState.LevelMenu;
			StateManager.LoadLevel(level);
			EngineHost.Step(3);
			var player = (CharacterBase)EvoApplication.PlayerCharacter;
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
			if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
				// The stick on the screen's left half, pushed up for 8 s.
				EngineHost.Drag(new Vector2(200f, 600f), new Vector2(200f, 500f), 240);
				EngineHost.Step(242);
				Assert.True(until());
				return;
			}
			EngineHost.KeyState(KeyCode.UpArrow, true);
			try { Assert.True(Booted.Until(until, 10)); }
			finally { EngineHost.KeyState(KeyCode.UpArrow, false); }
		}

		/// <summary>A spear flown at level 1's target onto a hit zone, as the combat player's Shoot flies it.</summary>
		internal static void Throw(Hitzone zone)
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
		public void Level01GoalsAndTimerShowAndATargetHitEndsTheLevelOnTheResultScreen()
		{
			var player = Start(Level.Level_01);
			var over = new List<string>();
			Action<ActionData> misc = a => over.Add(a.Name);
			EvoApplication.ActionChannels["MISC"].Add(misc);
			try
			{
				Assert.Equal(new[] { Text("IH_LEVEL_01_RANGE_GOAL_1") }, Goals());
				Assert.True(Shown(Get<Control>("timerDisplay")));
				Walk(() => Goals().Length == 2);
				Assert.Equal(new[] { Text("IH_LEVEL_01_TARGET_GOAL_1").Replace("[n]", "5"), Text("IH_LEVEL_01_TARGET_GOAL_2") }, Goals());
				EngineHost.Wait(10f);
				Assert.StartsWith("04:4", Get<IHButton>("timerDisplay").Text);

				bool rabbit = AchievementManager.Instance.IsAchievementComplete(AchievementIdentifier.HuntRabbit);
				Throw(Hitzone.Core);
				EngineHost.Wait(2f);
				Throw(Hitzone.Core);
				EngineHost.Wait(2f);
				Assert.False(ResultShown());
				Throw(Hitzone.Core);
				Assert.True(Booted.Until(ResultShown));
				EngineHost.Step();
				Assert.Equal(900, StateManager.LevelStates.HuntPoints);
				// About 282 s were left: two points a second on the normal difficulty.
				Assert.InRange(StateManager.LevelStates.TimerPoints, 550, 575);
				Assert.Contains("IH_LEVEL_01_OVER", over);
				Assert.Equal(new[] { "IH:Highscores" }, Screens());
				Assert.Equal(StateManager.LevelStates.Points.ToString(), Get<TextBlock>("levelScore").Text);
				Assert.True(StateManager.Highscores[Level.Level_01] >= StateManager.LevelStates.Points);
				Assert.True(StateManager.LevelSucceededStates["IH_LEVEL_01"]);
				Assert.True(AchievementManager.Instance.IsAchievementComplete(AchievementIdentifier.HuntRabbit));
				Assert.Equal(!rabbit, Get<UIStateContainer>("IH:Highscores").Children.OfType<AchievementWindow>().Any(w => w.Name == "ctrl_HuntRabbit"));
			}
			finally
			{
				EvoApplication.ActionChannels["MISC"].Remove(misc);
			}
		}

		[Fact]
		public void WhenTheTimeRunsOutTheLevelFails()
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
		public void HuntLevelsFollowTheTracksAndEndBackAtTheCamp_Level04UnlocksTheTrousers()
		{
			var player = Start(Level.Level_04);
			Assert.Equal(new[] { Text("IH_LEVEL_04_TRACKS_GOAL_1") }, Goals());
			Walk(() => Goals().SequenceEqual(new[] { Text("IH_LEVEL_04_HUNT_GOAL_1").Replace("[n]", "10") }));
			player.transform.position = new Vector3(0f, 0.05f, -15f);
			Assert.True(Booted.Until(ResultShown));
			Assert.Contains("avatar_a_pants_all_11_01", IHWebserviceManager.Instance.Inventory.Unlocked);
		}

		[Fact]
		public void PointsAddUpOnTheDisplayAndTheResultAndTheBestRunStaysTheHighscore()
		{
			var player = Start(Level.Level_02);
			Assert.Equal(Text("TEXT_POINTS") + ": 0", Get<TextBlock>("pointDisplay").Text);
			Walk(() => StateManager.LevelStates.TrackPoints > 0);
			Assert.Equal(Text("TEXT_POINTS") + ": 20", Get<TextBlock>("pointDisplay").Text);
			player.transform.position = new Vector3(0f, 0.05f, 12f);
			Assert.True(Booted.Until(() => Goals().SequenceEqual(new[] { Text("IH_LEVEL_02_HUNT_GOAL_1").Replace("[n]", "10") })));
			player.transform.position = new Vector3(0f, 0.05f, -15f);
			Assert.True(Booted.Until(ResultShown));
			EngineHost.Step();
			int best = StateManager.LevelStates.Points;
			Assert.InRange(StateManager.LevelStates.TimerPoints, 1150, 1200);
			Assert.Equal(20 + StateManager.LevelStates.TimerPoints, best);
			Assert.Equal(new[] { "20", StateManager.LevelStates.TimerPoints.ToString(), best.ToString() },
				new[] { "trackScore", "timerScore", "levelScore" }.Select(n => Get<TextBlock>(n).Text));
			// Level 2's five feather limits lie below.
			Assert.Equal(5, StateManager.LevelStates.Feathers);
			best = Math.Max(best, StateManager.Highscores[Level.Level_02]);
			Assert.Equal(best, StateManager.Highscores[Level.Level_02]);

			// A slower run without the tracks scores less: the best stays.
			player = Start(Level.Level_02);
			Assert.Equal(0, StateManager.LevelStates.Points);
			player.transform.position = new Vector3(0f, 0.05f, 12f);
			EngineHost.Wait(60f);
			player.transform.position = new Vector3(0f, 0.05f, -15f);
			Assert.True(Booted.Until(ResultShown));
			EngineHost.Step();
			Assert.True(StateManager.LevelStates.Points < best - 100);
			Assert.Equal(best, StateManager.Highscores[Level.Level_02]);
			Assert.Equal(StateManager.Highscores.OverallScore.ToString(), Get<TextBlock>("overallScore").Text);
		}

		[Fact]
		public void PickupsWalkByTracksAndTheLearnBoxPayOnce()
		{
			var player = Start(Level.Level_02);
			var trail = GameObject.Find("Trail");
			int trails = player.Inventory.Where(slot => slot.Item == ItemLibrary.GetItem(IH_ItemType.TRAIL)).Sum(slot => slot.Count);
			// Tapped from afar it neither scores nor goes: it stays where it lies.
			trail.SendMessage("OnClick");
			EngineHost.Step();
			Assert.Equal(0, StateManager.LevelStates.MiscPoints);
			Assert.True(trail != null);
			player.transform.position = new Vector3(-1f, 0.05f, 2f);
			EngineHost.Step();
			trail.SendMessage("OnClick");
			EngineHost.Step();
			Assert.Equal(25, StateManager.LevelStates.MiscPoints);
			Assert.True(trail == null);
			Assert.Equal(trails + 1, player.Inventory.Where(slot => slot.Item == ItemLibrary.GetItem(IH_ItemType.TRAIL)).Sum(slot => slot.Count));
			// The tracks are taken by walking over them.
			player.transform.position = new Vector3(0f, 0.05f, 2f);
			Walk(() => GameObject.Find("Tracks") == null);
			Assert.Equal(20, StateManager.LevelStates.TrackPoints);
			Assert.Contains(player.Inventory, slot => slot.Item == ItemLibrary.GetItem(IH_ItemType.IH_LEVEL_03_BISON_TRACK) && slot.Count == 1);

			// Level 1's info box shows near the target; a tap opens the learn box over the paused game.
			Start(Level.Level_01);
			Walk(() => GameObject.Find("InfoBox(Clone)") != null);
			// The learn box as the keyboard platform shows it.
			Application.platform = RuntimePlatform.WindowsPlayer;
			GameObject.Find("InfoBox(Clone)").SendMessage("OnClick");
			EngineHost.Step();
			var box = Get<IHButton>("itemInfoBox");
			Assert.True(Shown(box));
			Assert.Equal(0f, Time.timeScale);
			Assert.Equal(Text("IH_LEVEL_01_SHOOTTARGET_1"), Get<TextBlock>("iteminfoboxtextarea").Text);
			Click("LeanboxRight");
			Assert.Equal(Text("IH_LEVEL_01_SHOOTTARGET_HEAD"), Get<TextBlock>("iteminfoboxtextarea").Text);
			Assert.False(Shown(Get<Control>("LeanboxRight")));
			// Closed after two pages: 75 feather points, times the learning-box bonus of the crafted items.
			ClickAt(box.GlobalPosition + new Vector2(box.Size.x / 2, 20f));
			Assert.False(Shown(box));
			Assert.Equal(1f, Time.timeScale);
			int points = (int)Math.Round(75 * AttributeManager.Instance.GetCachedAttributeValue(ItemAttributeType.LearningBoxesMoreEXP));
			Assert.Equal(points, StateManager.LevelStates.FeatherPoints);
			GameObject.Find("InfoBox(Clone)").SendMessage("OnClick");
			EngineHost.Step();
			ClickAt(box.GlobalPosition + new Vector2(box.Size.x / 2, 20f));
			Assert.Equal(points, StateManager.LevelStates.FeatherPoints);
		}

		[Fact]
		public void TheSpiritAnimalGuidesToTheActiveQuestsPlace()
		{
			var player = Start(Level.Level_02);
			var animal = GameObject.Find("SpiritAnimal(Clone)");
			var place = GameObject.Find("IH_LEVEL_02_TRACKS").transform.position;
			// Called again once back, it runs to the place again.
			for (int call = 0; call < 2; call++)
			{
				Click("spiritGuideButton");
				EngineHost.Step(3);
				Assert.True(Vector3.Distance(animal.transform.position, player.transform.position) < 2f, "at " + animal.transform.position);
				Assert.False(Get<ProgressButton>("spiritGuideButton").Active);
				// It runs to the place and leaves there (or after its lifetime); the button waits out its cooldown.
				float nearest = float.MaxValue;
				Assert.True(Booted.Until(() =>
				{
					if (animal.transform.position.y > -1000f) nearest = Math.Min(nearest, Vector3.Distance(animal.transform.position, place));
					return animal.transform.position.y < -1000f;
				}, 10));
				Assert.True(nearest < 5.5f, "came to " + nearest);
				Assert.False(Get<ProgressButton>("spiritGuideButton").Active);
				Assert.True(Booted.Until(() => Get<ProgressButton>("spiritGuideButton").Active, 45));
			}
		}

		[Fact]
		public void TheTargetIsHitWithTheGamesThrowAndScores()
		{
			Start(Level.Level_01);
			Walk(() => Goals().Length == 2);
			var player = UnityEngine.Object.FindObjectOfType<PlayerCharacterExtensions>();
			var board = (Darthboard)UnityEngine.Object.FindObjectOfType(typeof(Darthboard));
			// A tap on the target draws the bow; its clip's event starts the mini-game.
			Vector3 at = GameObject.Find("WorldEventCamera").camera.WorldToScreenPoint(board.transform.position);
			EngineHost.Tap(new Vector2(at.x, Screen.height - at.y));
			EngineHost.Step(2);
			Assert.True(board.IsMarked, "player at " + player.transform.position);
			LevelTests.Event(player, "OnWeaponEquippedComplete");
			// The crosshair tapped once locked, the power bar in the green (the core), the throw clip's event.
			var game = CombatMiniGameController.Instance;
			Assert.True(Booted.Until(() => game.Crosshair.transform.GetChild(0).gameObject.activeSelf, 10));
			LevelTests.Tap(game.Crosshair);
			Func<float> angle = () => game.PowerBar.Arrow.transform.localEulerAngles.z;
			Assert.True(Booted.Until(() => angle() < 8f || angle() > 352f, 3));
			LevelTests.Tap(game.PowerBar);
			EngineHost.Wait(0.6f);
			LevelTests.Event(player, "Shoot");
			Assert.True(Booted.Until(() => StateManager.LevelStates.HuntPoints == 300, 3));
		}

		[Fact]
		public void TheTargetScoresByHitZoneOnlyOnceTheRangeIsReachedAndTheWillowRingOnce()
		{
			Start(Level.Level_01);
			Throw(Hitzone.Core);
			EngineHost.Wait(2f);
			Assert.Equal(0, StateManager.LevelStates.HuntPoints);
			Walk(() => Goals().Length == 2);
			Throw(Hitzone.Edge);
			EngineHost.Wait(2f);
			Assert.Equal(100, StateManager.LevelStates.HuntPoints);
			Throw(Hitzone.Inner);
			EngineHost.Wait(2f);
			Assert.Equal(300, StateManager.LevelStates.HuntPoints);

			// Akecheta's willow ring in flight, a spear flying through it: 150 points, once.
			var ring = new GameObject("IH_Weidenring", typeof(Rigidbody), typeof(SphereCollider));
			ring.GetComponent<SphereCollider>().isTrigger = true;
			ring.transform.position = new Vector3(5f, 3f, 16f);
			ring.AddComponent<Weidenring>().Push(Vector3.forward);
			for (int i = 0; i < 2; i++)
			{
				var spear = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("WeaponPrefabs/wpn_Spear0_prefab", typeof(GameObject)),
					ring.transform.position - new Vector3(0f, 0f, 2f), Quaternion.identity);
				spear.rigidbody.velocity = ring.rigidbody.velocity + new Vector3(0f, 0f, 20f);
				EngineHost.Wait(0.3f);
			}
			Assert.Equal(450, StateManager.LevelStates.HuntPoints);
		}
	}
}
