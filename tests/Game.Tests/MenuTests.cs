using System;
using System.Linq;
using System.Reflection;
using Evolution.IndianHunter;
using Evolution.IndianHunter.GUI;
using Evolution.IndianHunter.GUI.Controls;
using Evolution.IndianHunter.Types;
using Evolution.IndianHunter.Web;
using Evolution.Web;
using Lanvovio;
using Lanvovio.Mobile;
using Lanvovio.Mobile.UI;
using UnityEngine;
using Xunit;

using static Game.Tests.Booted;
using static Game.Tests.LayoutUI;

namespace Game.Tests
{
	/// <summary>
	/// The account, options, level and result menus of the layout "UI" (Resources/UI.xml), clicked
	/// as a player clicks them, in the booted game with IN_Main's web-service manager.
	/// </summary>
	public class MenuTests
	{
		/// <summary>Runs a menu job with the mouse (the platform the IMGUI menus read clicks from).</summary>
		static void WithMouse(Action job)
		{
			Load();
			Application.platform = RuntimePlatform.WindowsPlayer;
			try { job(); }
			finally { Application.platform = RuntimePlatform.IPhonePlayer; }
		}

		/// <summary>Clicks a text field and types into it, as the host's "click NAME" and "type TEXT".</summary>
		static void TypeInto(string field, string text)
		{
			Click(field);
			EngineHost.Type(text);
			EngineHost.Step(2);
			Assert.Equal(text, Get<TextControl>(field).Text);
		}

		[Fact]
		public void TryConnectingRegisterWithAClanLogInGuestTheNameAndLogOut()
		{
			WithMouse(() =>
			{
				// Try connecting without a stored account: the service knows no one, the login screen shows.
				Web.Logout();
				StateManager.ActiveUI = UIState.ConnectionError;
				EngineHost.Step();
				Assert.Equal(new[] { "IH:ConnectionError" }, Screens());
				Click("tryConnectButton");
				Assert.True(Until(() => StateManager.ActiveUI == UIState.LoginMenu));
				Assert.Equal(new[] { "IH:Login" }, Screens());

				// Register: the clan first, then the form.
				Click("registerMenuButton");
				Assert.Equal(new[] { "IH:Clan" }, Screens());
				Click("clanPawnee");
				Assert.Equal(Clan.Pawnee, Web.Clan);
				Assert.Equal(new[] { "IH:Registration" }, Screens());
				// Without a name the service refuses: back to the login screen, no one logged in.
				Click("registerButton");
				Assert.True(Until(() => StateManager.ActiveUI == UIState.LoginMenu));
				Assert.False(Web.LoggedIn);
				Click("registerMenuButton");
				Click("clanPawnee");
				TypeInto("RegisterUsername", "Menu Heron");
				TypeInto("RegisterMail", "heron@menu.org");
				TypeInto("RegisterPassword", "h3ron");
				// Registered, logged in, the map; the new player's data loads without an error.
				var log = new System.IO.StringWriter();
				var console = Console.Out;
				Console.SetOut(log);
				try
				{
					Click("registerButton");
					Assert.True(Until(() => StateManager.ActiveUI == UIState.Map));
				}
				finally { Console.SetOut(console); }
				Assert.DoesNotContain("Exception:", log.ToString());
				Settle();
				Assert.Equal(new[] { "IH:Map" }, Screens());
				Assert.True(Web.LoggedIn);
				Assert.Equal("Menu Heron", Web.UserName);
				Assert.Equal(Clan.Pawnee, Web.Clan);

				// Log out: the button hides itself and the connection screen shows; the account stays stored.
				Click("logOutButton");
				Assert.Equal(new[] { "IH:ConnectionError" }, Screens());
				Assert.False(Get<Control>("logOutButton").Visible);
				Assert.Equal("heron@menu.org", PlayerPrefs.GetString("Username"));
				// Trying again logs the stored account in.
				Click("tryConnectButton");
				Assert.True(Until(() => StateManager.ActiveUI == UIState.Map));
				Settle();
				Assert.Equal("Menu Heron", Web.UserName);

				// Log in from the login screen: a wrong password leads back there, the right one to the map.
				Web.Logout();
				Assert.Equal(new[] { "IH:Login" }, Screens());
				TypeInto("LoginUsername", "heron@menu.org");
				TypeInto("LoginPassword", "wrong");
				Click("loginButton");
				Settle();
				Assert.Equal(new[] { "IH:Login" }, Screens());
				Assert.False(Web.LoggedIn);
				Get<TextField>("LoginPassword").Text = "";
				TypeInto("LoginPassword", "h3ron");
				Click("loginButton");
				Assert.True(Until(() => StateManager.ActiveUI == UIState.Map));
				Settle();
				Assert.True(Web.LoggedIn);

				// The logged-in name: the name button shows the stored "IH_USERNAME" when the layout loads.
				PlayerPrefs.SetString("IH_USERNAME", Web.UserName);
				Load();
				StateManager.ActiveUI = UIState.MainMenu;
				EngineHost.Step();
				Assert.Equal("Menu Heron", Get<IHButton>("MainMenuNameButton").Text);
				// Its click leads to the login screen; playing as guest there makes a guest hash,
				// and the name button says "Log in" again.
				Click("MainMenuNameButton");
				Assert.Equal(new[] { "IH:Login" }, Screens());
				PlayerPrefs.DeleteKey("Hash");
				Click("guestLoginButton");
				Assert.Equal(new[] { "IH:MainMenu" }, Screens());
				Assert.Equal(24, PlayerPrefs.GetString("Hash").Length);
				Assert.Equal(Text("IH_MENU_SERVER_LOG_IN"), Get<IHButton>("MainMenuNameButton").Text);
				PlayerPrefs.DeleteKey("IH_USERNAME");
			});
		}

