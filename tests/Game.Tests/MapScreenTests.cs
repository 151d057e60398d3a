using System;
using System.Collections.Generic;
using System.Linq;
using Evolution;
using Evolution.IndianHunter;
using Evolution.IndianHunter.GUI;
using Evolution.IndianHunter.Types;
using Evolution.IndianHunter.Web;
using Evolution.IndianHunter.World.Resources;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

using static Game.Tests.Booted;

namespace Game.Tests
{
	/// <summary>
	/// The NGUI map and tutorials in the map scene of host/MapScenes.cs, as a
	/// signed-up player reaches it, under the camp UI's NGUI root.
	/// </summary>
	public class MapScreenTests : EngineTest
	{
		/// <summary>Signs up; the client then loads the map.</summary>
		static void SignUp(string name)
		{
			// English texts, in NGUI's copy too (a language change refreshes it).
			StateManager.Language = SystemLanguage.English;
			Localization.Refresh();
			Booted.SignUp(name, "map.test");
			Assert.Equal("IH_Map", Application.loadedLevelName);
		}

		/// <summary>The map's NGUI root with the camp screens.</summary>
		static void MapUI()
		{
			EngineHost.Step(2);
			Settle();
		}

		/// <summary>The player's succeeded levels on the service, loaded as the login loads them.</summary>
		static void Succeeded(params string[] levels)
		{
			foreach (string level in levels)
				Web.StoreValue(SavedLevelSucceededStates.SAVED_LEVEL_STATES_KEY + level, "1", "LEVELSTATES", true);
			Settle();
			StateManager.LevelSucceededStates.ResetLevelStates(null);
			StateManager.LevelSucceededStates.LoadSavedStatesFromWebservice();
			Settle();
		}

		static LevelButtonBehaviour Button(LevelID level)
		{
			return GameObject.Find("LevelButtons/" + level + "MapButton").GetComponent<LevelButtonBehaviour>();
		}

		/// <summary>A tap on the level's marker, seen by the map's camera.</summary>
		static void Tap(LevelID level)
		{
			Vector3 point = GameObject.Find("MapCamera").camera.WorldToScreenPoint(Button(level).transform.position);
			EngineHost.Tap(new Vector2(point.x, Screen.height - point.y));
			EngineHost.Step(2);
		}

		static bool Shown(LevelID level)
		{
			var button = Button(level);
			Assert.Equal(button.renderer.enabled, button.collider.enabled);
			return button.collider.enabled;
		}

		static bool Highlighted(LevelID level)
		{
			return Button(level).transform.Find("MapHighlight(Clone)") != null;
		}

		static HarvestableInfo Harvest(LevelID level, int secondsLeft)
		{
			int now = Web.NormalizedTime;
			return new HarvestableInfo { Level = level, HType = HarvestableType.Wood, Resource = ResourceType.Wood, StartTime = now, HarvestingTime = secondsLeft };
		}

		[Fact]
		public void MapButtonsOpenAfterTheirLevelsWithTheLastOneHighlightedAndRegionsCountTheirHarvests()
		{
			var tutorial = new List<string>();
			Action<ActionData> listen = a => tutorial.Add(a.Name + " " + a.State);
			Booted.Ensure();
			EvoApplication.ActionChannels["TUTORIAL"].Add(listen);
			PlayerPrefs.DeleteKey("IH_MULTIPLAYER_UNLOCKED");
			PlayerPrefs.DeleteKey("IH_HIGHLIGHT_LEVEL_01_BUTTON");
			try
			{
				SignUp("Map Walker");
				MapUI();
				// The map tells the tutorials that the player is on it.
				Assert.Contains("FirstTimeOnMap Request", tutorial);

				Succeeded("IH_LEVEL_01");
				EngineHost.Wait(2.1f);
				Assert.True(Shown(LevelID.Level_01));
				Assert.True(Shown(LevelID.Level_02));
				Assert.False(Shown(LevelID.Level_03));
				Assert.False(Shown(LevelID.Region_01));
				Assert.True(Highlighted(LevelID.Level_02));
				Assert.False(Highlighted(LevelID.Level_01));

				// Level 2 won: the next level and the regions open, the highlight moves on; the
				// challenge waits for its condition too.
				Succeeded("IH_LEVEL_02");
				EngineHost.Wait(2.1f);
				Assert.True(Shown(LevelID.Level_03));
				Assert.True(Shown(LevelID.Region_01));
				Assert.False(Shown(LevelID.Challenge_01));
				Assert.True(Highlighted(LevelID.Level_03));
				Assert.False(Highlighted(LevelID.Level_02));
				PlayerPrefs.SetInt("IH_MULTIPLAYER_UNLOCKED", 1);
				EngineHost.Wait(2.1f);
				Assert.True(Shown(LevelID.Challenge_01));

				// A tapped level marker opens the level popup and tells the tutorials which level it is.
				Tap(LevelID.Level_03);
				var popup = Object.FindObjectsOfType<LevelPopupViewController>().Single();
				Assert.Equal("UI Root (2D)", popup.transform.parent.name);
				Assert.Equal("IH_LEVEL_03", popup.LevelNameKey);
				Assert.Equal("IH_Level_03_DescKey", popup.LevelDescKey);
				Assert.Equal(LevelID.Level_03, popup.GetComponentInChildren<ButtonLoadSceneBehaviour>().Scene);
				Assert.Contains("Level_03 Active", tutorial);
				Object.Destroy(popup.gameObject);

				// Two harvests growing and one ready in the first region, one growing in the second.
				ResourceManager.Instance.HarvestableDataLoadedHandle(new List<HarvestableInfo>
				{
					Harvest(LevelID.Region_01, 600), Harvest(LevelID.Region_01, 900), Harvest(LevelID.Region_01, -5), Harvest(LevelID.Region_02, 600),
				});
				EngineHost.Wait(2.1f);
				Assert.Equal(2, Button(LevelID.Region_01).HarvestingItemCount);
				Assert.Equal(1, Button(LevelID.Region_01).CollectableItemsCount);
				Assert.Equal(1, Button(LevelID.Region_02).HarvestingItemCount);
				Tap(LevelID.Region_01);
				var region = Object.FindObjectsOfType<RegionLevelPopupViewController>().Single();
				Assert.Equal("Harvesting: 2", region.harvestingText);
				Assert.Equal("Ready to collect: 1", region.collectableText);
				Assert.Equal(LevelID.Region_01, region.GetComponentInChildren<ButtonLoadSceneBehaviour>().Scene);
			}
			finally
			{
				EvoApplication.ActionChannels["TUTORIAL"].Remove(listen);
				PlayerPrefs.DeleteKey("IH_MULTIPLAYER_UNLOCKED");
				StateManager.LevelSucceededStates.ResetLevelStates();
				ResourceManager.Instance.HarvestableDataLoadedHandle(new List<HarvestableInfo>());
			}
		}

