/*
 * Each test drives the booted game's layout after Load(true) from the statically imported
 * LayoutUI, which builds the layout again unless its ingame screen and all background images are
 * still registered. Tests then query the UIContext registry, click controls through
 * LayoutUI.Click, which taps a shown control's centre and steps two frames, and read
 * StateManager's static state. The later tests build objects directly and use reflection on
 * private members to raise events or call callbacks without the rest of the game.
 * StateManager.ActiveUI, Application.platform and PlayerPrefs are static and outlive a test.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Evolution.Components.Character.Quests;
using Evolution.IndianHunter;
using Evolution.IndianHunter.GUI;
using Evolution.IndianHunter.GUI.Controls;
using Evolution.IndianHunter.GUI.Utilities;
using Evolution.IndianHunter.Tutorials.Conditions;
using Evolution.IndianHunter.Tutorials.Triggers;
using Evolution.IndianHunter.Types;
using Evolution.IndianHunter.Web;
using Evolution.IndianHunter.World;
using Evolution.IndianHunter.World.Items;
using Evolution.Quests;
using Lanvovio;
using Lanvovio.Mobile;
using Lanvovio.Mobile.UI;
using UnityEngine;
using Xunit;

using static Game.Tests.LayoutUI;

namespace Game.Tests
{
	/// <summary>The menus and HUD of the layout "UI" (Resources/UI.xml) as GameHUD loads them.</summary>
	public class LayoutUITests
	{
		[Fact]
		public void AfterThePreloaderTheLayoutsScreensAreRegisteredAndTheFirstScreenIsShown()
		{
			Load(true);
			// ToDictionary throws on a repeated key, so this line also requires every state
			// container to have a unique name.
			var screens = UIContext.Instance.OfType<UIStateContainer>().ToDictionary(c => c.Name, c => c.State);
			Assert.Equal(UIState.IngameHUD, screens["IH:Ingame"]);
			Assert.Equal(UIState.LoginMenu, screens["IH:Login"]);
			Assert.Equal(UIState.ConnectionError, screens["IH:ConnectionError"]);
			Assert.Equal(UIState.Loading, screens["IH:Loading"]);
			Assert.Equal(UIState.Map, screens["IH:Map"]);
			Assert.Equal(UIState.MainMenu, screens["IH:MainMenu"]);
			Assert.Equal(UIState.OptionMenu, screens["IH:Options"]);
			Assert.Equal(UIState.Highscores, screens["IH:Highscores"]);
			foreach (string name in new[] { "MainMenuNameButton", "difficultyTextBlock", "validationOutput", "selectedWeaponButton",
				"nextLevel", "levelRepeat", "gameOver", "LoadLevel4Button", "rank", "overallScore", "AkechetaImage", "levelRepeatChallenge",
				"huntScore-challenge", "VisSense", "VisHit", "hideuibutton", "mountbutton", "IH_MissionGoalsDisplay", "STATIC:BuildInterface" })
				Assert.NotNull(UIContext.Instance[name]);
			// Get<T> fails through Assert.IsAssignableFrom when the name is unregistered or holds
			// another type, so these lines assert type as well as presence.
			Get<TextField>("PromotionCode");
			Get<TextField>("LoginUsername");
			Get<PasswordTextField>("LoginPassword");
			Get<Evolution.IndianHunter.GUI.Controls.Joystick>("MobileJoystick");
			Get<Image>("JoystickBackground");
			Get<CameraTouchZone>("CameraTouchZone");
			Assert.NotNull(SoundSetting.GetSettings("IH:Sound:Map"));
			// The preloader's menu background (Preload.xml, BackgroundParent) heads the main menu.
			Assert.Same(UIContext.Instance["IH:MainMenu"], Booted.BackgroundImages.Single().Parent);
			Assert.Same(Booted.BackgroundImages.Single(), Get<UIStateContainer>("IH:MainMenu").Children[0]);

			// The first screen comes from the web service's answer to the login IHWebserviceManager
			// queues with the preloader: for a player without a stored account, the login screen.
			PlayerPrefs.DeleteKey("Username");
			// With both stored credentials gone, the service's answer is the one for a player
			// without an account.
			PlayerPrefs.DeleteKey("Password");
			IHWebserviceManager.Instance.AuthenticateUser();
			// The answer comes in over engine steps: up to 150 frames are stepped, stopping early
			// once the login state is active, and the assert below reports a timeout.
			for (int i = 0; i < 150 && StateManager.ActiveUI != UIState.LoginMenu; i++) EngineHost.Step();
			Assert.Equal(UIState.LoginMenu, StateManager.ActiveUI);
			// Screens keeps only containers shown along their whole parent chain, so this also
			// proves no other screen is visible.
			Assert.Equal(new[] { "IH:Login" }, Screens());
			// Nothing of the (closed) tutorial overlay covers it.
			Assert.DoesNotContain(UIContext.Instance.OfType<Image>(), i => Shown(i) && i.Texture != null && i.Texture.name == "UI/darkenTex");
			Assert.Equal(Text("IH_MENU_LOGIN_TITLE"), Get<TextBlock>("loginTitle").Text);
			// Without this, the equality above would also pass when the key is missing and both
			// sides are null.
			Assert.NotNull(Text("IH_MENU_LOGIN_TITLE"));
		}

		[Fact]
		public void MenuButtonsBackButtonsTheIngameMenuAndSwitchedContent()
		{
			Load(true);
			// Application.platform is static and read by later tests, so the finally block sets it
			// back even when an assert throws.
			Application.platform = RuntimePlatform.WindowsPlayer;
			try
			{
				// A guest: no one logged in (the service's refusals of the guest's calls change no screen).
				IHWebserviceManager.Instance.Logout();
				EngineHost.Step();
				Click("guestLoginButton");
				Assert.Equal(new[] { "IH:MainMenu" }, Screens());
				Assert.Equal(Text("IH_MENU_SERVER_LOG_IN"), Get<IHButton>("MainMenuNameButton").Text);

				Click("mainOptionsButton");
				Assert.Equal(new[] { "IH:Options" }, Screens());
				Click("optionsBackButton");
				Assert.Equal(UIState.MainMenu, StateManager.ActiveUI);

				Click("mainCreditsButton");
				Assert.Equal(new[] { "IH:Credits" }, Screens());
				Assert.True(Shown(Get<Panel>("CreditsTeam")));
				Click("creditsSponsorsTab");
				Assert.True(Shown(Get<Panel>("CreditsSponsors")));
				// The tabs switch panels: after the sponsors tab, neither other panel is visible
				// even by its own flag.
				Assert.False(Get<Panel>("CreditsTeam").Visible || Get<Panel>("CreditsSupport").Visible);
				Click("creditsBackButton");
				Assert.Equal(new[] { "IH:MainMenu" }, Screens());

				// A level: the HUD shows, its menu button pauses, options and back, resume.
				StateManager.LoadLevel(Level.Level_01);
				EngineHost.Wait(1);
				Assert.Equal(UIType.Game, StateManager.UIType);
				Assert.Equal(new[] { "IH:Ingame" }, Screens());
				Assert.False(Shown(Get<Panel>("IH:IngameMenu")));
				Click("ingameMenuButton");
				Assert.Equal(UIType.IngameMenu, StateManager.UIType);
				// A time scale of 0 shows the ingame menu pauses the game; the 1 after resume
				// shows it is restored.
				Assert.Equal(0f, Time.timeScale);
				Assert.True(Shown(Get<Panel>("IH:IngameMenu")));
				Click("ingameOptionsButton");
				Assert.Equal(new[] { "IH:Options" }, Screens());
				Click("optionsBackButton");
				// Back from options opened in a level returns to the ingame screen, not the main
				// menu.
				Assert.Equal(new[] { "IH:Ingame" }, Screens());
				Click("resumeButton");
				Assert.Equal(UIType.Game, StateManager.UIType);
				Assert.Equal(1f, Time.timeScale);
				Assert.False(Shown(Get<Panel>("IH:IngameMenu")));
			}
			finally
			{
				Application.platform = RuntimePlatform.IPhonePlayer;
			}
		}

		/// <summary>A behaviour that counts its updates.</summary>
		class Counter : BehaviourBase
		{
			/// <summary>
			/// Each call to InternalUpdate adds one, so a count above 1 after one Update shows a
			/// repeated update.
			/// </summary>
			public int Updates;
			public override bool AcceptsParent(IBehaviourContainer parent) { return true; }
			protected override void Initialize() { }
			protected override void Deinitialize() { }
			protected override void InternalUpdate() { Updates++; }
		}

		// UIStateContainer.cs:71: base.Update() inside UpdateInternal returned at once (re-entry guard).
		[Fact]
		public void AStateContainerUpdatesItsBehavioursAndChildrenOnlyWhileShown()
		{
			Load(true);
			// Credits_Awards is not the active UI at first, so the first Update must skip the
			// container's and its child's behaviours.
			var screen = new UIStateContainer { State = UIState.Credits_Awards };
			var child = new Panel();
			screen.AddChild(child);
			Counter own = new Counter(), childs = new Counter();
			screen.AddBehaviour(own);
			child.AddBehaviour(childs);
			screen.Update();
			Assert.Equal(0, own.Updates + childs.Updates);
			StateManager.ActiveUI = UIState.Credits_Awards;
			screen.Update();
			// One Update while shown runs each behaviour exactly once: 1 and 1, not 0 or 2.
			Assert.Equal(new[] { 1, 1 }, new[] { own.Updates, childs.Updates });
			// Both are built outside the layout, so they are disposed here.
			screen.Dispose();
			child.Dispose();
		}

		// LevelSettings.cs:165 keyed the table by the ctor argument; MultiTextBlock had no ctor(string).
		[Fact]
		public void NamelessSoundSettingsAndMultiTextBlocksComeFromTheParser()
		{
			Load(true);
			var parser = new UIXmlParser();
			parser.RegisterType<SoundSetting>("SoundSetting");
			parser.RegisterType<MultiTextBlock>("MultiTextBlock");
			string xml = "<UI><SoundSetting MinimumDelay=\"3\" /><MultiTextBlock name=\"layoutTestText\" /></UI>";
			parser.LoadXml(new MemoryStream(Encoding.UTF8.GetBytes(xml)), null);
			// The SoundSetting has no name attribute, so it is found by its MinimumDelay; Single
			// fails unless exactly one such setting is registered.
			var setting = UIContext.Instance.OfType<SoundSetting>().Single(s => s.MinimumDelay == 3);
			// Whatever name the parser gave it, the static lookup must return the same instance.
			Assert.Same(setting, SoundSetting.GetSettings(setting.Name));
			var text = Get<MultiTextBlock>("layoutTestText");
			setting.Dispose();
			text.Dispose();
		}

		// ActiveLevelCondition.cs:58 and StartCraftingCondition.cs:60 ANDed into a false Completed.
		[Fact]
		public void AndModeConditionsCompleteWhenEveryListedItemHasHappened()
		{
			Load(true);
			var context = new QuestContext(new QuestManager(null));
			var levels = new ActiveLevelConditionInfo(false, LevelID.Level_10, LevelID.Level_11).CreateConditionObject(context);
			var crafts = new StartCraftingConditionInfo(false, CraftingItemType.Riding, CraftingItemType.Jumping).CreateConditionObject(context);
			levels.Start();
			crafts.Start();
			// Delegates are immutable, so the private fields are read after Start: a reference
			// taken earlier would lack the conditions' handlers. Invoking them raises the events
			// without loading a level or calling the web service.
			var loaded = (Action<Level>)typeof(StateManager).GetField("_LevelLoaded", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
			var started = (Action<CraftingItem, CraftingStatus>)typeof(IHWebserviceManager)
				.GetField("_startedCrafting", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(IHWebserviceManager.Instance);
			loaded(Level.Level_10);
			started(new CraftingItem { Type = CraftingItemType.Riding }, null);
			// One of two listed items has happened for each condition, so neither may be complete
			// yet.
			Assert.False(levels.Completed || crafts.Completed);
			loaded(Level.Level_11);
			started(new CraftingItem { Type = CraftingItemType.Jumping }, null);
			Assert.True(levels.Completed && crafts.Completed);
			levels.Stop();
			crafts.Stop();
		}

		// AddPotionToInventoryTriggerInfo.cs:39 (and the jump/riding conditions) read the stored "1" as false.
		[Fact]
		public void AStoredOneMeansTheFreePotionWasGiven()
		{
			Load(true);
			var info = new AddPotionToInventoryTriggerInfo();
			// The private callback is invoked with a stored pair whose value is "1", as the key
			// store would hand it over.
			typeof(AddPotionToInventoryTriggerInfo).GetMethod("CallBack", BindingFlags.NonPublic | BindingFlags.Instance)
				.Invoke(info, new object[] { new IHWebserviceManager.KeyStorePair { Group = "MISC", Key = "IH_USER_HAS_RECEIVED_FREE_POTION", Value = "1" } });
			Assert.True(info.UserHasReceivedPotion);
		}
	}
}