		[Fact]
		public void LeavingALevelByItsMenuEndsOnTheMapScreen()
		{
			WithMouse(() =>
			{
				SignUp("Menu Leaver", "menu.org");
				StateManager.LoadLevel(Level.Level_04);
				EngineHost.Wait(1);
				Click("ingameMenuButton");
				Click("leaveLevelButton");
				Assert.True(Until(() => Application.loadedLevelName == "IH_Map"));
				Assert.Equal(new[] { "IH:Map" }, Screens());
			});
		}

		[Fact]
		public void VolumesLanguageTutorialsDifficultyAndCodes()
		{
			WithMouse(() =>
			{
				float musicBefore = StateManager.MusicVolume, effectsBefore = StateManager.EffectsVolume;
				bool fogBefore = RenderSettings.fog;
				StateManager.MusicVolume = 0.5f;
				StateManager.EffectsVolume = 0.5f;
				Load();
				StateManager.ActiveUI = UIState.OptionMenu;
				EngineHost.Step();
				Assert.Equal(new[] { "IH:Options" }, Screens());

				// Volumes: the sliders start at the stored volumes; a click at three quarters sets them.
				var music = Get<Slider>("musicVolumeSlider");
				Assert.Equal(0.5f, music.Value);
				ClickAt(music.GlobalPosition + new Vector2(music.Size.x * 0.75f, music.Size.y / 2));
				Assert.Equal(0.75f, StateManager.MusicVolume, 3);
				Assert.Equal(0.75f, PlayerPrefs.GetFloat("KEY_MUSIC_VOLUME"), 3);
				var effects = Get<Slider>("effectsVolumeSlider");
				ClickAt(effects.GlobalPosition + new Vector2(effects.Size.x * 0.25f, effects.Size.y / 2));
				Assert.Equal(0.25f, StateManager.EffectsVolume, 3);
				Assert.Equal(0.25f, PlayerPrefs.GetFloat("KEY_EFFECT_VOLUME"), 3);
				Assert.Equal(0.75f, StateManager.MusicVolume, 3);

				// Language: the box opens, the German flag ("Deutsch") is chosen, the texts are German and the choice is stored.
				Assert.Equal(SystemLanguage.English, StateManager.Language);
				try
				{
					var box = Get<LanguageComboBox>("languageComboBox");
					ClickAt(box.GlobalPosition + new Vector2(100, 20));
					EngineHost.Step();
					var deutsch = EngineHost.Drawn.Last(d => d.Kind == "SelectionGrid" && d.Texture == "Languages/de-flag");
					ClickAt(new Vector2(deutsch.Rect.x + deutsch.Rect.width / 2, deutsch.Rect.y + deutsch.Rect.height / 2));
					Assert.Equal(SystemLanguage.German, StateManager.Language);
					Assert.Equal((int)SystemLanguage.German, PlayerPrefs.GetInt("LANGUAGE"));
					Assert.Equal("Optionen", Get<TextBlock>("optionsTitle").Text);
					Assert.Equal("Optionen", Text("IH_MENU_OPTIONS"));
					Assert.Equal("10,Englisch;15,Deutsch", box.Values);
					Assert.Equal(SystemLanguage.English, box.GetLanguageFromName("Englisch"));
				}
				finally
				{
					StateManager.Language = SystemLanguage.English;
				}
				Assert.Equal("Options", Get<TextBlock>("optionsTitle").Text);

				// Tutorials on/off: the toggle switches the stored setting.
				bool before = StateManager.TutorialsEnabled;
				Click("tutorialToggle");
				Assert.Equal(!before, StateManager.TutorialsEnabled);
				Click("tutorialToggle");
				Assert.Equal(before, StateManager.TutorialsEnabled);

				// Difficulty: next and previous step through the stages; the label and the pref follow.
				PlayerPrefs.DeleteKey("DIFFICULTY");
				Assert.Equal(DifficultyStages.IH_DIFF_NORMAL, Difficulty.Chosen.Stage);
				Click("nextDifficultyButton");
				DifficultyStages next = Difficulty.Stats[DifficultyStages.IH_DIFF_NORMAL].Next;
				Assert.Equal(next, Difficulty.Chosen.Stage);
				Assert.Equal((int)next, PlayerPrefs.GetInt("DIFFICULTY"));
				Assert.Equal(Text(next.ToString()), Get<TextBlock>("difficultyTextBlock").Text);
				Click("previousDifficultyButton");
				Assert.Equal(DifficultyStages.IH_DIFF_NORMAL, Difficulty.Chosen.Stage);
				Assert.Equal(Text("IH_DIFF_NORMAL"), Get<TextBlock>("difficultyTextBlock").Text);
				PlayerPrefs.DeleteKey("DIFFICULTY");

				// Promo codes, typed into the code field and validated.
				var output = Get<TextBlock>("validationOutput");
				Func<string, string> validate = code =>
				{
					Get<TextField>("PromotionCode").Text = "";
					output.Text = "";
					TypeInto("PromotionCode", code);
					Click("validateCodeButton");
					return output.Text;
				};
				var level = Get<LevelButton>("levelButton05");
				level.IsDisabled = true;
				Assert.Equal("Tritt ein!", validate("sesamoeffnedich"));
				Assert.False(level.IsDisabled);
				bool debug = Evolution.IHDebug.Instance.isActive;
				Assert.Equal(debug ? "OFF!" : "ON!", validate("ToggleDebug"));
				Assert.Equal(!debug, Evolution.IHDebug.Instance.isActive);
				Assert.Equal(debug ? "ON!" : "OFF!", validate("ToggleDebug"));
				Assert.Equal(debug, Evolution.IHDebug.Instance.isActive);
				Assert.Equal("Set Low!", validate("SetLowQuality"));
				Assert.False(RenderSettings.fog);
				Assert.Equal("Set High!", validate("SetHighQuality"));
				Assert.True(RenderSettings.fog);
				Assert.Equal("Doin it!", validate("SendDebugLogs"));
				Assert.Equal("", validate("opensesame"));
				string[] keep = { "Username", "Password" };
				var stored = keep.Where(PlayerPrefs.HasKey).ToDictionary(k => k, k => PlayerPrefs.GetString(k));
				PlayerPrefs.SetString("menuTestMark", "x");
				Assert.Equal("Deleted", validate("Reset"));
				Assert.False(PlayerPrefs.HasKey("menuTestMark"));
				foreach (var pair in stored) PlayerPrefs.SetString(pair.Key, pair.Value);
				StateManager.MusicVolume = musicBefore;
				StateManager.EffectsVolume = effectsBefore;
				RenderSettings.fog = fogBefore;
			});
		}
			/// <summary>Chooses the clan and registers a player of this test, as the account screens do.</summary>
		static void SignUp(string name, string mail)
		{
			Web.SelectClan(Clan.Lakota);
			Web.Register(name, "pw", mail);
			Assert.True(Until(() => StateManager.ActiveUI == UIState.Map));
			Settle();
		}

