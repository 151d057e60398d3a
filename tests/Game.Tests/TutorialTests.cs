using System;
using System.Collections.Generic;
using System.Linq;
using Evolution.IndianHunter;
using Evolution.IndianHunter.GUI;
using Evolution.IndianHunter.GUI.Controls;
using Evolution.IndianHunter.Types;
using Evolution.IndianHunter.Web;
using Evolution.Quests;
using Lanvovio.Mobile;
using Lanvovio.Mobile.UI;
using UnityEngine;
using Xunit;

using static Game.Tests.Booted;
using static Game.Tests.LayoutUI;

namespace Game.Tests
{
	/// <summary>
	/// The tutorials of TutorialLibrary as StateManager's TutorialManager runs them for a player of
	/// the web service, with the layout's tutorial overlay.
	/// </summary>
	public class TutorialTests
	{
		/// <summary>The tutorial steps now running, in the tree's order.</summary>
		static string[] Running()
		{
			return All(StateManager.TutorialManager).Where(q => q.State == QuestState.Active && q.Info.Name.StartsWith("IH_TUTORIAL")).Select(q => q.Info.Name).ToArray();
		}

		static IEnumerable<Quest> All(IEnumerable<Quest> quests)
		{
			return quests.SelectMany(q => new[] { q }.Concat(All(q.Childs)));
		}

		static QuestState StateOf(string step)
		{
			return All(StateManager.TutorialManager).Single(q => q.Info.Name == step).State;
		}

		/// <summary>The steps the web service keeps in the player's IH_TUTORIAL group, once every request is answered.</summary>
		static string[] Stored()
		{
			Settle();
			var group = Reply<IHWebserviceManager.GroupResponse>(cb => Web.GetGroupValues("IH_TUTORIAL", cb));
			return group.Pairs == null ? new string[0] : group.Pairs.Keys.OrderBy(k => Array.IndexOf(Running(), k)).ToArray();
		}

		/// <summary>The shown image of the layout with the given picture.</summary>
		static bool Showing(string texture)
		{
			return UIContext.Instance.OfType<Image>().Any(i => Shown(i) && i.Texture != null && i.Texture.name == texture);
		}

		/// <summary>A new player of this device: registered, its data loaded, the map shown.</summary>
		static void NewPlayer(string name, string mail)
		{
			Load();
			PlayerPrefs.DeleteKey("IH_HAS_BEEN_ON_MAP");
			StateManager.ActiveUI = UIState.RegistrationMenu;
			Web.SelectClan(Clan.Comanche);
			Web.Register(name, "pw", mail);
			Assert.True(Until(() => StateManager.ActiveUI == UIState.Map));
		}

