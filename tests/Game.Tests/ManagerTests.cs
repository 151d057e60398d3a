/*
 * Tests the achievement and purchase managers, the purchase id mapper, the guest login button and
 * the debug log, each driven as the game drives it. Most tests boot the game first and use the
 * shared singletons (AchievementManager.Instance, IAPManager.Instance). Every event handler added
 * to the purchase manager is removed in a finally block so later tests see no leftover listeners.
 * Paid tests turn Billing.PayForTests on and then off again and clear the stored transactions,
 * because these are static and outlive the test. Prefs keys are deleted up front so that values
 * left by earlier runs cannot decide the result.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using Evolution;
using Evolution.Achievements;
using Evolution.IAP;
using Evolution.IndianHunter.Types;
using Lanvovio.Mobile.UI;
using Prime31;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The managers of IN_Main (achievements, purchases, debug log) and the guest login.</summary>
	public class ManagerTests : EngineTest
	{
		/// <summary>
		/// Builds one progress entry per id, each at 100, which the first test shows is enough to
		/// complete an achievement. With no ids it returns an empty list.
		/// </summary>
		static List<KeyValuePair<AchievementIdentifier, double>> Progress(params AchievementIdentifier[] ids)
		{
			return ids.Select(id => new KeyValuePair<AchievementIdentifier, double>(id, 100)).ToList();
		}

		[Fact]
		public void GuestProgressCompletesAchievements()
		{
			Booted.Ensure();
			var manager = AchievementManager.Instance;
			// These keys may hold completions from earlier runs, which would let the assertions
			// below pass without this progress.
			PlayerPrefs.DeleteKey("IH_ACHIEVEMENT_Level_3_Done");
			PlayerPrefs.DeleteKey("IH_ACHIEVEMENT_General_Kill_Bear");
			PlayerPrefs.DeleteKey("IH_ACHIEVEMENT_Level_9_Done");

			// An empty progress list must be accepted and must complete nothing, as the
			// Level_9_Done assertion checks.
			manager.AddAchievementsProgress(Progress());
			manager.AddAchievementsProgress(Progress(AchievementIdentifier.Level_3_Done, AchievementIdentifier.General_Kill_Bear));

			// A completion is stored as 1 under "IH_ACHIEVEMENT_" plus the identifier's name.
			Assert.Equal(1, PlayerPrefs.GetInt("IH_ACHIEVEMENT_Level_3_Done"));
			Assert.True(manager.IsAchievementComplete(AchievementIdentifier.Level_3_Done));
			Assert.True(manager.IsAchievementComplete(AchievementIdentifier.General_Kill_Bear));
			Assert.False(manager.IsAchievementComplete(AchievementIdentifier.Level_9_Done));
		}

		[Fact]
		public void UnpaidPurchaseIsCancelledNeverSucceeds()
		{
			Booted.Ensure();
			var iap = IAPManager.Instance;
			var events = new List<string>();
			ProductPurchaseCancelledEventHandler cancelled = r => events.Add("cancelled");
			ProductPurchaseFailedEventHandler failed = r => events.Add("failed");
			ProductSuccessfullyPurchasedEventHandler bought = (id, q) => events.Add("bought");
			ProductSuccessfullyPurchasedEventHandlerDetailed detailed = (id, q, t) => events.Add("detailed");
			iap.ProductPurchaseCancelled += cancelled;
			iap.ProductPurchaseFailed += failed;
			iap.ProductSuccessfullyPurchased += bought;
			iap.ProductSuccessfullyPurchasedDetailed += detailed;
			try
			{
				// PayForTests is off here, so the purchase is not paid.
				iap.purchaseProduct(IAPIdentifier.BeaverSkin_1, 1);
			}
			finally
			{
				iap.ProductPurchaseCancelled -= cancelled;
				iap.ProductPurchaseFailed -= failed;
				iap.ProductSuccessfullyPurchased -= bought;
				iap.ProductSuccessfullyPurchasedDetailed -= detailed;
			}

			// Exactly one event is raised: the cancellation, and no failure or success.
			Assert.Equal(new[] { "cancelled" }, events);
		}

		[Fact]
		public void PaidPurchaseRaisesSuccessWithTheProductMappedBack()
		{
			Booted.Ensure();
			var iap = IAPManager.Instance;
			var events = new List<string>();
			ProductSuccessfullyPurchasedEventHandler bought = (id, q) => events.Add(id + " x" + q);
			ProductSuccessfullyPurchasedEventHandlerDetailed detailed = (id, q, t) => events.Add("detailed " + id);
			iap.ProductSuccessfullyPurchased += bought;
			iap.ProductSuccessfullyPurchasedDetailed += detailed;
			// With PayForTests on, billing pays, so the success events fire.
			Billing.PayForTests = true;
			try
			{
				iap.purchaseProduct(IAPIdentifier.BeaverSkin_3, 1);
			}
			finally
			{
				Billing.PayForTests = false;
				iap.ProductSuccessfullyPurchased -= bought;
				iap.ProductSuccessfullyPurchasedDetailed -= detailed;
				// Clears the transaction just made, so a later restore cannot count it as bought.
				ForgetPaidTransactions();
			}

			// Both success events fire in this order: the plain one, then the detailed one. The id
			// prints as its enum name.
			Assert.Equal(new[] { "BeaverSkin_3 x1", "detailed BeaverSkin_3" }, events);
		}

		[Fact]
		public void APaidUpgradeGivesTheCharacterItsAbility()
		{
			LayoutUI.Load();
			// The game's record of a paid product, as StateManager.LoadPurchasedItems subscribes it.
			ProductSuccessfullyPurchasedEventHandler register = Evolution.IndianHunter.REFACTOR_LEGACY_TODO.HandleIAPManagerInstanceProductSuccessfullyPurchased;
			IAPManager.Instance.ProductSuccessfullyPurchased += register;
			Billing.PayForTests = true;
			try
			{
				IAPManager.Instance.purchaseProduct(IAPIdentifier.BeaverSkin_0, 1);
				// The level is loaded after the purchase, so the player is built with the upgrade
				// already owned.
				Evolution.IndianHunter.StateManager.LoadLevel(Evolution.IndianHunter.Level.Level_05);
				EngineHost.Step(3);
				var player = Object.FindObjectOfType<Evolution.IndianHunter.Character.Player.PlayerRideCharacter>();
				var abilities = (Evolution.Components.Character.Abilities.CharacterAbilities)player.Sheet["ABILITIES"].Item;
				Assert.True(abilities.ContainsAbility(UpgradeIdentifier.UpgradeIndianSneakAbility));
			}
			finally
			{
				Billing.PayForTests = false;
				IAPManager.Instance.ProductSuccessfullyPurchased -= register;
				ForgetPaidTransactions();
				// Removes the purchase flag stored under IH_PFI_DONE_1 so that it does not carry
				// over into later tests.
				PlayerPrefs.DeleteKey("IH_PFI_DONE_1");
			}
		}

		/// <summary>A paid test must not leave a transaction that a later restore would find.</summary>
		static void ForgetPaidTransactions()
		{
			// Reads the private static field by reflection. If the field is missing, GetField
			// returns null and this line throws.
			var saved = (List<StoreKitTransaction>)typeof(StoreKitBinding)
				.GetField("_Transactions", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
			saved.Clear();
		}

		[Fact]
		public void ProductListArrivesWithTheConfigIds()
		{
			Booted.Ensure();
			var iap = IAPManager.Instance;
			int received = 0;
			ProductListReceivedFromServerEventHandler handler = () => received++;
			iap.ProductListReceivedFromServer += handler;
			try
			{
				iap.requestAllProductData();
			}
			finally
			{
				iap.ProductListReceivedFromServer -= handler;
			}

			Assert.Equal(1, received);
			// Relies on BeaverSkin_0 to BeaverSkin_4 being consecutive enum values. For example, i
			// = 2 gives BeaverSkin_2 and the expected title "hunter.beaverskin.2".
			for (int i = 0; i <= 4; i++)
			{
				Assert.Equal("hunter.beaverskin." + i, iap.GetProductTitle(IAPIdentifier.BeaverSkin_0 + i));
			}
			Assert.Null(iap.GetProductTitle(IAPIdentifier.Unspecified));
		}

		[Fact]
		public void IdsMapBothWaysAndAMissingEntryGivesNull()
		{
			Booted.Ensure();
			Assert.Equal("hunter.beaverskin.4", IAPIdentifierDataMapper.stringIdentifierFromIAPIdentifier(IAPIdentifier.BeaverSkin_4));
			Assert.Equal(IAPIdentifier.BeaverSkin_4, IAPIdentifierDataMapper.identifierFromProductKey("hunter.beaverskin.4"));
			// A key with no entry maps back to Unspecified rather than throwing.
			Assert.Equal(IAPIdentifier.Unspecified, IAPIdentifierDataMapper.identifierFromProductKey("hunter.unknown"));

			var config = new XmlDocument();
			// The config has only a Full entry, and only for BeaverSkin_0.
			config.LoadXml("<config><Version>Lite</Version><IAPIdentifier name=\"BeaverSkin_0\"><Full>x</Full></IAPIdentifier></config>");
			// A missing version, and a missing identifier on the next line, both give the string
			// "null", not a null reference.
			Assert.Equal("null", IAPIdentifierDataMapper.GetIdentifierStringForVersion("BeaverSkin_0", "Lite", config));
			Assert.Equal("null", IAPIdentifierDataMapper.GetIdentifierStringForVersion("BeaverSkin_1", "Full", config));
		}

		[Fact]
		public void GuestLoginCreatesTheHashOnceAndKeepsIt()
		{
			// Deleting the hash means the first tap has to create it.
			PlayerPrefs.DeleteKey("Hash");
			var button = new Button("guest") { Position = new Vector2(10, 10), Size = new Vector2(100, 40) };
			button.AddBehaviour(new GuestLoginBehaviour());
			new GameObject("UI", typeof(UIContainer)).GetComponent<UIContainer>().AddChild(button);

			// The button covers x 10 to 110 and y 10 to 50, so (50, 30) falls inside it.
			EngineHost.Tap(new Vector2(50, 30));
			EngineHost.Step(3);
			string hash = PlayerPrefs.GetString("Hash");
			Assert.Equal(16, System.Convert.FromBase64String(hash).Length);

			// The hash is overwritten so the second tap can show that an existing hash is kept,
			// not regenerated.
			PlayerPrefs.SetString("Hash", "kept");
			EngineHost.Tap(new Vector2(50, 30));
			EngineHost.Step(3);
			Assert.Equal("kept", PlayerPrefs.GetString("Hash"));
		}

		[Fact]
		public void DebugLogWritesTheEntryWithItsCategory()
		{
			Booted.Ensure();
			// A unique entry per run, so old log text cannot satisfy the Contains check.
			string entry = "debug-entry-" + System.Guid.NewGuid().ToString("N");

			IHDebug.Instance.Log(entry, DebugClass.IAP);

			// Single needs exactly one Log_*.html file in the folder. A second file there makes
			// the test fail.
			string file = Directory.GetFiles(IHDebug.FilePath, "Log_*.html").Single();
			Assert.Contains("<p class=IAP>" + entry + "</p>", File.ReadAllText(file));
		}
	}
}