		/// <summary>The texture a level button's rating draws under it.</summary>
		static string Rating(string button)
		{
			var control = Get<Control>(button);
			return EngineHost.Drawn.Last(d => d.Kind == "Label" && d.Rect.x == control.GlobalPosition.x
				&& d.Rect.y == control.GlobalPosition.y + control.Size.y - 20).Texture;
		}

		[Fact]
		public void LevelButtonsLockRatePayLoadRestartAndLeave()
		{
			WithMouse(() =>
			{
				SignUp("Level Lynx", "lynx@menu.org");
				StateManager.ActiveUI = UIState.MainMenu;
				EngineHost.Step();
				Click("mainPlayButton");
				Assert.Equal(new[] { "IH:LevelMenu" }, Screens());

				// As the game starts, every level is free to play: no button is locked.
				Assert.True(StateManager.AllLevelsFreeToPlay);
				StateManager.HandleLevelSucceededStateChanged();
				Assert.DoesNotContain(UIContext.Instance.OfType<LevelButton>(), b => b.IsDisabled);
				// With the free play off, a button is open only when its level has succeeded.
				StateManager.AllLevelsFreeToPlay = false;
				try
				{
					StateManager.LevelSucceededStates["IH_LEVEL_02"] = true;
					Settle();
					Assert.False(Get<LevelButton>("levelButton02").IsDisabled);
					Assert.True(Get<LevelButton>("levelButton03").IsDisabled);
					Assert.Equal(StateManager.LevelSucceededStates["IH_LEVEL_01"], !Get<LevelButton>("levelButton01").IsDisabled);
					// A locked button loads nothing.
					Click("levelButton03");
					EngineHost.Wait(1);
					Assert.Equal("IH_Map", Application.loadedLevelName);
					Assert.Equal(new[] { "IH:LevelMenu" }, Screens());
				}
				finally
				{
					StateManager.AllLevelsFreeToPlay = true;
					REFACTOR_LEGACY_TODO.FreeAllLevels();
				}

				// Ratings: the highscore against the level's feather limits (100 … 500).
				StateManager.Highscores[Level.Level_06] = 600;
				StateManager.Highscores[Level.Level_07] = 350;
				StateManager.Highscores[Level.Level_08] = 150;
				EngineHost.Step();
				Assert.Equal("UI/lr_5", Rating("levelButton06"));
				Assert.Equal("UI/lr_3", Rating("levelButton07"));
				Assert.Equal("UI/lr_1", Rating("levelButton08"));
				Assert.Equal(350, PlayerPrefs.GetInt("IH_SCORE_IH_Level_07"));

				// The paid levels stay blocked: no upgrade bought, the click loads nothing.
				var paid = Get<PaidLevelButton>("levelButton09");
				Assert.False(REFACTOR_LEGACY_TODO.IsUpgradeAvailable(UpgradeIdentifier.IH_UPGRADEACC));
				Assert.True(paid.Children.OfType<Image>().Single().Visible);
				Click("levelButton09");
				EngineHost.Wait(1);
				Assert.Equal("IH_Map", Application.loadedLevelName);
				Assert.True(paid.Children.OfType<Image>().Single().Visible);

				// A level button loads its level scene, with the level HUD.
				int loads = 0;
				Action<Level> loaded = l => loads++;
				StateManager.LevelLoaded += loaded;
				try
				{
					Click("levelButton01");
					EngineHost.Wait(1);
					Assert.Equal("IH_Level_01", Application.loadedLevelName);
					Assert.Equal(1, loads);
					Assert.Equal(new[] { "IH:Ingame" }, Screens());
					Assert.Equal(UIType.Game, StateManager.UIType);

					// Restart from the in-game menu: the same level loads again.
					Click("ingameMenuButton");
					Click("restartLevelButton");
					EngineHost.Wait(1);
					Assert.Equal(2, loads);
					Assert.Equal("IH_Level_01", Application.loadedLevelName);
					Assert.Equal(Level.Level_01, StateManager.LevelStates.Level);
					Assert.Equal(1f, Time.timeScale);

					// Leave from the in-game menu: back to the map.
					Click("ingameMenuButton");
					Click("leaveLevelButton");
					EngineHost.Wait(1);
					Assert.Equal("IH_Map", Application.loadedLevelName);
				}
				finally
				{
					StateManager.LevelLoaded -= loaded;
					Time.timeScale = 1;
				}
			});
		}

