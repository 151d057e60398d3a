/*
 * Runs the web-service jobs of IHWebserviceManager (Web) against the game server that
 * EngineHost.UrlMap points to: sign-up, login, guest login, logout, password reset, user data and
 * ranking, reloading player data, the key-value store, messages, challenges, connection loss and
 * debug-log upload. SignUp and LogIn drive the client to the map and then call Settle. Reply waits
 * for a job's callback value, and DefaultActions records what the client reports on the DEFAULT
 * channel. Each test signs up players with their own names and mails, so tests do not collide on
 * taken names. Events and UrlMap entries that a test changes are put back in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Evolution;
using Evolution.Equipment;
using Evolution.IndianHunter;
using Evolution.IndianHunter.Character;
using Evolution.IndianHunter.Character.Player;
using Evolution.IndianHunter.GUI;
using Evolution.IndianHunter.Types;
using Evolution.IndianHunter.Web;
using Evolution.IndianHunter.World;
using Evolution.IndianHunter.World.Items;
using Evolution.IndianHunter.World.Resources;
using Evolution.Messages;
using Evolution.Web;
using Lanvovio.Mobile;
using Lanvovio.Mobile.UI;
using UnityEngine;
using Xunit;

using static Game.Tests.Booted;

namespace Game.Tests
{
	/// <summary>
	/// The web-service jobs through IHWebserviceManager, as IN_Main holds it, against the
	/// game-server stand-in the start runs in-process. Each test signs up players of its own.
	/// </summary>
	public class WebServiceTests : EngineTest
	{
		/// <summary>
		/// EvoHttpConnection on Web's object. Tests use its events and request counters.
		/// </summary>
		static EvoHttpConnection Connection { get { return Web.GetComponent<EvoHttpConnection>(); } }

		/// <summary>Chooses the clan and registers, as the menus do; the client logs in and loads the map.</summary>
		static void SignUp(string name, string mail, string password = "pw", Clan clan = Clan.Lakota)
		{
			// The clan is chosen before registering, and the registration menu must already be
			// active, as the assert requires.
			Web.SelectClan(clan);
			Assert.Equal(UIState.RegistrationMenu, StateManager.ActiveUI);
			Web.Register(name, password, mail);
			Assert.True(Until(() => StateManager.ActiveUI == UIState.Map));
			// Settle lets the requests started by the map load finish before the test goes on.
			Settle();
		}

		static void LogIn(string mail, string password)
		{
			// Login is expected from the login menu. Until waits for the client to reach the map.
			StateManager.ActiveUI = UIState.LoginMenu;
			Web.Login(mail, password);
			Assert.True(Until(() => StateManager.ActiveUI == UIState.Map));
			Settle();
		}

		/// <summary>The names of the actions the client sends on the DEFAULT channel during the call.</summary>
		static List<string> DefaultActions(Action call)
		{
			// Records the name of every action that reaches the DEFAULT channel.
			var names = new List<string>();
			Action<ActionData> record = a => names.Add(a.Name);
			EvoApplication.ActionChannels["DEFAULT"].Add(record);
			// Settle runs inside the try, so actions sent when replies arrive are recorded too.
			// The handler is always removed afterwards.
			try { call(); Settle(); }
			finally { EvoApplication.ActionChannels["DEFAULT"].Remove(record); }
			return names;
		}

		[Fact]
		public void RegisterLogsInAndRefusesATakenNameOrMail()
		{
			SignUp("Swift Hawk", "hawk@test.org", clan: Clan.Comanche);
			Assert.Equal("Swift Hawk", Web.UserName);
			Assert.Equal(Clan.Comanche, Web.Clan);
			Assert.True(Web.LoggedIn);
			Assert.Equal("hawk@test.org", PlayerPrefs.GetString("Username"));

			// "swift hawk" differs from the taken "Swift Hawk" only in case and is still refused
			// as NameAlreadyTaken. A taken mail gives AlreadyRegistered.
			Assert.Equal(new[] { "NameAlreadyTaken" }, DefaultActions(() => Web.Register("swift hawk", "pw", "other@test.org")));
			Assert.Equal(new[] { "AlreadyRegistered" }, DefaultActions(() => Web.Register("Other Hawk", "pw", "hawk@test.org")));
		}

		[Fact]
		public void LoginChecksThePasswordAndTheStoredUserLogsInAutomatically()
		{
			// '&', '+' and '#' must reach the service as typed.
			SignUp("Bear & Wolf", "bear+wolf@test.org", "p+ss#1");
			bool wrong = false;
			Connection.WrongUserData += () => wrong = true;
			StateManager.ActiveUI = UIState.Loading;
			// A wrong password raises WrongUserData, sends NameAlreadyTaken and returns the UI
			// from Loading to the login menu.
			Assert.Equal(new[] { "NameAlreadyTaken" }, DefaultActions(() => Web.Login("bear+wolf@test.org", "p+ss#2")));
			Assert.True(wrong);
			Assert.Equal(UIState.LoginMenu, StateManager.ActiveUI);

			LogIn("bear+wolf@test.org", "p+ss#1");
			Assert.Equal("Bear & Wolf", Web.UserName);

			// What IN_Main's Awake queues behind the preloader: the login with the stored user.
			StateManager.ActiveUI = UIState.LoginMenu;
			// Logs in with the user stored in PlayerPrefs, with no credentials passed.
			Web.AuthenticateUser();
			Assert.True(Until(() => StateManager.ActiveUI == UIState.Map));
			Settle();
			Assert.Equal("IH_Map", Application.loadedLevelName);
		}

		[Fact]
		public void GuestLoginAsksNothingOfTheServiceAndHasNoAccount()
		{
			SignUp("Guest Host", "guesthost@test.org");
			Web.Logout();
			Settle();
			// The button covers (10,10) to (110,50), so the tap at (50, 30) lands on it.
			var button = new Button("guest") { Position = new Vector2(10, 10), Size = new Vector2(100, 40) };
			button.AddBehaviour(new GuestLoginBehaviour());
			new GameObject("UI", typeof(UIContainer)).GetComponent<UIContainer>().AddChild(button);
			EngineHost.Tap(new Vector2(50, 30));
			EngineHost.Step(3);
			// The guest login stores a non-empty Hash and leaves no request pending or open.
			Assert.NotEqual("", PlayerPrefs.GetString("Hash"));
			Assert.Equal(0, Connection.PendingRequestCount + Connection.openConnections);

			// The next start's automatic login finds no stored user: back to the login menu.
			StateManager.ActiveUI = UIState.Loading;
			// Logout removed the stored user, so the automatic login ends on the login menu.
			Web.AuthenticateUser();
			Assert.True(Until(() => StateManager.ActiveUI == UIState.LoginMenu));
		}

		[Fact]
		public void LogoutClearsThePrefsAndShowsTheLoginMenu()
		{
			SignUp("Leaving Elk", "elk@test.org");
			Web.Logout();
			Assert.False(Web.LoggedIn);
			Assert.False(PlayerPrefs.HasKey("Username"));
			Assert.False(PlayerPrefs.HasKey("Password"));
			Assert.Equal(UIState.LoginMenu, StateManager.ActiveUI);
		}

		[Fact]
		public void ForgottenPasswordSendsTheLinkToAKnownMail()
		{
			SignUp("Forgetful Fox", "fox+1@test.org");
			// The reply is a JSON string, read here as a WSResponse. Its status names the mail the
			// link went to.
			var sent = (WSResponse)Evolution.Serialization.EvoJsonSerializer.Deserialize(Reply<string>(cb => Web.RequestNewPassword("fox+1@test.org", cb)), typeof(WSResponse));
			Assert.Equal(StatusCode.OK, sent.code);
			Assert.Contains("fox+1@test.org", sent.status);
			var unknown = (WSResponse)Evolution.Serialization.EvoJsonSerializer.Deserialize(Reply<string>(cb => Web.RequestNewPassword("nobody@test.org", cb)), typeof(WSResponse));
			Assert.Equal(StatusCode.PlayerNotFound, unknown.code);
		}

		[Fact]
		public void SelectedClanUserDataAndRankComeFromTheAccount()
		{
			SignUp("Red Deer", "deer@test.org", clan: Clan.Pawnee);
			IHWebserviceManager.LoginData data = Reply<IHWebserviceManager.LoginData>(cb => Web.GetUserData(cb));
			Assert.Equal("Red Deer", data.Name);
			Assert.Equal((int)Clan.Pawnee, data.ClanId);
			// The new account starts with 1000 feathers, which ranks Gatherer. 2500 ranks Chief.
			Assert.Equal("1000", data.Feathers);
			Assert.Equal(RankingClass.Gatherer, Web.GetRankingClassFromFeathers(int.Parse(data.Feathers)));
			Assert.Equal(RankingClass.Chief, Web.GetRankingClassFromFeathers(2500));

			IHWebserviceManager.RankingEntry[] ranking = Reply<IHWebserviceManager.RankingEntry[]>(cb => Web.GetRankingList(cb, 100));
			IHWebserviceManager.RankingEntry me = ranking.Single(e => e.PlayerName == "Red Deer");
			Assert.Equal(Clan.Pawnee, me.Clan);
			// Ranks run 1, 2, 3 and so on with no gap. Pairing each entry with the next checks
			// that feathers never rise down the list.
			Assert.Equal(Enumerable.Range(1, ranking.Length), ranking.Select(e => e.Rank));
			Assert.True(ranking.Zip(ranking.Skip(1), (a, b) => a.feathers >= b.feathers).All(x => x));
		}

		[Fact]
		public void PlayerDataLoadsAfterLoginAndEndsOnTheMap()
		{
			SignUp("Busy Beaver", "beaver@test.org");
			// Stores one of each kind of player data online: resources, harvesting, a corpse,
			// crafting, equipment, a shield, key values and a mirrored pref flag.
			Web.SetRessource(ResourceType.Wood, 42);
			Web.StartHarvesting(new HarvestableInfo { Level = LevelID.BASIC_TUTORIAL, Resource = ResourceType.Wood, Amount = 60, HType = HarvestableType.Wood, HarvestingTime = 600, Position = new Vector3(1, 2, 3) });
			Web.AddAnimalCorpse(new HarvestableInfo { Level = LevelID.BASIC_TUTORIAL, HType = HarvestableType.Animal, Position = new Vector3(5, 0, 5) });
			Web.FinishCrafting(CraftingItemType.Spear, new CraftingStatus(1, 1));
			Web.AddEquipmentToInventory("avatar_a_head_all_02_01", null);
			Web.UnlockEquipment("avatar_a_hair_lak_01_01", null);
			var slots = new CharacterEquipmentSlots(null, EquipmentWearable.All);
			slots.Slots[EquipmentSlot.Head] = new EquipmentItem("avatar_a_head_all_02_01");
			Web.SaveAttachedEquipment(slots);
			Web.AddShield(1, null);
			Web.StoreValue("IH_Stone", "3", "GlobalInventory", true);
			Web.StoreValue("IH_LEVEL_SUCCEEDED_IH_LEVEL_05", "1", "LEVELSTATES", true);
			PlayerPrefKey.SetKey(PlayerPrefKey.TIPI_BUTTON_UNLOCKED, "1");
			Settle();
			// Local prefs are wiped after the uploads, so everything asserted after login must
			// come back from the service.
			PlayerPrefs.DeleteAll();

			LogIn("beaver@test.org", "pw");
			Assert.Equal("IH_Map", Application.loadedLevelName);
			Assert.Equal(42, ResourceManager.Instance.Resources[ResourceType.Wood]);
			HarvestableInfo harvest = Assert.Single(ResourceManager.Instance.HarvestingItems);
			Assert.Equal(new Vector3(1, 2, 3), harvest.Position);
			// The harvest was stored with 600 seconds, so more than 590 remain right after the
			// login.
			Assert.True(ResourceManager.Instance.GetRemainingTime(harvest) > 590);
			Assert.Single(ResourceManager.Instance.AnimalsToSpawn[LevelID.BASIC_TUTORIAL]);
			LevelCapacity capacity = ResourceManager.Instance.Capacities[LevelID.BASIC_TUTORIAL];
			Assert.Equal(new[] { 10, 9, 9 }, new[] { capacity.Flora, capacity.Fauna, capacity.Wood });
			Assert.Equal(3, ResourceManager.Instance.Capacities.Count(c => c.Key != LevelID.Region_01));
			Assert.Equal(1, CraftingManager.Instance.GetItemLevel(CraftingItemType.Spear));
			Assert.True(Web.Inventory.HasItem(new EquipmentItem("avatar_a_head_all_02_01")));
			Assert.Equal(new[] { "avatar_a_hair_lak_01_01" }, Web.Inventory.Unlocked);
			Assert.Equal(new[] { "avatar_a_head_all_02_01" }, Web.AttachedEquipmentItems);
			// About a day (86400 seconds): up to 60 seconds less, or 5 more.
			Assert.InRange(Web.RemainingSeconds, 86400 - 60, 86400 + 5);
			Assert.Equal(3, CharacterBase.GlobalInventory.Single(s => s.Item.Name == "IH_Stone").Count);
			Assert.True(StateManager.LevelSucceededStates["IH_LEVEL_05"]);
			Assert.Equal(1, PlayerPrefs.GetInt(PlayerPrefKey.TIPI_BUTTON_UNLOCKED));
		}

		[Fact]
		public void KeyValueStoreKeepsGroupsCountersAndTheMirroredPrefs()
		{
			SignUp("Counting Crow", "crow@test.org");
			// An '&' in the value comes back unchanged.
			Web.StoreValue("favourite", "Bison & Elk", "MISC");
			Assert.Equal("Bison & Elk", Reply<IHWebserviceManager.KeyStorePair>(cb => Web.GetValue("favourite", "MISC", cb)).Value);
			Web.StoreValue("weight", "2.5", "MISC", true);
			IHWebserviceManager.GroupResponse group = Reply<IHWebserviceManager.GroupResponse>(cb => Web.GetGroupValues("MISC", cb));
			Assert.Equal("2.5", group.Pairs["weight"]);
			Assert.Equal("Bison & Elk", group.Pairs["favourite"]);

			// AddValue adds to the stored number: 3, then 3 + 4 = 7.
			Assert.Equal("3", Reply<IHWebserviceManager.KeyStorePair>(cb => Web.AddValue("Wood_HARVESTED", "3", "USERDATA", cb)).Value);
			Assert.Equal("7", Reply<IHWebserviceManager.KeyStorePair>(cb => Web.AddValue("Wood_HARVESTED", "4", "USERDATA", cb)).Value);
			Assert.Equal("Wood_HARVESTED", Reply<IHWebserviceManager.GroupKeyResponse>(cb => Web.RemoveKeyValue("USERDATA", "Wood_HARVESTED", cb)).Key);
			// Once the key is removed, reading it gives a null value.
			Assert.Null(Reply<IHWebserviceManager.KeyStorePair>(cb => Web.GetValue("Wood_HARVESTED", "USERDATA", cb)).Value);

			// PlayerPrefKey mirrors flags into the PLAYERPREFS group and reads them back on sync.
			PlayerPrefKey.SetKey(PlayerPrefKey.RANKING_BUTTON_UNLOCKED, "1");
			// Turning senses off and on again makes the flag be stored with the value true.
			StateManager.AreSensesActive = false;
			StateManager.AreSensesActive = true;
			Settle();
			PlayerPrefs.DeleteAll();
			// After the local wipe, the sync reads the PLAYERPREFS group back into PlayerPrefs.
			// The camera sensitivity of 0.25 comes back although this test never set it.
			PlayerPrefKey.SyncWithOnlinePrefs();
			Settle();
			Assert.Equal(1, PlayerPrefs.GetInt(PlayerPrefKey.RANKING_BUTTON_UNLOCKED));
			Assert.Equal(1, PlayerPrefs.GetInt(PlayerPrefKey.SENSES_ACTIVE));
			Assert.True(StateManager.AreSensesActive);
			Assert.Equal(0.25f, PlayerPrefs.GetFloat(PlayerPrefKey.CAMERA_ORBIT_SENSITIVITY));
		}

		[Fact]
		public void MessagesAreInsertedListedAndMarkedRead()
		{
			SignUp("Talking Raven", "raven@test.org");
			// The text holds '+' and '#', which must survive the trip to the service.
			Web.InsertMessage(new Message { Text = "Meet at the river + bring 2 #spears", Params = new Dictionary<string, string> { { "From", "Elk" } }, Type = MessageType.PlainText });
			// The handler is added before the fetch, so Reply receives the list that the fetch
			// raises.
			Message[] all = Reply<Message[]>(cb => { Web.MessagesRecieved += cb; Web.TryGetMessages(); });
			Message sent = Assert.Single(all);
			Assert.Equal("Meet at the river + bring 2 #spears", sent.Text);
			Assert.Equal("Elk", sent.Params["From"]);
			Assert.False(sent.Read);
			Assert.Single(Reply<Message[]>(cb => { Web.NewMessagesRecieved += cb; Web.TryGetNewMessages(); }));

			// Once read, the message leaves the new-message list but stays in the full list.
			Web.MarkMessageRead(sent.Id, null);
			Assert.Empty(Reply<Message[]>(cb => { Web.NewMessagesRecieved += cb; Web.TryGetNewMessages(); }));
			IHMessageManager.Instance.GetMessages();
			Settle();
			Assert.Contains(IHMessageManager.Instance.AllMessages, m => m.Id == sent.Id);
		}

		/// <summary>
		/// A won run on the level with the given hunt points and best points.
		/// </summary>
		static IHWebserviceManager.LevelStateData Run(LevelID level, int hunt, int best)
		{
			return new IHWebserviceManager.LevelStateData { LevelID = level, missionState = MissionState.Won, HuntPoints = hunt, BestLevelPoints = best };
		}

		[Fact]
		public void AChallengeFromTheMapComparesBothPlayersStoredStatsAndTheOtherReadsItsMessage()
		{
			SignUp("Weak Mole", "mole@test.org");
			Web.InsertMissionData(LevelID.Level_02, MissionState.Won, Run(LevelID.Level_02, 10, 100));
			SignUp("Strong Puma", "puma@test.org");
			// Strong Puma's best of 900 is above Weak Mole's 100, and Strong Puma is the player
			// logged in for the challenge.
			Web.InsertMissionData(LevelID.Level_02, MissionState.Won, Run(LevelID.Level_02, 90, 900));
			Settle();

			// Level 2's popup names the level challenged on; the multiplayer button lists its rivals.
			Find<LevelButtonBehaviour>("Level_02MapButton").OnLevelSelection();
			EngineHost.Step();
			Click(Find<OpenPopup>("MultiplayerButton"));
			Settle();
			EngineHost.Wait(1f);
			var mole = Find<ChallengeModeBehaviour>().GetComponentsInChildren<EnemyWindowBehaviour>().Single(w => w.PlayerName.text == "Weak Mole");
			Click(mole.GetComponentInChildren<AttackButtonBehaviour>());
			EngineHost.Wait(1f);
			Click(Find<UIButton>("NoButton"));
			Settle();
			var result = Find<ChallengeResultScreenViewController>();
			Assert.Equal("Strong Puma Weak Mole", result.playerNameLabel.text + " " + result.opponentNameLabel.text);
			// Waits for the result screen to finish before its message box is read.
			EngineHost.Wait(15f);
			Assert.Equal("IH_CHALLENGE_WON", result.messageBox.GetComponent<Evolution.IndianHunter.GUI_Classes.MessageBoxController>().TitleKey);
			result.ReturnToMap();

			// The other player's next start: the new-message popup, then the inbox's message, read once opened.
			LogIn("mole@test.org", "pw");
			EngineHost.Wait(1f);
			// At the other player's login, a popup titled with the lost-challenge key shows first.
			Assert.Equal("IH_CHALLENGE_LOST_TITLE", Find<MessageBehaviour>().TitleKey);
			Click(Find<OpenPopup>("InboxButton"));
			var cell = Find<MessagesViewController>().GetComponentsInChildren<MessageViewController>().Single(m => m.Message.Params["OpponentName"] == "Strong Puma");
			Click(cell);
			Settle();
			// Opening the message marks it read, so the service no longer lists it as new.
			Assert.False(cell.IsNew);
			Assert.DoesNotContain(Reply<Message[]>(cb => { Web.NewMessagesRecieved += cb; Web.TryGetNewMessages(); }), m => m.Id == cell.Message.Id);
		}

		[Fact]
		public void LostConnectionRetriesResumesAndGivesUp()
		{
			SignUp("Lonely Wolf", "wolf@test.org");
			// The UrlMap key of the nativeamerican_ws service. Changing its value points the
			// client's requests elsewhere.
			string service = EngineHost.UrlMap.Single(p => p.Value == Host.Scenes.Server.BaseUrl && p.Key.Contains("nativeamerican_ws")).Key;
			bool reconnecting = false, resumed = false, lost = false;
			Connection.TryingToReconnect += () => reconnecting = true;
			Connection.Resumed += () => resumed = true;
			Connection.ConnectionLost += () => lost = true;
			// Port 0 takes a free port. The listener accepts connections and never answers them.
			var silent = new TcpListener(IPAddress.Loopback, 0);
			silent.Start();
			int settle = EngineHost.SettleMilliseconds;
			try
			{
				// A server that takes the connection and never answers: the request times out and is sent again.
				EngineHost.SettleMilliseconds = 1;
				EngineHost.UrlMap[service] = "http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port + "/";
				bool answered = false;
				Web.GetShield(e => answered = true);
				Assert.True(Until(() => reconnecting, 10));
				EngineHost.UrlMap[service] = Host.Scenes.Server.BaseUrl;
				// Cleared here, so only a resume after the real server is back counts.
				resumed = false;
				Assert.True(Until(() => answered && resumed, 10));
				Assert.False(lost);

				// No server at all: every attempt fails until the client gives up.
				silent.Stop();
				// The listener has stopped, so connections to its port fail, and the client
				// retries until it raises ConnectionLost.
				EngineHost.UrlMap[service] = "http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port + "/";
				Web.GetShield(null);
				Assert.True(Until(() => lost, 60));
			}
			finally
			{
				// The listener, the settle time and the service URL are restored, so later tests
				// reach the real server.
				silent.Stop();
				EngineHost.SettleMilliseconds = settle;
				EngineHost.UrlMap[service] = Host.Scenes.Server.BaseUrl;
			}
			Settle();
		}

		[Fact]
		public void DebugLogIsUploadedAndReadBack()
		{
			Booted.Ensure();
			IHDebug.Instance.Log("<level>upload check</level>");
			var output = new StringWriter();
			TextWriter console = Console.Out;
			// Console output is captured to see the upload's messages. The old writer is restored
			// in the finally block.
			Console.SetOut(output);
			try
			{
				IHDebug.Instance.SendFilesToServer();
				Assert.True(Until(() => output.ToString().Contains("Finished Uploading Level"), 10));
			}
			finally { Console.SetOut(console); }
			// The logged text is uploaded wrapped in a paragraph of class MISC.
			Assert.Contains("<p class=MISC><level>upload check</level></p>", output.ToString());
		}
	}
}
