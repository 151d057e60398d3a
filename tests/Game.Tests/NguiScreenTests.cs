/*
 * Drives the game's NGUI menu screens end to end inside the booted engine. Each test signs up a
 * fresh player, makes sure the menu UI root exists, then calls the screen controllers' click
 * handlers directly. After each action it steps or settles the engine so the effects land before
 * the assertions run. The tests share global game state (StateManager, PlayerPrefs, the
 * web-service manager, EngineHost's URL map and settle time), so a test that changes one of these
 * puts it back in a finally block. Helpers such as Find, Click, Until, Reply and Settle are
 * reached through the static import of Booted or the EngineTest base.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evolution;
using Evolution.IndianHunter;
using Evolution.IndianHunter.GUI;
using Evolution.IndianHunter.Types;
using Evolution.IndianHunter.Web;
using Evolution.IndianHunter.World;
using Evolution.IndianHunter.World.Items;
using Evolution.IndianHunter.World.Resources;
using Evolution.Messages;
using Evolution.Web;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

using static Game.Tests.Booted;

namespace Game.Tests
{
	/// <summary>
	/// The NGUI screens with the prefabs of host/NguiScenes.cs, over the booted game
	/// and the game-server stand-in. A button's method is called as its onClick binding would.
	/// </summary>
	public class NguiScreenTests : EngineTest
	{
		/// <summary>
		/// Signs up under the given name with the second argument passed as is, then settles so the
		/// sign-up's replies have arrived and the player is logged in before the test goes on.
		/// </summary>
		static void SignUp(string name)
		{
			Booted.SignUp(name, "ngui.test");
			Settle();
		}

		static GameObject MenuUI()
		{
			// Reuses a UI root left tagged "2D-UI-Root" by an earlier test; only when none exists
			// does it build the camp UI and add the menu UI onto it. Two steps let the new screens
			// run their start-up, and Settle lets their first requests finish.
			GameObject root = GameObject.FindGameObjectWithTag("2D-UI-Root") ?? Host.NguiScenes.AddMenuUI(Host.CampScenes.AddCampUI());
			EngineHost.Step(2);
			Settle();
			return root;
		}

		[Fact]
		public void StateMachineEntersUpdatesAndExitsOnlyAlongItsTransitions()
		{
			var log = new List<string>();
			// Each state logs its enter, update and exit calls under its name, so the log records
			// the exact order in which the machine calls them.
			Func<string, State> state = name => new State(() => log.Add("enter " + name), () => log.Add(name), () => log.Add("exit " + name));
			State idle = state("idle"), aim = state("aim"), shoot = state("shoot");
			// Receives the completion callback that the animated aim-to-shoot transition hands
			// out; the change only finishes once the test invokes it.
			Action drawn = null;
			var transitions = new StateTransitions
			{
				new StateTransition(idle, aim),
				new StateTransition(aim, shoot, done => drawn = done),
				new StateTransition(shoot, idle),
			};
			var machine = new FiniteStateMachine(idle, transitions);
			machine.StateChanged += s => log.Add("now " + (s == aim ? "aim" : s == shoot ? "shoot" : "idle"));

			// Update on idle logs "idle"; there is no idle-to-shoot transition, so the next
			// ChangeState is ignored and idle stays active.
			machine.Update();
			machine.ChangeState(shoot);
			Assert.Same(idle, machine.ActiveState);
			machine.ChangeState(aim);
			machine.Update();
			// The expected order of a change is: the old state's exit, the new state's enter, the
			// StateChanged event, and only then the new state's update.
			Assert.Equal(new[] { "idle", "exit idle", "enter aim", "now aim", "aim" }, log);

			// An animated transition: the old state stops updating until the transition calls back.
			log.Clear();
			// While the animated transition waits for its callback, Update calls neither state and
			// the machine still reports aim as active, so the log stays empty.
			machine.ChangeState(shoot);
			machine.Update();
			Assert.Same(aim, machine.ActiveState);
			Assert.Empty(log);
			// Invoking the callback completes the change: exit aim, enter shoot, the event. The
			// next Update and the plain shoot-to-idle change then log as usual.
			drawn();
			machine.Update();
			machine.ChangeState(idle);
			Assert.Equal(new[] { "exit aim", "enter shoot", "now shoot", "shoot", "exit shoot", "enter idle", "now idle" }, log);
			// A second transition between the same pair of states is rejected with
			// ArgumentException.
			Assert.Throws<ArgumentException>(() => transitions.Add(new StateTransition(idle, aim)));
		}

		[Fact]
		public void ContainersBackButtonPopupsAndTheLevelPopupMoveBetweenScreens()
		{
			SignUp("Screen Walker");
			GameObject root = MenuUI();
			var back = Find<BackButton>();

			// A state container instantiates its screen; a button of the screen switches to another.
			StateManager.ActiveUI = UIState.TipiMainMenu;
			EngineHost.Step();
			Assert.NotNull(GameObject.Find("TipiMainMenu(Clone)"));
			// On the main menu the back button shows the options texture and is clickable; on an
			// options page it shows the back texture.
			Assert.Equal("UI/Buttons/options", back.GetComponent<UITexture>().mainTexture.name);
			Assert.True(back.GetComponent<BoxCollider>().enabled);
			// The switch happens within the click: ActiveUI changes and the old screen is gone
			// without an engine step.
			Click(Find<SwitchMenuBehaviour>("ShieldShopButton"));
			Assert.Equal(UIState.ShieldShop, StateManager.ActiveUI);
			Assert.Null(GameObject.Find("TipiMainMenu(Clone)"));
			Assert.NotNull(GameObject.Find("ShieldShop(Clone)"));

			// Back from an options page to the options; a second click within half a second is ignored.
			StateManager.ActiveUI = UIState.OptionSound;
			EngineHost.Step();
			Assert.Equal("UI/Buttons/back", back.GetComponent<UITexture>().mainTexture.name);
			// From OptionSound, back leads to OptionMenu. The immediate second click falls inside
			// the half-second guard and changes nothing. After waiting 0.6 s, back from OptionMenu
			// goes to the map.
			back.OnClick();
			Assert.Equal(UIState.OptionMenu, StateManager.ActiveUI);
			back.OnClick();
			Assert.Equal(UIState.OptionMenu, StateManager.ActiveUI);
			EngineHost.Wait(0.6f);
			back.OnClick();
			Assert.Equal(UIState.Map, StateManager.ActiveUI);

			// Alerts and unlock popups open in the popup panel and close on the next screen.
			PopupManager.Instance.Alert("IH_NOT_ENOUGH_WORKER_DESC", "IH_NOT_ENOUGH_WORKER_TITLE");
			// An EQUIPMENT action in the Started state for an item id is what raises the unlock
			// popup. The step lets both it and the alert spawn in the popup panel.
			new ActionData(this, "avatar_a_pinny_all_08_01", ActionState.Started).Send("EQUIPMENT");
			EngineHost.Step();
			var alert = Find<NotificationViewController>();
			Assert.Equal("IH_NOT_ENOUGH_WORKER_TITLE", alert.TitleKey);
			Assert.Equal("IH_NOT_ENOUGH_WORKER_DESC", alert.AbstractKey);
			Assert.Equal("PopupPanel", alert.transform.parent.name);
			var unlocked = Find<UnlockViewController>();
			// The title key is "IH_EQUIP_" plus the item id upper-cased, and the image path is the
			// id under "EquipmentItems/".
			Assert.Equal("IH_EQUIP_AVATAR_A_PINNY_ALL_08_01", unlocked.TitleKey);
			Assert.Equal("EquipmentItems/avatar_a_pinny_all_08_01", unlocked.ImagePath);
			// Any screen change clears open popups: neither the alert nor the unlock view survives
			// the step.
			StateManager.ActiveUI = UIState.TipiMainMenu;
			EngineHost.Step();
			Assert.Empty(Object.FindObjectsOfType<NotificationViewController>());
			Assert.Empty(Object.FindObjectsOfType<UnlockViewController>());

			// The Evolution framework creates a prefab through its NGUI connection.
			INGUIConnection creator = new GameObject("NGUI").AddComponent<NGUICreator>();
			GameObject created = creator.Instantiate("Prefabs/UI/ItemUnlocked", root);
			Assert.Same(root.transform, created.transform.parent);
			Assert.NotNull(created.GetComponent<UnlockViewController>());

			// The level popup hands its level to the play button, which loads it.
			ChallengeHelper.LevelChallengedOn = LevelID.Region_03;
			Click(Find<OpenPopup>("Region_01LevelButton"));
			var play = Find<ButtonLoadSceneBehaviour>("PlayButton");
			Assert.Equal("LevelPopup(Clone)", play.transform.parent.name);
			Assert.Equal(LevelID.Region_01, play.Scene);
			Assert.Equal(LevelID.Region_01, ChallengeHelper.LevelChallengedOn);
			Click(play);
			// Until polls while the engine runs, until the "IH_"-prefixed scene of the chosen
			// level is loaded. The level popup is gone by then.
			Assert.True(Until(() => Application.loadedLevelName == "IH_Region_01"));
			Assert.Empty(Object.FindObjectsOfType<LevelPopupViewController>());
			// Lets the loaded scene's start-up requests finish so they do not spill into the next
			// test.
			Settle();
		}

		/// <summary>
		/// Expects exactly one alert, since Single throws on none or several. It destroys that
		/// alert so the next check starts empty. Unity defers Destroy to the end of the frame, so
		/// the title and text keys are still readable when joined with a space.
		/// </summary>
		static string AlertTitle()
		{
			var alert = Object.FindObjectsOfType<NotificationViewController>().Single();
			Object.Destroy(alert.gameObject);
			return alert.TitleKey + " " + alert.AbstractKey;
		}

		[Fact]
		public void PasswordScreensTheProfilePanelAndTheConnectionOverlay()
		{
			SignUp("Key Keeper");
			GameObject root = MenuUI();

			// The map's buttons open the account screens.
			Click(Find<SwitchMenuBehaviour>("ForgotPasswordMenuButton"));
			// The mail is typed in the same case-shifted form the later logins use;
			// RequestNewPassword then needs a Settle for the server's reply to raise the alert.
			Find<ForgotPasswortController>().MailInput.value = "Key.Keeper@ngui.test";
			Find<ForgotPasswortController>().RequestNewPassword();
			Settle();
			Assert.Equal("IH_PASSWORD_SEND_TITLE IH_PASSWORD_SEND_DESC", AlertTitle());

			Click(Find<SwitchMenuBehaviour>("ChangePasswordButton"));
			var change = Find<ChangePasswordController>();
			// Fills the old, new and repeated password fields, submits, and settles so the
			// server's answer has produced its alert before AlertTitle reads it.
			Action<string, string, string> type = (old, pass, repeat) => { change.oldPass.value = old; change.newPass.value = pass; change.newPassRepeat.value = repeat; change.ChangePassword(); Settle(); };
			// The wrong old password is refused first. With the correct old password "pw" (the one
			// the sign-up set), a mismatched repeat is refused, and only matching inputs succeed.
			type("wrong", "new", "new");
			Assert.Equal("IH_ERROR IH_NOT_VALID_OLD_PASS_DESC", AlertTitle());
			type("pw", "new", "neu");
			Assert.Equal("IH_ERROR IH_PASSWORDS_MUST_MATCH", AlertTitle());
			type("pw", "new", "new");
			Assert.Equal("IH_SUCCESS IH_PASS_SUCCESSFULLY_CHANGED", AlertTitle());

			// The profile: name, feathers, the rank picture of the clan; 1000 feathers unlock nothing.
			Click(Find<SwitchMenuBehaviour>("ProfileButton"));
			// Searched with inactive children included, because the profile panel stays hidden
			// until its data arrives; Settle then shows it.
			var profile = root.GetComponentsInChildren<PlayerInfoViewController>(true).Single();
			Assert.False(profile.gameObject.activeSelf);
			Settle();
			Assert.True(profile.gameObject.activeSelf);
			// A new player has 1000 feathers, the gatherer rank and the Lakota clan, whose rank
			// picture is picked by clan and rank.
			Assert.Equal(new[] { "Key Keeper", "1000", "UI/Ranking/Lakota_gatherer", "IH_RANK_GATHERER", "IH_LAKOTA" },
				new[] { profile.Name.text, profile.Feathers.text, profile.PlayerImage.mainTexture.name, profile.RankNameKey, profile.ClanNameKey });
			Assert.Empty(Web.Inventory.Unlocked);

			// The connection view on the web-service manager, as IN_Main holds it.
			GameObject overlay = Web.GetComponent<WebServiceViewController>().TimeoutOverlay.gameObject;
			// Finds the single URL-map entry that routes the service containing
			// "nativeamerican_ws" to the test server, so that only this service's address is
			// rewritten below.
			string service = EngineHost.UrlMap.Single(p => p.Value == Host.Scenes.Server.BaseUrl && p.Key.Contains("nativeamerican_ws")).Key;
			// Port 0 lets the operating system choose a free port. The started listener accepts
			// connections but never reads or answers, so requests to it hang.
			var silent = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
			silent.Start();
			// Saved so both the normal path and the finally block can put the engine's settle time
			// back.
			int settle = EngineHost.SettleMilliseconds;
			try
			{
				EngineHost.Step();
				// No answer: the overlay shows while the client tries again, and goes when it gets through.
				EngineHost.SettleMilliseconds = 1;
				// Redirects the service to the listener that never answers. Any request, here
				// GetShield with no callback, then stalls.
				EngineHost.UrlMap[service] = "http://127.0.0.1:" + ((System.Net.IPEndPoint)silent.LocalEndpoint).Port + "/";
				Web.GetShield(null);
				// While the client retries, the overlay shows. Pointing the service back at the
				// server lets a retry get through, and the overlay hides again.
				Assert.True(Until(() => overlay.activeSelf, 10));
				EngineHost.UrlMap[service] = Host.Scenes.Server.BaseUrl;
				Assert.True(Until(() => !overlay.activeSelf, 10));

				// No server at all: once the client gives up, the timeout screen.
				silent.Stop();
				EngineHost.UrlMap[service] = "http://127.0.0.1:" + ((System.Net.IPEndPoint)silent.LocalEndpoint).Port + "/";
				Web.GetShield(null);
				Assert.True(Until(() => StateManager.ActiveUI == UIState.Timeout, 60));
				Assert.Equal(new[] { "IH:Timeout" }, LayoutUI.Screens());
				Assert.False(overlay.activeSelf);
				EngineHost.UrlMap[service] = Host.Scenes.Server.BaseUrl;
				EngineHost.SettleMilliseconds = settle;

				// A wrong login (the old password) logs out to the login menu; the new one logs in.
				StateManager.ActiveUI = UIState.Loading;
				// "pw" was changed above, so this login fails, logs out and lands on the login
				// menu. The new password then reaches the map.
				Web.Login("Key.Keeper@ngui.test", "pw");
				Assert.True(Until(() => StateManager.ActiveUI == UIState.LoginMenu));
				Assert.False(Web.LoggedIn);
				Web.Login("Key.Keeper@ngui.test", "new");
				Assert.True(Until(() => StateManager.ActiveUI == UIState.Map));
			}
			finally
			{
				// Repeats the restores in case an assertion failed midway; stopping the listener a
				// second time is harmless.
				silent.Stop();
				EngineHost.SettleMilliseconds = settle;
				EngineHost.UrlMap[service] = Host.Scenes.Server.BaseUrl;
			}
			Settle();
		}

		/// <summary>
		/// Builds a combat message with fixed opponent clan and feather values and HasChallenged
		/// "false". The text key comes from the sign of delta: 3 gives IH_CHALLENGE_WON, and -2
		/// gives IH_CHALLENGE_LOST.
		/// </summary>
		static Message Combat(int time, string opponent, int delta, string wood)
		{
			var p = new Dictionary<string, string>
			{
				{ "OpponentName", opponent }, { "OpponentClan", "Comanche" }, { "OpponentFeathers", "40" }, { "Feathers", "12" },
				{ "FeathersDelta", delta.ToString() }, { "HasChallenged", "false" }, { "Wood", wood },
			};
			return new Message { TextKey = delta > 0 ? "IH_CHALLENGE_WON" : "IH_CHALLENGE_LOST", Params = p, Type = MessageType.CombatText, TimeStamp = time };
		}

		[Fact]
		public void InboxListsMessagesNewestFirstAndACombatMessageOpensMarkedRead()
		{
			SignUp("Inbox Reader");
			// Inserted out of timestamp order, so the list's newest-first sort is what puts them
			// in order.
			Web.InsertMessage(Combat(1000100, "Grey Wolf", 3, "5"));
			Web.InsertMessage(Combat(1000300, "Red Hawk", -2, "-4"));
			Web.InsertMessage(Combat(1000200, "Tall Elk", 1, "2"));
			Settle();
			IHMessageManager inbox = IHMessageManager.Instance;
			// Clearing before GetMessages makes the count reflect only what the service returns:
			// three unread.
			inbox.Clear();
			inbox.GetMessages();
			Settle();
			Assert.Equal(3, inbox.NewMessageCount);

			MenuUI();
			Click(Find<OpenPopup>("InboxButton"));
			var list = Find<MessagesViewController>();
			Assert.Equal("3", list.NewMessageCount);
			// Orders cells by descending local y, so index 0 is the top row of the grid.
			Func<MessageViewController[]> cells = () => list.grid.GetComponentsInChildren<MessageViewController>()
				.OrderBy(c => -c.transform.localPosition.y).ToArray();
			Assert.Equal(new[] { 1000300, 1000200, 1000100 }, cells().Select(c => c.TimeStamp));
			Assert.All(cells(), c => Assert.True(c.IsNew));

			// A tap on a message shows it in the detail view and marks it read, here and on the service.
			Click(cells()[1]);
			var detail = Find<CombatMessageViewController>();
			Assert.Equal("MessageView", detail.transform.parent.name);
			Assert.Equal("IH_CHALLENGE_WON_TITLE", detail.TitleKey);
			Assert.Equal("IH_WAS_CHALLENGED", detail.AbstractKey);
			Assert.Equal("Tall Elk", detail.OpponentName);
			Assert.Equal("1", detail.FeathersDelta);
			var loot = detail.ResourceGrid.GetComponentInChildren<ResourceViewController>();
			Assert.Equal("Wood 2", loot.TexturePath + " " + loot.AmountLabel.text);
			Assert.False(cells()[1].IsNew);
			// Opening one message lowers the count from 3 to 2 right away, without waiting on the
			// service.
			Assert.Equal("2", list.NewMessageCount);

			Click(cells()[0]);
			Assert.Equal("Red Hawk", Find<CombatMessageViewController>().OpponentName);
			// Settle lets both read marks reach the service. The reload then finds only the
			// unopened Grey Wolf message (1000100) still new.
			Settle();
			inbox.Clear();
			inbox.GetMessages();
			Settle();
			Assert.Equal(new[] { 1000100 }, inbox.NewMessages.Select(m => m.TimeStamp));
		}

		[Fact]
		public void NewMessagePopupsOfALoginShowOneAtATime()
		{
			SignUp("Popup Watcher");
			// The second one is of a type without a popup: it is passed over.
			Web.InsertMessage(Combat(1000100, "Grey Wolf", 3, "5"));
			// Sits between the two combat messages by timestamp, so it would be the second popup
			// if News had one.
			Web.InsertMessage(new Message { TextKey = "IH_CHALLENGE_WON", Type = MessageType.News, TimeStamp = 1000150 });
			Web.InsertMessage(Combat(1000200, "Red Hawk", -2, "-4"));
			Settle();
			GameObject anchor = MenuUI().transform.Find("NewMessages").gameObject;
			// Without a prefab for News, the display manager skips that message instead of showing
			// it.
			anchor.GetComponent<IHMessageDisplayManager>().MessageTypeToPrefabMapper.Remove(MessageType.News);

			// As a login's data loading (over the map) asks for the unread messages: the first
			// shows, the next waits for its click.
			IHMessageManager.Instance.StartPolling();
			Settle();
			// Assert.Single fails if two popups are open at once, which checks the one-at-a-time
			// rule on each call.
			Func<MessageBehaviour> popup = () => Assert.Single(anchor.GetComponentsInChildren<MessageBehaviour>());
			Assert.Equal("Grey Wolf", popup().message.Params["OpponentName"]);
			Assert.Equal("IH_CHALLENGE_WON_TITLE", popup().TitleKey);
			// Clicking dismisses the popup. The next shown is Red Hawk's lost duel, so the News
			// message was passed over, and after the second click none remain.
			Click(popup());
			Assert.Equal("IH_CHALLENGE_LOST_TITLE", popup().TitleKey);
			Click(popup());
			Assert.Empty(anchor.GetComponentsInChildren<MessageBehaviour>());
		}

		[Fact]
		public void LevelSummaryShowsPointsAndFeathersRewardsEachNewFeatherAndContinuesToTheMap()
		{
			SignUp("Summary Reader");
			// The level was won before with one feather.
			Web.StoreValue("IH_LEVEL_11_FEATHERS", "1", "LEVELSTATES", true);
			Settle();
			ResourceManager resources = ResourceManager.Instance;
			// Counts taken before the run so the rewards can be checked as differences.
			int wood = resources.GetResourceCount(ResourceType.Wood), skin = resources.GetResourceCount(ResourceType.Skin), food = resources.GetResourceCount(ResourceType.Food);
			// Lets the summary show its resource panel; deleted again in finally.
			PlayerPrefs.SetInt("IH_RESOURCE_PANEL_UNLOCKED", 1);
			try
			{
				StateManager.LoadLevel(Level.Level_11);
				EngineHost.Wait(1);
				// The points sum to 250 + 60 + 40 + 20 = 370 overall, and no feather points are
				// added.
				StateManager.LevelStates.HuntPoints = 250;
				StateManager.LevelStates.TrackPoints = 60;
				StateManager.LevelStates.TimerPoints = 40;
				StateManager.LevelStates.MiscPoints = 20;
				// The HUD's continue button.
				Find<InGameHUDViewController>().OnLeaveLevel();
				Assert.True(Until(() => StateManager.ActiveUI == UIState.Highscores));
				Settle();

				var summary = Find<HighscoreViewController>();
				Assert.Equal(new[] { "370", "250", "60", "40", "20", "0" },
					new[] { summary.Overall, summary.HuntPoints, summary.TrackPoints, summary.TimerPoints, summary.MiscPoints, summary.FeatherPoints });
				// 370 points earn three feathers. Compared with the one stored, feathers two and
				// three are new.
				Assert.Equal(3, summary.Feathers.transform.childCount);
				Assert.Equal("UI/Chayton-3-Federn", summary.Chayton.mainTexture.name);
				// The second and third feathers are new: their rewards, and the level now counts three.
				Assert.True(summary.ResourcePanel.activeSelf);
				// The two new feathers pay +5 wood and +3 skin, shown in NGUI green colour markup;
				// food has no reward and shows a plain "0".
				Assert.Equal(new[] { "[00FF00]+5[-]", "[00FF00]+3[-]", "0" }, new[] { summary.WoodCount, summary.SkinCount, summary.FoodCount });
				Assert.Equal(new[] { wood + 5, skin + 3, food },
					new[] { ResourceType.Wood, ResourceType.Skin, ResourceType.Food }.Select(resources.GetResourceCount));
				// Reply waits for the GetValue callback; the level's stored feather count has
				// risen to 3.
				Assert.Equal("3", Reply<IHWebserviceManager.KeyStorePair>(cb => Web.GetValue("IH_LEVEL_11_FEATHERS", "LEVELSTATES", cb)).Value);

				summary.OnContinue();
				Assert.True(Until(() => Application.loadedLevelName == "IH_Map"));
				Assert.Equal(UIState.Map, StateManager.ActiveUI);
				Assert.Equal("Music/Map", MusicPlayer.Instance.audio.clip.name);
				Settle();

				// A weaker run later keeps the level's best count.
				StateManager.LoadLevel(Level.Level_11);
				EngineHost.Wait(1);
				StateManager.LevelStates.HuntPoints = 10;
				Find<InGameHUDViewController>().OnLeaveLevel();
				Assert.True(Until(() => StateManager.ActiveUI == UIState.Highscores));
				Settle();
				Assert.InRange(Find<HighscoreViewController>().Feathers.transform.childCount, 0, 2);
				Assert.Equal("3", Reply<IHWebserviceManager.KeyStorePair>(cb => Web.GetValue("IH_LEVEL_11_FEATHERS", "LEVELSTATES", cb)).Value);
			}
			finally
			{
				PlayerPrefs.DeleteKey("IH_RESOURCE_PANEL_UNLOCKED");
			}
		}

		[Fact]
		public void LevelStatsPopupShowsTheBestRunAndItsFeathersOverTheHiddenLevelPopup()
		{
			SignUp("Stats Keeper");
			// The overall shown later is the sum of the parts: 120 + 30 + 40 + 50 + 10 = 250,
			// equal to the best run.
			var run = new IHWebserviceManager.LevelStateData
			{
				LevelID = LevelID.Level_02, missionState = MissionState.Won, HuntPoints = 120, MiscPoints = 30, TrackPoints = 40,
				FeatherPoints = 50, TimerPoints = 10, BestLevelPoints = 250,
			};
			Web.InsertMissionData(LevelID.Level_02, MissionState.Won, run);
			Web.StoreValue("IH_LEVEL_02_FEATHERS", "3", "LEVELSTATES", true);
			Settle();

			GameObject root = MenuUI();
			// As a map level button opens it: the popup of level 2.
			var popup = NGUITools.AddChild(root, Resources.Load<GameObject>("Prefabs/UI/LevelPopup")).GetComponent<LevelPopupViewController>();
			popup.Initialize(LevelID.Level_02, "IH_LEVEL_02_DESC");
			EngineHost.Step();
			// Showing the stats hides the level popup at once. The stats view stays inactive until
			// its data arrives, so both are hidden until Settle.
			popup.ShowLevelStats();
			var stats = root.GetComponentsInChildren<LevelStatsViewController>(true).Single();
			Assert.False(popup.gameObject.activeSelf);
			Assert.False(stats.gameObject.activeSelf);
			Settle();
			Assert.True(stats.gameObject.activeSelf);
			Assert.Equal("IH_LEVEL_02", stats.LevelKeyName);
			Assert.Equal(new[] { "120", "30", "40", "250", "50", "10", "250" },
				new[] { stats.HuntPoints, stats.MiscPoints, stats.TrackPoints, stats.Overall, stats.FeatherPoints, stats.TimePoints, stats.BestRunPoints });
			Assert.Equal(3, stats.Feathers.transform.childCount);
			Assert.All(stats.Feathers.GetComponentsInChildren<UITexture>(), f => Assert.Equal("UI/Feather", f.mainTexture.name));

			// Confirming destroys the stats view and reactivates the hidden level popup after a
			// step.
			stats.OnConfirm();
			EngineHost.Step();
			Assert.True(popup.gameObject.activeSelf);
			Assert.Empty(Object.FindObjectsOfType<LevelStatsViewController>());
		}

		[Fact]
		public void APotionBeforeADuelDealsFiveStatsOneTappedIsComparedAndAnotherPotionRerolls()
		{
			// Both players won level 6, so each can find the other in the level's opponent list.
			var run = new IHWebserviceManager.LevelStateData { LevelID = LevelID.Level_06, missionState = MissionState.Won, HuntPoints = 10, BestLevelPoints = 100 };
			SignUp("Slow Heron");
			Web.InsertMissionData(LevelID.Level_06, MissionState.Won, run);
			SignUp("Stat Picker");
			Web.InsertMissionData(LevelID.Level_06, MissionState.Won, run);
			foreach (ResourceType type in new[] { ResourceType.Feather, ResourceType.Skin, ResourceType.Food, ResourceType.Bone, ResourceType.BeaverSkin })
				ResourceManager.Instance.SetResourceCount(type, 2);
			ResourceManager.Instance.SetResourceCount(ResourceType.Wood, 40);
			var potion = ConsumableItem.GetItemByType(CraftingItemType.MultiplayerPotion);
			potion.Buy(1);
			Settle();

			// The opponent list of level 6, an attack, and yes to a potion: the stat selection.
			Find<LevelButtonBehaviour>("Level_06MapButton").OnLevelSelection();
			EngineHost.Step();
			Click(Find<OpenPopup>("MultiplayerButton"));
			Settle();
			EngineHost.Wait(1f);
			Click(Find<ChallengeModeBehaviour>().GetComponentsInChildren<EnemyWindowBehaviour>().Single(w => w.PlayerName.text == "Slow Heron").GetComponentInChildren<AttackButtonBehaviour>());
			EngineHost.Wait(1f);
			// Agreeing to use the potion leads to the stat selection screen. Its amount shows "0"
			// once the single potion bought is spent.
			Click(Find<UIButton>("YesButton"));
			Settle();
			EngineHost.Step(2);
			var view = Find<StatSelectionViewController>();
			Assert.Equal(UIState.StatSelectionScreen, StateManager.ActiveUI);
			Func<StatItemBehaviour[]> items = () => view.GetComponentsInChildren<StatItemBehaviour>();
			Assert.Equal("0", view.AmountCount);
			Assert.Equal(5, items().Select(i => i.StatKey).Distinct().Count());
			Assert.All(items(), i => Assert.StartsWith("IH_STAT_", i.StatKey));
			Assert.Equal("Slow Heron", view.OpponentLabel.text);

			// A stat tapped is selected, another replaces it, the same again clears the choice.
			Click(items()[1]);
			Click(items()[3]);
			Assert.Equal(new[] { false, false, false, true, false }, items().Select(i => i.IsSelected));
			Assert.True(view.ConfirmButton.collider.enabled);
			Click(items()[3]);
			Assert.All(items(), i => Assert.False(i.IsSelected));
			Assert.False(view.ConfirmButton.collider.enabled);

			// Another potion (bought meanwhile) deals five stats anew.
			potion.Buy(1);
			Settle();
			Click(items()[2]);
			Click(Find<UIButton>("RerollButton"));
			EngineHost.Step(2);
			Assert.Equal(0, potion.Count);
			Assert.Equal(5, items().Select(i => i.StatKey).Distinct().Count());
			Assert.All(items(), i => Assert.False(i.IsSelected));

			// The stat confirmed is compared with the others; the result screen shows the duel.
			Click(items()[0]);
			string chosen = items()[0].StatKey;
			Click(view.ConfirmButton);
			Settle();
			var result = Find<ChallengeResultScreenViewController>();
			Assert.Equal("Stat Picker Slow Heron", result.playerNameLabel.text + " " + result.opponentNameLabel.text);
			// Result skills are enum values, so they are mapped to stat keys by upper-casing and
			// prefixing: ItemCount becomes IH_STAT_ITEMCOUNT.
			Assert.Contains(chosen, result.Result.skillList.Select(s => "IH_STAT_" + s.skill.ToString().ToUpper()));
			// The result screen plays its sequence first; the skill rows and the message box exist
			// only after it.
			EngineHost.Wait(15f);
			Assert.Contains(result.skillDisplayBehaviours, s => s.StatKey == chosen);
			Assert.NotNull(result.messageBox.GetComponent<Evolution.IndianHunter.GUI_Classes.MessageBoxController>().TitleKey);
		}

		[Fact]
		public void OptionsShowLocalizedLabelsSwitchLanguageAndStoreVolumesAndQuality()
		{
			// Boots without signing up; the options need no logged-in player.
			Booted.Ensure();
			SystemLanguage language = StateManager.Language;
			StateManager.Language = SystemLanguage.English;
			float music = StateManager.MusicVolume, effects = StateManager.EffectsVolume;
			// Stored before the options open, so the sensitivity slider has to read it from
			// PlayerPrefs.
			PlayerPrefs.SetFloat("CAMERA_ORBIT_SENSITIVITY", 0.3f);
			GameObject root = MenuUI();
			try
			{
				StateManager.ActiveUI = UIState.OptionMenu;
				EngineHost.Step(2);
				Func<string, UILabel> label = name => Find<UILabel>(name);
				Assert.Equal("Music", label("MusicLabel").text);
				Assert.True(Find<ChangeLanguageBehaviour>("EnglishButton").outline.activeSelf);
				Assert.False(Find<ChangeLanguageBehaviour>("GermanButton").outline.activeSelf);
				Assert.Equal(music, Find<UISlider>("MusicSlider").value);

				// Switching language updates StateManager and the "LANGUAGE" pref, relabels the
				// screen and moves the outline to the German button.
				Click(Find<ChangeLanguageBehaviour>("GermanButton"));
				Assert.Equal(SystemLanguage.German, StateManager.Language);
				Assert.Equal((int)SystemLanguage.German, PlayerPrefs.GetInt("LANGUAGE"));
				Assert.Equal("Musik", label("MusicLabel").text);
				Assert.Equal("Grafikqualität", label("QualityLabel").text);
				Assert.False(Find<ChangeLanguageBehaviour>("EnglishButton").outline.activeSelf);
				Assert.True(Find<ChangeLanguageBehaviour>("GermanButton").outline.activeSelf);

				// Moving a slider writes through to StateManager and to its PlayerPrefs key, and
				// the volume behaviour reports the value as the string "0.25".
				Find<UISlider>("MusicSlider").value = 0.25f;
				Find<UISlider>("EffectsSlider").value = 0.8f;
				Assert.Equal(0.25f, StateManager.MusicVolume);
				Assert.Equal(0.25f, PlayerPrefs.GetFloat("KEY_MUSIC_VOLUME"));
				Assert.Equal(0.8f, PlayerPrefs.GetFloat("KEY_EFFECT_VOLUME"));
				Assert.Equal("0.25", Find<UIChangeVolumeBehaviour>("MusicSlider").Value);

				// Picking high quality selects the level named "Fantastic", which is stored as
				// index 5.
				Find<UIPopupList>("Quality").value = "IH_QUALITY_HIGH";
				Assert.Equal("Fantastic", QualitySettings.names[QualitySettings.GetQualityLevel()]);
				Assert.Equal(5, PlayerPrefs.GetInt("UnityGraphicsQuality"));

				// The host engine reports OpenURL calls on the console, so console output is
				// captured and restored in finally to check the link that was opened.
				var output = new System.IO.StringWriter();
				System.IO.TextWriter console = Console.Out;
				Console.SetOut(output);
				try { Find<SocialLinks>().Youtube(); }
				finally { Console.SetOut(console); }
				Assert.Contains("OpenURL: https://www.youtube.com/", output.ToString());

				// The camera sensitivity (as a login's sync stored it) is kept once the options are gone.
				Assert.Equal(0.3f, Find<UISlider>("SensitivitySlider").value);
				Find<UISlider>("SensitivitySlider").value = 0.8f;
				// Leaving the options removes every slider. The sensitivity set to 0.8 is found in
				// PlayerPrefs only after the root is destroyed and a step has run.
				StateManager.ActiveUI = UIState.Map;
				EngineHost.Step();
				Assert.Empty(Object.FindObjectsOfType<UISlider>());
				Object.Destroy(root);
				EngineHost.Step();
				Assert.Equal(0.8f, PlayerPrefs.GetFloat("CAMERA_ORBIT_SENSITIVITY"));
			}
			finally
			{
				PlayerPrefs.DeleteKey("CAMERA_ORBIT_SENSITIVITY");
				StateManager.Language = language;
				StateManager.MusicVolume = music;
				StateManager.EffectsVolume = effects;
				PlayerPrefs.DeleteKey("UnityGraphicsQuality");
			}
		}

		[Fact]
		public void ThePauseMenuOfALevelStopsTimeTogglesSensesAndLeaves()
		{
			SignUp("Pause Taker");
			// Loads the layout UI so LayoutUI.Screens can report which layout screens are shown.
			LayoutUI.Load();
			bool senses = StateManager.AreSensesActive;
			StateManager.LoadLevel(Level.Level_04);
			EngineHost.Wait(1);
			try
			{
				// Pausing stops time and turns off the world raycast listener, so taps do not
				// reach the level.
				Click(Find<SwitchMenuBehaviour>("PauseButton"));
				var menu = Find<InGameMenuViewController>();
				Assert.Equal(0f, Time.timeScale);
				Assert.False(RaycastListener.Instance.Active);
				menu.OnAnimalSensesClick();
				Assert.Equal(!senses, StateManager.AreSensesActive);
				// The button texture names the new state: if senses were on, the toggle turns them
				// off and shows "senses_off".
				Assert.Equal(senses ? "UI/Buttons/senses_off" : "UI/Buttons/senses_on", menu.AnimalSensesButton.mainTexture.name);
				// Dismissing leaves only the in-game screen, and restores time and the listener.
				menu.Dismiss();
				EngineHost.Step();
				Assert.Equal(new[] { "IH:Ingame" }, LayoutUI.Screens());
				Assert.Equal(1f, Time.timeScale);
				Assert.True(RaycastListener.Instance.Active);

				Click(Find<SwitchMenuBehaviour>("PauseButton"));
				// Quitting from the pause menu loads the map with time running again.
				Find<InGameMenuViewController>().OnQuitLevelClick();
				Assert.True(Until(() => Application.loadedLevelName == "IH_Map"));
				Assert.Equal(new[] { "IH:Map" }, LayoutUI.Screens());
				Assert.Equal(1f, Time.timeScale);
			}
			finally
			{
				// Restores the senses setting and time scale even if an assertion failed while
				// paused.
				StateManager.AreSensesActive = senses;
				Time.timeScale = 1;
			}
			Settle();
		}

		[Fact]
		public void ATutorialDuelWithADummyOpponentShowsEachSkillItsFeathersAndTheResult()
		{
			SignUp("Duel Novice");
			GameObject root = MenuUI();
			// The pref makes the challenge list show dummy tutorial opponents. The fixed seed
			// makes the duel's dice repeatable, which the exact feather counts below depend on.
			PlayerPrefs.SetInt("IH_TUTORIALS_USE_DUMMY_OPP", 1);
			UnityEngine.Random.seed = 5;
			try
			{
				// The player's stats of the level, as the tutorial's level run before.
				ChallengeHelper.LevelChallengedOn = LevelID.Level_02;
				// Fetches the player's stats for level 2, and stores 19 duels fought before, so
				// this duel is the twentieth.
				ChallengeHelper.GetUpdatedLevelStats(LevelID.Level_02, () => { });
				Web.StoreValue("OVERALL_CHALLENGED", "19", "USERDATA_CHALLENGE", true);
				Settle();
				EvoUIHelper.AddPopup(Resources.Load<GameObject>("Prefabs/UI/ChallengeMode"));
				EngineHost.Wait(1f);
				var windows = root.GetComponentsInChildren<EnemyWindowBehaviour>();
				Assert.Equal(new[] { "Afraid of his wife", "Sleeps long", "Hunts nothing" }, windows.Select(w => w.PlayerName.text));

				// The second is attacked; no potion is used: the duel runs as it stands.
				Find<ChallengeModeBehaviour>().SelectEnemy(windows[1].user);
				EngineHost.Wait(2f);
				Click(Find<UIButton>("NoButton"));
				EngineHost.Step(2);
				var result = Find<ChallengeResultScreenViewController>();
				Assert.Equal("Sleeps long", result.opponentNameLabel.text);
				Assert.Equal("Duel Novice", result.playerNameLabel.text);
				Assert.NotNull(Object.FindObjectOfType<ChallengeSceneViewController>());

				// Greetings, the contestants, both fire; then a row per skill with a feather for its winner.
				EngineHost.Wait(15f);
				Assert.Equal(new[] { "IH_STAT_LEVELOVERALLPOINTS", "IH_STAT_FOODCOUNT", "IH_STAT_SKINCOUNT", "IH_STAT_WOODCOUNT", "IH_STAT_BONESCOUNT" },
					result.skillDisplayBehaviours.Select(d => d.StatKey));
				Assert.All(result.skillDisplayBehaviours, d => Assert.True(d.gameObject.activeSelf && d.transform.parent == result.transform));
				// Each skill row won adds a feather to its winner's side. With seed 5, the dummy
				// takes four of the five rows.
				Assert.Equal(result.skillDisplayBehaviours.Count(d => d.PlayerWon), result.playerFeathers.transform.childCount);
				Assert.Equal(result.skillDisplayBehaviours.Count(d => d.OpponentWon), result.opponentFeathers.transform.childCount);
				Assert.Equal(4, result.opponentFeathers.transform.childCount);
				var box = result.messageBox.GetComponent<Evolution.IndianHunter.GUI_Classes.MessageBoxController>();
				Assert.True(box.gameObject.activeSelf);
				// The tutorial's duel is always won.
				Assert.Equal("IH_CHALLENGE_WON 5", box.TitleKey + " " + box.Feathers);
				// The twentieth duel unlocks the first reward.
				Settle();
				// After Settle, the twentieth duel's shield reward is in the inventory.
				Assert.Contains("avatar_a_shield_all_06_01", Web.Inventory.Unlocked);

				// Returning to the map removes both the result screen and the challenge scene.
				result.ReturnToMap();
				EngineHost.Step();
				Assert.Equal(UIState.Map, StateManager.ActiveUI);
				Assert.Null(Object.FindObjectOfType<ChallengeResultScreenViewController>());
				Assert.Null(Object.FindObjectOfType<ChallengeSceneViewController>());

				// A potion's stat: with no reroll potion held, the item count compares as 0.
				IHWebserviceManager.ChallengeData data = null;
				Action<IHWebserviceManager.ChallengeData> done = d => data = d;
				Web.ChallengeDone += done;
				// Called with the "ItemCount" stat. No step runs before data is read, so the
				// handler is expected to have run by the time ChallengeUser returns. The fifth
				// skill is ItemCount, with 0 for the player, who holds no reroll potion.
				Web.ChallengeUser(LevelID.Level_02, windows[0].user, "ItemCount", true);
				Web.ChallengeDone -= done;
				Assert.Equal(ChallengeHelper.IHStat.ItemCount, data.skillList[4].skill);
				Assert.Equal(0, data.skillList[4].my);
			}
			finally
			{
				PlayerPrefs.DeleteKey("IH_TUTORIALS_USE_DUMMY_OPP");
			}
		}

		[Fact]
		public void OpponentListShowsThePlayersWhoRanTheLevelChallengedOn()
		{
			// Both players win level 12. "Duel Seeker" signs up last, so it is the current player
			// and must not appear as its own opponent.
			var won = new IHWebserviceManager.LevelStateData { LevelID = LevelID.Level_12, missionState = MissionState.Won, HuntPoints = 80, BestLevelPoints = 90 };
			SignUp("Rival Runner");
			Web.InsertMissionData(LevelID.Level_12, MissionState.Won, won);
			Settle();
			SignUp("Duel Seeker");
			Web.InsertMissionData(LevelID.Level_12, MissionState.Won, won);
			Settle();

			GameObject root = MenuUI();
			ChallengeHelper.LevelChallengedOn = LevelID.Level_12;
			EvoUIHelper.AddPopup(Resources.Load<GameObject>("Prefabs/UI/ChallengeMode"));
			Settle();
			EngineHost.Wait(1f);
			// Players of other tests may have run the level too; the rival is among the windows.
			var windows = root.GetComponentsInChildren<EnemyWindowBehaviour>();
			Assert.DoesNotContain(windows, w => w.PlayerName.text == "Duel Seeker");
			var window = Assert.Single(windows, w => w.PlayerName.text == "Rival Runner");
			// The rival shows the starting 1000 feathers and the Lakota portrait. Its enabled
			// TweenPosition shows the window is sliding into place.
			Assert.Equal("1000", window.FeatherOds.text);
			Assert.Equal("UI/Ranking/Lakota_portrait", window.Portrait.mainTexture.name);
			Assert.True(window.GetComponent<TweenPosition>().enabled);
		}
	}
}