		/// <summary>The texts of a shop tile: its children's texts in the order the tile adds them.</summary>
		static string[] Texts(Lanvovio.Mobile.Component tile)
		{
			return tile.Children.OfType<IHTextBlock>().Select(t => t.Text).ToArray();
		}

		[Fact]
		public void ShopTilesWithPricesAnUnpaidPurchaseRestoreAndWeaponUpgrades()
		{
			Load();
			var iap = Evolution.IAP.IAPManager.Instance;
			StateManager.ActiveUI = UIState.MainMenu;
			EngineHost.Step();
			Click("mainShopButton");
			Assert.Equal(new[] { "IH:Shop" }, Screens());

			// The tiles show the store's products (the stand-in echoes the ids) with their prices.
			var tile = Get<ShopButton>("shopBeaverSkin1");
			Assert.Equal("hunter.beaverskin.1", iap.GetProductTitle(IAPIdentifier.BeaverSkin_1));
			Assert.Equal(new[] { "5 beaver skins", Text("IH_SHOP_BEAVERSKIN_1_DESC"), iap.GetProductPrize(IAPIdentifier.BeaverSkin_1) }, Texts(tile));

			// A tile's click requests its product; the store answers unpaid and the tile stays unbought.
			string cancelled = null;
			Evolution.IAP.ProductPurchaseCancelledEventHandler onCancel = reason => cancelled = reason;
			iap.ProductPurchaseCancelled += onCancel;
			try
			{
				Click("shopBeaverSkin1");
				Assert.Equal("payment not made", cancelled);
			}
			finally { iap.ProductPurchaseCancelled -= onCancel; }
			Assert.False(iap.isProductAlreadyPurchased(IAPIdentifier.BeaverSkin_1));
			Assert.Equal(0, PlayerPrefs.GetInt("IH_PFI_DONE_" + (int)IAPIdentifier.BeaverSkin_1));
			// Restore finds no transactions: nothing is bought, the tiles keep their prices.
			Click("restorePurchasesButton");
			Assert.Equal(iap.GetProductPrize(IAPIdentifier.BeaverSkin_1), Texts(tile).Last());
			Assert.Equal(0, PlayerPrefs.GetInt("IH_PFI_DONE_" + (int)IAPIdentifier.BeaverSkin_1));

			// The weapon upgrades: ratings from config.xml's stats of each upgrade.
			Click("shopWeaponsTab");
			Assert.True(Shown(Get<Panel>("ShopWeapons")));
			Assert.False(Shown(tile));
			// Texts: headline, description, price, wind, damage, range (the weapon's formula of the
			// distance), name, and the titles. The first spear counts as bought, the others are not.
			Assert.Equal(new[] { "Hunting spear", Text("IH_SHOP_SPEAR_10_DESC"), "Bought", "normal", "very high", "11", "Spear" },
				Texts(Get<WeaponShopButton>("weaponSpear10")).Take(7));
			Assert.Equal(new[] { null, "very strong", "normal", "7" }, Texts(Get<WeaponShopButton>("weaponSpear1")).Skip(2).Take(4));
			Assert.Equal(new[] { "none", "extreme", "37" }, Texts(Get<WeaponShopButton>("weaponBow3")).Skip(3).Take(3));
			Assert.Equal(new[] { "normal", "legendary", "81" }, Texts(Get<WeaponShopButton>("weaponBow4")).Skip(3).Take(3));

			// A click on an upgrade not owned selects nothing; the bows of the fourth and fifth
			// stage are selectable as the code has it: one active at a time, its stats stored.
			try
			{
				Click("weaponSpear1");
				Assert.False(Get<WeaponShopButton>("weaponSpear1").IsActive);
				Assert.False(PlayerPrefs.HasKey("WEAPON_Spear_0_NAME"));
				Click("weaponBow4");
				Assert.True(Get<WeaponShopButton>("weaponBow4").IsActive);
				Assert.Equal("Bow4", PlayerPrefs.GetString("WEAPON_Bow_NAME"));
				Assert.Equal(new[] { 5f, 1f, 30f }, new[] { "DAMAGE", "WIND", "DISTANCE" }.Select(k => PlayerPrefs.GetFloat("WEAPON_Bow_" + k)));
				Click("weaponBow3");
				Assert.True(Get<WeaponShopButton>("weaponBow3").IsActive);
				Assert.False(Get<WeaponShopButton>("weaponBow4").IsActive);
				Assert.Equal(3f, PlayerPrefs.GetFloat("WEAPON_Bow_DAMAGE"));
				// Both pages are one screen: back leads where the shop was opened from.
				Click("shopBackButton");
				Assert.Equal(new[] { "IH:MainMenu" }, Screens());
			}
			finally
			{
				foreach (string key in new[] { "DAMAGE", "WIND", "DISTANCE", "NAME" }) PlayerPrefs.DeleteKey("WEAPON_Bow_" + key);
			}
		}