		[Fact]
		public void TheTutorialsStartOnTheMapAndGoOnByTheirConditionsWithTheirGroupAndOverlay()
		{
			Ensure();
			bool enabled = StateManager.TutorialsEnabled;
			StateManager.TutorialsEnabled = true;
			try
			{
				// The first time on the map: the first step completes and starts its followers,
				// which the web service keeps in the player's IH_TUTORIAL group.
				NewPlayer("Tutor Toad", "toad@tutorial.org");
				Assert.Equal(new[] { "IH_TUTORIAL_JUMP", "IH_TUTORIAL_RIDING", "IH_TUTORIAL_LEVEL02_COMPLETED" }, Stored());
				Assert.Equal(QuestState.Completed, StateOf("IH_TUTORIAL_FIRST_TIME_ON_MAP"));
				Assert.Equal(Stored(), Running());
				Assert.Equal(1, PlayerPrefs.GetInt("IH_HAS_BEEN_ON_MAP"));

				// The first region played to its end (as its button and its HUD's leave button do)
				// ends on the map's screen: the step's conditions hold, its trigger shows the region
				// tutorial and the next step starts, highlighting the region's button.
				StateManager.LoadLevel(Level.Region_01);
				EngineHost.Wait(1);
				StateManager.LeaveLevel(true, false);
				EngineHost.Wait(1);
				Assert.Equal(QuestState.Completed, StateOf("IH_TUTORIAL_LEVEL02_COMPLETED"));
				Assert.Equal(new[] { "IH_TUTORIAL_JUMP", "IH_TUTORIAL_RIDING", "IH_TUTORIAL_GO_INTO_REGION" }, Stored());
				Assert.Equal(1, PlayerPrefs.GetInt("IH_HIGHLIGHT_REGION_01_BUTTON"));
				Assert.Equal("1", Reply<IHWebserviceManager.KeyStorePair>(cb => Web.GetValue("IH_HIGHLIGHT_REGION_01_BUTTON", "PLAYERPREFS", cb)).Value);

				// The overlay: the region's picture over the darkened screen, and its text; a tap
				// on the text (one page) lifts the darkening, the picture stays.
				var text = Get<MultiTextBlock>("tutorialTextBlock");
				Assert.True(Showing("UI/tutorial/region") && Showing("UI/darkenTex"));
				Assert.Equal("Tap the region on the map to go hunting there.", text.Text);
				Click("tutorialTextBlock");
				Assert.False(Shown(text) || Showing("UI/darkenTex"));
				Assert.True(Showing("UI/tutorial/region"));

				// Entering a region completes that step: the wood step follows. With tutorials off
				// its overlay stays closed (the level load closed the region's).
				StateManager.TutorialsEnabled = false;
				StateManager.LoadLevel(Level.Region_01);
				EngineHost.Wait(1);
				Assert.Equal(new[] { "IH_TUTORIAL_JUMP", "IH_TUTORIAL_RIDING", "IH_TUTORIAL_START_WOOD_HARVEST" }, Stored());
				Assert.Equal(Stored(), Running());
				Assert.False(Showing("UI/tutorial/region") || Showing("UI/tutorial/wood"));
			}
			finally
			{
				StateManager.TutorialsEnabled = enabled;
			}
		}

		[Fact]
		public void WithTutorialsOffInTheOptionsANewPlayerGetsNoTutorial()
		{
			NewPlayer("Tutor Teal", "teal@tutorial.org");
			bool enabled = StateManager.TutorialsEnabled;
			StateManager.TutorialsEnabled = true;
			Application.platform = RuntimePlatform.WindowsPlayer;
			try
			{
				Click("mapOptionsButton");
				Click("tutorialToggle");
				// A running step shows no popup: the first region played and left.
				StateManager.LoadLevel(Level.Region_01);
				EngineHost.Wait(1);
				StateManager.LeaveLevel(true, false);
				EngineHost.Wait(1);
				Assert.Empty(UnityEngine.Object.FindObjectsOfType<TutorialViewController>());
				// A new player's steps do not start.
				NewPlayer("Tutor Tit", "tit@tutorial.org");
				Assert.Empty(Running());
			}
			finally
			{
				StateManager.TutorialsEnabled = enabled;
				Application.platform = RuntimePlatform.IPhonePlayer;
			}
		}

		[Fact]
		public void StoredStepsResumeAtTheNextLoginAndAResetStartsTheTutorialsAgain()
		{
			NewPlayer("Tutor Tern", "tern@tutorial.org");
			string[] first = { "IH_TUTORIAL_JUMP", "IH_TUTORIAL_RIDING", "IH_TUTORIAL_LEVEL02_COMPLETED" };
			Assert.Equal(first, Stored());

			// The next login restarts the stored steps; the first step is not run again.
			Web.Logout();
			StateManager.ActiveUI = UIState.LoginMenu;
			Web.Login("tern@tutorial.org", "pw");
			Assert.True(Until(() => StateManager.ActiveUI == UIState.Map));
			Assert.Equal(first, Stored());
			Assert.Equal(first, Running());
			Assert.Equal(QuestState.Inactive, StateOf("IH_TUTORIAL_FIRST_TIME_ON_MAP"));

			// A reset forgets the steps and the flags and starts from the first step on the map.
			PlayerPrefs.SetInt("IH_HIGHLIGHT_TIPI_BUTTON", 1);
			bool done = false;
			StateManager.TutorialManager.ResetTutorials(() => done = true);
			Assert.True(Until(() => done));
			Assert.False(PlayerPrefs.HasKey("IH_HIGHLIGHT_TIPI_BUTTON"));
			Assert.Equal(QuestState.Completed, StateOf("IH_TUTORIAL_FIRST_TIME_ON_MAP"));
			Assert.Equal(first, Stored());
			Assert.Equal(first, Running());
		}
	}
}