		[Fact]
		public void ATutorialQuestOpensItsPopupHighlightsTheRegionAndSetsTheMissionGoalUntilTheRegionIsEntered()
		{
			Booted.Ensure();
			PlayerPrefs.DeleteKey("IH_HIGHLIGHT_MULTIPLAYER_BUTTON");
			try
			{
				SignUp("Tutorial Taker");
				// Back on the map as from a level (a region played before would count as entered).
				StateManager.LoadLevel(Level.Map);
				EngineHost.Step(3);
				Assert.Equal(Level.Map, StateManager.LevelStates.Level);
				MapUI();
				var goal = GameObject.Find("MissionGoal").GetComponent<OutgameMissionGoalController>();
				// The steps a new player's first visit of the map started are cleared, on the device and the service.
				foreach (string key in Reply<IHWebserviceManager.GroupResponse>(cb => Web.GetGroupValues("IH_TUTORIAL", cb)).Pairs.Keys)
					Web.RemoveKeyValue("IH_TUTORIAL", key);
				StateManager.TutorialManager.Clear();

				// A tutorial the player has begun is resumed from the service, as after a login.
				Web.AddValue("IH_TUTORIAL_GO_INTO_REGION", "100", "IH_TUTORIAL");
				Settle();
				StateManager.TutorialManager.StartTutorials();
				Settle();
				var popup = Object.FindObjectsOfType<TutorialViewController>().Single();
				Assert.Equal("IH_TUTORIAL_GO_INTO_REGION", popup.TutorialIdentifier);
				Assert.Equal("UI Root (2D)", popup.transform.parent.name);
				Assert.True(Highlighted(LevelID.Region_01));
				Assert.Equal(1, PlayerPrefs.GetInt("IH_HIGHLIGHT_REGION_01_BUTTON"));
				Assert.True(goal.MissionGoalObject.activeSelf);
				Assert.Equal("Go into a region.", goal.MissionGoalLabel.text);

				// A highlighted NGUI button loses its highlight, for good, when tapped.
				var multiplayer = GameObject.Find("MultiplayerButton");
				new ActionData(this, "HIGHLIGHT_MULTIPLAYER_BUTTON", ActionState.Started).Send("TUTORIAL");
				Assert.NotNull(multiplayer.transform.Find("Tutorial_ButtonHighlight(Clone)"));
				multiplayer.SendMessage("OnClick");
				EngineHost.Step();
				Assert.Null(multiplayer.transform.Find("Tutorial_ButtonHighlight(Clone)"));
				Assert.Equal(0, PlayerPrefs.GetInt("IH_HIGHLIGHT_MULTIPLAYER_BUTTON", 1));

				// Entering the region completes the quest: its popup closes, the highlight goes and
				// the next step (harvest wood) is the goal on the map.
				Button(LevelID.Region_01).OnLevelSelection();
				EngineHost.Step();
				Object.FindObjectsOfType<ButtonLoadSceneBehaviour>().Single(b => b.name == "PlayButton").SendMessage("OnClick");
				Assert.True(Until(() => Application.loadedLevelName == "IH_Region_01"));
				Settle();
				Assert.True(popup == null);
				StateManager.LoadLevel(Level.Map);
				Assert.True(Until(() => Application.loadedLevelName == "IH_Map"));
				EngineHost.Step(2);
				goal = GameObject.Find("MissionGoal").GetComponent<OutgameMissionGoalController>();
				Assert.Equal("Collect wood.", goal.MissionGoalLabel.text);
			}
			finally
			{
				StateManager.TutorialManager.Clear();
				PlayerPrefs.DeleteKey("IH_HIGHLIGHT_REGION_01_BUTTON");
				PlayerPrefs.DeleteKey("IH_HIGHLIGHT_MULTIPLAYER_BUTTON");
			}
		}
	}
}