		[Fact]
		public void TheAchievementWindowAfterALevelAndTheLeaderboardAndAchievementButtons()
		{
			WithMouse(() =>
			{
				SignUp("Badge Bison", "bison@menu.org");
				PlayerPrefs.DeleteKey("IH_ACHIEVEMENT_HuntRabbit");
				var achievements = Evolution.Achievements.AchievementManager.Instance;
				Func<AchievementWindow[]> windows = () => Get<UIStateContainer>("IH:Highscores").Children.OfType<AchievementWindow>().Where(w => w.Name == "ctrl_HuntRabbit").ToArray();
				int before = windows().Length;
				try
				{
					// The first end of level 1: the rabbit hunter's window over the result. Game
					// Center is never signed in, so the achievement is kept in the prefs.
					StateManager.LoadLevel(Level.Level_01);
					EngineHost.Wait(1);
					FinishLevel(150, 0, 0, 0);
					Assert.True(achievements.IsAchievementComplete(Evolution.Achievements.AchievementIdentifier.HuntRabbit));
					Assert.Equal(1, PlayerPrefs.GetInt("IH_ACHIEVEMENT_HuntRabbit"));
					var window = windows().Last();
					Assert.Equal(before + 1, windows().Length);
					Assert.Equal("Rabbit hunter", window.Children.OfType<IHTextBlock>().Single(t => t.Visible).Text);
					Assert.Equal("Achievements/HuntRabbit", window.Children.OfType<Image>().Single(i => i.Visible).Texture.name);
					// It slides in from above the screen, stays three seconds and fades out.
					Assert.True(window.Position.y < 0);
					EngineHost.Wait(2.5f);
					Assert.True(window.Position.y >= 7 && window.Visible && window.Alpha == 1);
					EngineHost.Wait(4);
					Assert.False(window.Visible);

					// Once complete, the achievement shows no window again.
					Click("levelRepeat");
					EngineHost.Wait(1);
					FinishLevel(150, 0, 0, 0);
					Assert.Equal(before + 1, windows().Length);
				}
				finally
				{
					Time.timeScale = 1;
					PlayerPrefs.DeleteKey("IH_ACHIEVEMENT_HuntRabbit");
				}

				// The ranking screen's buttons: Game Center's achievements and leaderboard have no
				// platform here, so both clicks leave the screen as it is.
				StateManager.ActiveUI = UIState.Ranking_Main;
				EngineHost.Step();
				Click("achievementsButton");
				Click("leaderboardButton");
				Assert.Equal(new[] { "IH:Ranking" }, Screens());
				Assert.False(achievements.IsUserAuthenticated());
			});
		}

		[Fact]
		public void LexiconTopicsEntriesAndPagesPerLevel()
		{
			Load();
			StateManager.ActiveUI = UIState.MainMenu;
			EngineHost.Step();
			Click("mainLexiconButton");
			Assert.Equal(new[] { "IH:Lexicon" }, Screens());

			// Level 0, a topic: level 1 shows its title and its entries' buttons (picture and border).
			Click("lexiconLakota");
			Assert.Equal(new[] { "IH:LexiconSubmenu" }, Screens());
			Assert.Equal("The Lakota", Get<TextBlock>("lexiconSubmenuTitle").Text);
			var entry = Get<LexiconButton>("lexiconTopic1-2");
			Assert.Equal("UI/lexikon/lakota/button-1-2", entry.Texture.name);
			Assert.True(entry._Border.Visible);
			Assert.Equal("UI/lexikon/buttonborder", entry._Border.Texture.name);

			// Level 1, an entry: level 2 shows its picture, the first line of its head and the text
			// after the first line (the keys of the entry's learn box).
			Click("lexiconTopic1-2");
			Assert.Equal(new[] { "IH:LexiconDetail" }, Screens());
			Assert.Equal("UI/lexikon/lakota/1-2/1", Get<Image>("lexiconDetailImage").Texture.name);
			Assert.Equal("The bison hunt", Get<TextBlock>("lexiconDetailHead").Text);
			Assert.Equal("\nThe whole camp followed the herds across the plains.", Get<TextBlock>("lexiconDetailText").Text);

			// Back to the topics; the weapons' senses entry has a title key of its own and shows its whole text.
			Click("lexiconDetailBackButton");
			Click("lexiconSubmenuBackButton");
			Assert.Equal(new[] { "IH:Lexicon" }, Screens());
			Click("lexiconWeapons");
			Assert.Equal("Weapons", Get<TextBlock>("lexiconSubmenuTitle").Text);
			Assert.Equal("UI/lexikon/waffen/button-2-1", Get<LexiconButton>("lexiconTopic2-1").Texture.name);
			Click("lexiconTopic2-1");
			Assert.Equal("UI/lexikon/waffen/2-1/1", Get<Image>("lexiconDetailImage").Texture.name);
			Assert.Equal("The senses of animals", Get<TextBlock>("lexiconDetailHead").Text);
			Assert.Equal(Text("IH_LEXICON_SENSES_1"), Get<TextBlock>("lexiconDetailText").Text);
			Assert.StartsWith("Animals see, hear and smell you.\n", Text("IH_LEXICON_SENSES_1"));
			Click("lexiconDetailBackButton");
			Click("lexiconSubmenuBackButton");
			Click("lexiconBackButton");
			Assert.Equal(new[] { "IH:MainMenu" }, Screens());
		}
			static string SceneOf(string button)
		{
			return Get<IHButton>(button).Behaviours.OfType<Evolution.IndianHunter.GUI.Behaviours.SceneChangeBehaviour>().Single().Scene;
		}

		/// <summary>Plays a level to its end with the given points, as the level's end calls StateManager.</summary>
		static void FinishLevel(int hunt, int track, int time, int misc)
		{
			StateManager.LevelStates.HuntPoints = hunt;
			StateManager.LevelStates.TrackPoints = track;
			StateManager.LevelStates.TimerPoints = time;
			StateManager.LevelStates.MiscPoints = misc;
			StateManager.LeaveLevel(true, false);
			Assert.True(Until(() => StateManager.ActiveUI == UIState.Highscores));
			EngineHost.Step();
		}

		[Fact]
		public void ResultScreensPointsRatingNextRepeatPagerChallengeAndRanking()
		{
			WithMouse(() =>
			{
				SignUp("Result Robin", "robin@menu.org");
				int loads = 0;
				Action<Level> loaded = l => loads++;
				StateManager.LevelLoaded += loaded;
				try
				{
					StateManager.LoadLevel(Level.Level_02);
					EngineHost.Wait(1);
					Assert.Equal(1, loads);
					FinishLevel(150, 60, 40, 20);
					Assert.Equal(new[] { "IH:Highscores" }, Screens());

					// Points by category, the level's sum, the overall score; no rank is known.
					Assert.Equal(new[] { "150", "60", "40", "0", "20", "270" },
						new[] { "huntScore", "trackScore", "timerScore", "featherScore", "miscScore", "levelScore" }.Select(n => Get<TextBlock>(n).Text));
					Assert.Equal(StateManager.Highscores.OverallScore.ToString(), Get<TextBlock>("overallScore").Text);
					Assert.True(StateManager.Highscores[Level.Level_02] >= 270);
					Assert.Equal("", Get<TextBlock>("rank").Text);
					// The rating: 270 points are two feathers (limits 100, 200, …).
					Assert.Equal(2, StateManager.LevelStates.Feathers);
					Assert.Equal("UI/lr_2", Get<Image>("FeatherImage").Texture.name);
					Assert.Equal("UI/Akecheta-2-Federn", Get<Image>("AkechetaImage").Texture.name);
					// Next leads to level 3, repeat to level 2; the game-over button is for level 12.
					Assert.True(Shown(Get<Control>("nextLevel")));
					Assert.Equal("IH_Level_03", SceneOf("nextLevel"));
					Assert.Equal("IH_Level_02", SceneOf("levelRepeat"));
					Assert.False(Get<Control>("gameOver").Visible);

					// The detail pager: one page per category with points, in a fixed order.
					var pager = Get<Container>("highscoreInfoBox").Children.OfType<HighscoreDetailTextBlock>().Last();
					Assert.Equal(new[] { "TEXT_DETAIL_HUNT", "TEXT_DETAIL_TRACK", "TEXT_DETAIL_TIME", "TEXT_DETAIL_EQUIP" }, pager.TextKeys);
					Func<string[]> page = () => new[] { pager.Children.OfType<IHTextBlock>().First().Text, pager.Children.OfType<IHTextBlock>().Last().Text,
						pager.Children.OfType<Image>().Single().Texture.name };
					Assert.Equal(new[] { Text("TEXT_DETAIL_HUNT"), "150", "UI/hunting-points" }, page());
					// A click turns the page; after 9 s it turns by itself.
					ClickAt(pager.GlobalPosition + pager.Size / 2);
					Assert.Equal(new[] { Text("TEXT_DETAIL_TRACK"), "60", "UI/track-points" }, page());
					EngineHost.Wait(9.5f);
					Assert.Equal(new[] { Text("TEXT_DETAIL_TIME"), "40", "UI/time-points" }, page());

					// Repeat: level 2 loads again; its second result, five feathers, leads on to level 3.
					Click("levelRepeat");
					EngineHost.Wait(1);
					Assert.Equal("IH_Level_02", Application.loadedLevelName);
					Assert.Equal(2, loads);
					Assert.Equal(new[] { "IH:Ingame" }, Screens());
					Assert.False(pager.Visible);
					FinishLevel(600, 0, 0, 0);
					Assert.Equal("600", Get<TextBlock>("levelScore").Text);
					Assert.Equal("UI/lr_5", Get<Image>("FeatherImage").Texture.name);
					Assert.Equal("UI/Chayton-5-Federn", Get<Image>("AkechetaImage").Texture.name);
					Assert.Equal(new[] { "TEXT_DETAIL_HUNT" }, Get<Container>("highscoreInfoBox").Children.OfType<HighscoreDetailTextBlock>().Last().TextKeys);
					Click("nextLevel");
					EngineHost.Wait(1);
					Assert.Equal(3, loads);
					Assert.Equal("IH_Level_03", Application.loadedLevelName);
					Assert.Equal(Level.Level_03, StateManager.LevelStates.Level);
					// Level 3's end: one feather, next is level 4, and the elk hunter's window over
					// the result the first time.
					bool elk = Evolution.Achievements.AchievementManager.Instance.IsAchievementComplete(Evolution.Achievements.AchievementIdentifier.HuntElch);
					FinishLevel(120, 0, 0, 0);
					Assert.Equal(new[] { "IH:Highscores" }, Screens());
					Assert.Equal("UI/lr_1", Get<Image>("FeatherImage").Texture.name);
					Assert.Equal("IH_Level_04", SceneOf("nextLevel"));
					var windows = Get<UIStateContainer>("IH:Highscores").Children.OfType<AchievementWindow>().Where(w => w.Name == "ctrl_HuntElch").ToArray();
					Assert.Equal(elk ? 0 : 1, windows.Length);
					if (!elk) Assert.Equal("Elk hunter", windows[0].Children.OfType<IHTextBlock>().Single(t => t.Visible).Text);

					// The challenge result (no code of the game switches to it): hunt, time and
					// challenge points of the level, and its repeat button.
					StateManager.LevelStates.HuntPoints = 70;
					StateManager.LevelStates.TimerPoints = 30;
					StateManager.ActiveUI = UIState.ChallengeHighscores;
					EngineHost.Step();
					Assert.Equal(new[] { "IH:ChallengeHighscores" }, Screens());
					Assert.Equal(new[] { "70", "30", "100" },
						new[] { "huntScore-challenge", "timerScore-challenge", "levelScore-challenge" }.Select(n => Get<TextBlock>(n).Text));
					Assert.Equal("IH_Level_03", SceneOf("levelRepeatChallenge"));
					Assert.Equal("UI/hunting-points", Get<Image>("hunting-image-challenge").Texture.name);
				}
				finally
				{
					StateManager.LevelLoaded -= loaded;
					Time.timeScale = 1;
				}

				// The ranking header: rank, name, points; the no-connection line stays hidden.
				StateManager.ActiveUI = UIState.Ranking_Main;
				EngineHost.Step();
				Assert.Equal(new[] { "IH:Ranking" }, Screens());
				var heads = Get<Control>("rankingBox").Children.OfType<IHTextBlock>().ToArray();
				Assert.Equal(new[] { "Rank", "Name", "Points" }, heads.Where(h => h.Visible).Select(h => h.Text));
				Assert.Equal(Text("IH_MENU_SERVER_NO_CONNECTION"), heads.Single(h => !h.Visible).Text);
				Assert.Contains(EngineHost.Drawn, d => d.Text == "Rank");
			});
		}

		[Fact]
		public void TheRankingListsThePlayersOfTheLevelByTheirBestRun()
		{
			WithMouse(() =>
			{
				try
				{
					foreach (var run in new[] { Tuple.Create("Rank Crow", 200), Tuple.Create("Rank Elk", 500) })
					{
						SignUp(run.Item1, run.Item1.Replace(" ", ".") + "@rank.org");
						StateManager.LoadLevel(Level.Level_10);
						EngineHost.Wait(1);
						FinishLevel(run.Item2, 0, 0, 0);
					}
				}
				finally
				{
					Time.timeScale = 1;
				}
				Settle();
				// A level left offline goes on to the ranking (StateManager.LeaveLevel).
				StateManager.ActiveUI = UIState.Ranking_Main;
				Settle();
				string[] cells = Get<Control>("rankingBox").Children.OfType<IHTextBlock>().Skip(4).Select(c => c.Text).ToArray();
				var rows = Enumerable.Range(0, cells.Length / 3).Select(i => cells[i * 3] + " " + cells[i * 3 + 1] + " " + cells[i * 3 + 2]);
				Assert.Equal(new[] { "Rank Elk 500", "Rank Crow 200" }, rows.Select(r => r.Substring(r.IndexOf(' ') + 1)).Where(r => r.StartsWith("Rank ")));
				Assert.Equal("1", cells[0]);
			});
		}

		[Fact]
		public void OneTapPressesOneButton()
		{
			Load();
			StateManager.ActiveUI = UIState.LoginMenu;
			EngineHost.Step();
			// The main menu shows its ranking button where the guest login was tapped.
			Click("guestLoginButton");
			Assert.Equal(new[] { "IH:MainMenu" }, Screens());
		}
	}
}
