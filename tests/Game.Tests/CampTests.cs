using System;
using System.Collections.Generic;
using System.Linq;
using Evolution;
using Evolution.CombatMiniGame;
using Evolution.IndianHunter;
using Evolution.IndianHunter.GUI;
using Evolution.IndianHunter.Types;
using Evolution.Equipment;
using Evolution.IndianHunter.Character;
using Evolution.IndianHunter.Character.Player;
using Evolution.IndianHunter.GUI.Controls;
using Evolution.Components.Character;
using Evolution.Components.Character.Quests;
using Evolution.IndianHunter.Web;
using Evolution.IndianHunter.World;
using Evolution.IndianHunter.World.Items;
using Evolution.IndianHunter.World.Resources;
using Evolution.Web;
using Evolution.Quests;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

using static Game.Tests.Booted;

namespace Game.Tests
{
	/// <summary>
	/// The region levels and the camp screens (host/CampScenes.cs) over the resource, harvest,
	/// crafting and consumable managers, against the game-server stand-in. Each test signs up a
	/// player of its own; a button's method is called as its onClick binding would call it.
	/// </summary>
	public class CampTests : EngineTest
	{
		static EvoHttpConnection Connection { get { return Web.GetComponent<EvoHttpConnection>(); } }

		static ResourceManager Stock { get { return ResourceManager.Instance; } }

		/// <summary>Signs up a player (the client then loads its data and the map) with these resources.</summary>
		static void SignUp(string name, params (ResourceType type, int amount)[] resources)
		{
			Booted.SignUp(name, "camp.test");
			Settle();
			foreach (var r in resources) Stock.SetResourceCount(r.type, r.amount);
			Settle();
		}

		/// <summary>The camp UI as the map scene holds it, on the camp state given.</summary>
		static GameObject Camp(UIState state)
		{
			// In place of the one the map scene holds.
			Object.Destroy(GameObject.FindGameObjectWithTag("2D-UI-Root"));
			EngineHost.Step();
			GameObject ui = Host.CampScenes.AddCampUI();
			// A resource panel that starts again reloads the counters from the service.
			EngineHost.Step(2);
			Settle();
			StateManager.ActiveUI = state;
			EngineHost.Step(2);
			return ui;
		}

		[Fact]
		public void ResourceCountersComeFromTheServiceCountGainsAndCostsAndShowOnceUnlocked()
		{
			SignUp("Counter Keeper", (ResourceType.Wood, 40), (ResourceType.Food, 10));
			Stock.Invalidate();
			Settle();
			Assert.Equal(40, Stock.GetResourceCount(ResourceType.Wood));

			Camp(UIState.Map);
			var panel = Object.FindObjectsOfType<ResourcePanelViewController>();
			Assert.Empty(panel);
			new ActionData(this, "ENABLE_RESOURCE_PANEL").Send("TUTORIAL");
			EngineHost.Step();
			Assert.Equal("40", Find<ResourceView>("WoodCounter").Label.text);

			Stock.AddResource(ResourceType.Wood, 20);
			Assert.False(Stock.RemoveResources(new Dictionary<ResourceType, int> { { ResourceType.Wood, 100 } }));
			Assert.True(Stock.RemoveResources(new Dictionary<ResourceType, int> { { ResourceType.Wood, 15 }, { ResourceType.Food, 4 } }));
			Stock.SetResourceCount(ResourceType.Food, -5);
			EngineHost.Wait(1.5f);
			Assert.Equal("45", Find<ResourceView>("WoodCounter").Label.text);
			Assert.Equal("0", Find<ResourceView>("FoodCounter").Label.text);
			Settle();
			Stock.Invalidate();
			Settle();
			Assert.Equal(45, Stock.GetResourceCount(ResourceType.Wood));
			Assert.Equal(0, Stock.GetResourceCount(ResourceType.Food));

			// Once unlocked, the next panel shows at once.
			PlayerPrefs.SetInt("IH_RESOURCE_PANEL_UNLOCKED", 1);
			Application.LoadLevel("IH_Region_02");
			EngineHost.Step(3);
			Assert.Equal("45", Find<ResourceView>("WoodCounter").Label.text);
			PlayerPrefs.DeleteKey("IH_RESOURCE_PANEL_UNLOCKED");
		}

		[Fact]
		public void CraftingInTheCampCostsTakesTimeFinishesAndRaisesTheAttribute()
		{
			SignUp("Tipi Crafter", (ResourceType.Stone, 7), (ResourceType.Wood, 12), (ResourceType.Skin, 0), (ResourceType.BeaverSkin, 10));
			Camp(UIState.TipiWeapons);
			var spear = Find<CraftingItemViewController>("Spear");
			Assert.Equal("1", spear.CurrentLevelText);
			Assert.Equal("IH_ITEM_SPEAR_0", spear.TitelKey);
			Assert.Equal(new Dictionary<ResourceType, int> { { ResourceType.Stone, 5 }, { ResourceType.Wood, 10 } }, spear.UpgradeResourceCost);
			Assert.Equal(2, spear.GetComponentsInChildren<ResourceViewController>().Length);
			Assert.Equal(10, AttributeManager.Instance.GetCachedAttributeValue(ItemAttributeType.SpearDamage));

			spear.StartCrafting();
			Settle();
			Assert.Equal(2, Stock.GetResourceCount(ResourceType.Stone));
			Assert.Equal(2, Stock.GetResourceCount(ResourceType.Wood));
			Assert.True(spear.IsCrafting);
			// Server and client clocks are whole seconds read at different instants: one more may show.
			Assert.InRange(spear.RemainingTime, 55, 61);
			Assert.Equal(0, CraftingManager.Instance.GetItemLevel(CraftingItemType.Spear));
			Assert.Equal(1, Stock.UsedWorker);

			// Too few resources for the bow: the missing-resources popup lists the shortfall.
			Find<CraftingItemViewController>("Bow").StartCrafting();
			EngineHost.Step();
			var missing = Find<MissingResourcesPopupViewController>();
			Assert.Equal(new[] { "Skin 2", "Wood 8" }, missing.GetComponentsInChildren<ResourceViewController>().Select(c => c.TexturePath + " " + c.AmountLabel.text));
			Assert.True(missing.PayWithBeaverskins);
			Assert.Equal(2, Stock.GetResourceCount(ResourceType.Wood));

			// Finished early with beaver skins: level 1, and the spear hits harder.
			spear.UseBeaverSkinButtonClicked();
			EngineHost.Step(2);
			var skip = Find<CraftingInProgressViewController>();
			Assert.Equal(1, skip.BeaverskinCount);
			skip.UseBeaverskins();
			Settle();
			Assert.Equal(1, CraftingManager.Instance.GetItemLevel(CraftingItemType.Spear));
			Assert.Equal("2", spear.CurrentLevelText);
			Assert.False(spear.IsCrafting);
			Assert.Equal(9, Stock.GetResourceCount(ResourceType.BeaverSkin));
			Assert.Equal(11, AttributeManager.Instance.GetCachedAttributeValue(ItemAttributeType.SpearDamage));
			Assert.Equal(0, Stock.UsedWorker);
		}

		[Fact]
		public void ACraftSkippedWithBeaverSkinsCountsForTheBeaverSkinStepACraftWithSkinsDoesNot()
		{
			SignUp("Skin Saver", (ResourceType.Wood, 10), (ResourceType.Skin, 2), (ResourceType.BeaverSkin, 10));
			Camp(UIState.TipiWeapons);
			Quest step = new QuestManager(null).Add(new QuestInfo(0, conditions: new ConditionInfo[] { new Evolution.IndianHunter.Tutorials.Conditions.UseBeaverSkinConditionInfo() }));
			step.Start();
			var bow = Find<CraftingItemViewController>("Bow");
			bow.StartCrafting();
			Settle();
			Assert.Equal(0, Stock.GetResourceCount(ResourceType.Skin));
			Assert.Equal(QuestState.Active, step.State);
			bow.UseBeaverSkinButtonClicked();
			EngineHost.Step(2);
			Find<CraftingInProgressViewController>().UseBeaverskins();
			Settle();
			Assert.Equal(QuestState.Completed, step.State);
		}

		[Fact]
		public void PotionsAreBoughtWithinTheMaxStockConsumedAndCountedForUnlocks()
		{
			SignUp("Potion Brewer", (ResourceType.Wood, 45));
			Reply<IHWebserviceManager.KeyStorePair>(cb => Web.AddValue("MultiplayerPotion_CONSUMED", "10", "USERDATA", cb));
			Camp(UIState.TipiPotions);
			var potion = Find<ConsumableViewController>("HealingPotion");
			Assert.Equal("0", potion.Count);
			Assert.Equal("1", potion.MaxString);
			Assert.Equal(ResourceType.Wood, potion.CostType);
			Assert.Equal("10", potion.CostCount);

			potion.Buy();
			EngineHost.Step();
			Assert.Equal("1", potion.Count);
			Assert.Equal(35, Stock.GetResourceCount(ResourceType.Wood));
			potion.Buy();
			EngineHost.Step();
			Assert.Equal("1", potion.Count);
			Assert.Equal(35, Stock.GetResourceCount(ResourceType.Wood));
			var alert = Find<NotificationViewController>();
			Assert.Equal("IH_MAX_STOCK_TITLE", alert.TitleKey);
			Assert.Equal("IH_MAX_STOCK_DESC", alert.AbstractKey);
			ConsumableItem.GetItemByType(CraftingItemType.HealingPotion).Consume();
			EngineHost.Step();
			Assert.Equal("0", potion.Count);

			// The eleventh reroll potion bought unlocks an avatar item.
			Find<ConsumableViewController>("MultiplayerPotion").Buy();
			Settle();
			Assert.Equal(15, Stock.GetResourceCount(ResourceType.Wood));
			Assert.Contains("avatar_a_pinny_all_08_01", Web.Inventory.Unlocked);
			Assert.Equal("1", Reply<IHWebserviceManager.KeyStorePair>(cb => Web.GetValue("IH_REROLL_POTION", "GlobalInventory", cb)).Value);
		}

		[Fact]
		public void ShieldIsBoughtForDaysWithBeaverSkinsAndTheIconShowsTheTimeLeft()
		{
			SignUp("Shield Bearer", (ResourceType.BeaverSkin, 120));
			Camp(UIState.ShieldShop);
			var icon = Find<ShieldIconViewController>();
			Settle();
			EngineHost.Wait(1.1f);
			Assert.False(icon.IsActive);

			Find<ShieldCellViewController>("Shield3Days").BuyShield();
			EngineHost.Step();
			var alert = Find<NotificationViewController>();
			Assert.Equal("IH_NOT_ENOUGH_BEAVERSKINS_TITLE", alert.TitleKey);
			Assert.Equal("IH_NOT_ENOUGH_BEAVERSKINS_DESC", alert.AbstractKey);

			Find<ShieldCellViewController>("Shield1Days").BuyShield();
			EngineHost.Step();
			Find<PopUpBase>("ConfirmPurchase(Clone)").Confirm();
			Settle();
			Assert.Equal(20, Stock.GetResourceCount(ResourceType.BeaverSkin));
			Assert.Empty(Object.FindObjectsOfType<PopUpBase>().Where(p => p.name.StartsWith("ConfirmPurchase")));
			EngineHost.Wait(1.1f);
			Assert.True(icon.IsActive);
			Assert.Contains(icon.RemainingTimeString, new[] { "00d 23h", "01d 00h" });
		}

		[Fact]
		public void BeaverSkinShopListsTheProductsAndATappedUnpaidPurchaseChangesNothing()
		{
			SignUp("Skin Buyer", (ResourceType.BeaverSkin, 3));
			StateManager.LoadLevel(Level.Region_01);
			Assert.True(Until(() => Application.loadedLevelName == "IH_Region_01"));
			StateManager.ActiveUI = UIState.TipiBeaverSkin;
			EngineHost.Step(2);
			Settle();
			var products = Object.FindObjectsOfType<IAPViewController>().OrderBy(p => p.Identifier).ToArray();
			Assert.Equal(5, products.Length);
			Assert.All(products, p => Assert.False(string.IsNullOrEmpty(p.Name)));

			// Its buy button tapped: the store answers unpaid.
			string cancelled = null;
			Evolution.IAP.ProductPurchaseCancelledEventHandler onCancel = reason => cancelled = reason;
			Evolution.IAP.IAPManager.Instance.ProductPurchaseCancelled += onCancel;
			try { TapAt(products[1].transform.Find("BuyButton").position, GameObject.FindGameObjectWithTag("UI-Camera").camera); }
			finally { Evolution.IAP.IAPManager.Instance.ProductPurchaseCancelled -= onCancel; }
			Settle();
			Assert.Equal("payment not made", cancelled);
			Assert.False(products[1].BuyingInProgress);
			Assert.True(products[1].ReadyToBuy);
			Assert.Equal(3, Stock.GetResourceCount(ResourceType.BeaverSkin));
			Assert.DoesNotContain("avatar_a_headdress_all_07_01", Web.Inventory.Unlocked);
		}

		static void TapAt(Vector3 world, UnityEngine.Camera camera = null)
		{
			// Screen points count from the bottom, taps (GUI points) from the top.
			Vector3 point = (camera ?? UnityEngine.Camera.main).WorldToScreenPoint(world);
			EngineHost.Tap(new Vector2(point.x, Screen.height - point.y));
			EngineHost.Step(3);
		}

		/// <summary>Region 1: a tap on the marker over the leftmost tree opens its popup, whose button starts the harvest.</summary>
		static Harvestable HarvestATree()
		{
			StateManager.LoadLevel(Level.Region_01);
			Assert.True(Until(() => Application.loadedLevelName == "IH_Region_01" && Object.FindObjectsOfType<Harvestable>().Length == 3));
			Settle();
			Harvestable tree = Object.FindObjectsOfType<Harvestable>().OrderBy(t => t.transform.position.x).First();
			TapAt(tree.InteractivePosition);
			Assert.True(Find<HarvestablePopupController>().CanHarvest);
			Assert.Same(tree.Info, Stock.actualInfo);
			Click(Find<StartHarvestButton>());
			Settle();
			return tree;
		}

		[Fact]
		public void AHarvestIsSkippedAndMissingResourcesArePaidWithBeaverSkins()
		{
			SignUp("Skin Spender", (ResourceType.Wood, 2), (ResourceType.Skin, 0), (ResourceType.BeaverSkin, 10));
			Harvestable tree = HarvestATree();
			HarvestableInfo harvest = Assert.Single(Stock.HarvestingItems);
			// Two and a half minutes left: one beaver skin skips the wait.
			Web.TimeDif += 30;
			TapAt(tree.InteractivePosition);
			var skip = Find<HarvestInProgressController>();
			Assert.Equal(1, skip.BeaverskinCount);
			Assert.True(skip.EnoughBeaverskins);
			skip.UseBeaverSkinsToFinishCrafting();
			Settle();
			Assert.Equal(22, Stock.GetResourceCount(ResourceType.Wood));
			Assert.Equal(9, Stock.GetResourceCount(ResourceType.BeaverSkin));
			Assert.Empty(Stock.HarvestingItems);
			Assert.Equal("1", Reply<IHWebserviceManager.KeyStorePair>(cb => Web.GetValue("BEAVERSKINSUSED_SKIPTIME_HARVESTING", "TRANSACTIONS", cb)).Value);

			// The bow's missing skins and wood, paid with beaver skins from the missing-resources popup.
			Stock.SetResourceCount(ResourceType.Wood, 2);
			StateManager.ActiveUI = UIState.TipiWeapons;
			EngineHost.Step(2);
			Find<CraftingItemViewController>("Bow").StartCrafting();
			EngineHost.Step();
			var missing = Find<MissingResourcesPopupViewController>();
			Assert.Equal(2, missing.MissingBeaverSkins);
			Assert.True(missing.PayWithBeaverskins);
			missing.PayWithBeaverSkinsButtonClick();
			Settle();
			Assert.True(Find<CraftingItemViewController>("Bow").IsCrafting);
			Assert.Equal(7, Stock.GetResourceCount(ResourceType.BeaverSkin));
			Assert.Equal(0, Stock.GetResourceCount(ResourceType.Wood));
			Assert.Equal(new Dictionary<ResourceType, int> { { ResourceType.Skin, 2 }, { ResourceType.Wood, 10 } }, CraftingManager.Instance.GetNextItem(CraftingItemType.Bow).ResourcesCost);
		}

		[Fact]
		public void AnUnlockedAvatarItemIsBoughtWithSkinsOrItsMissingPartWithBeaverSkins()
		{
			SignUp("Outfitter", (ResourceType.Skin, 12), (ResourceType.Bone, 4), (ResourceType.BeaverSkin, 30));
			Camp(UIState.Map);
			// Unlocked as a finished level unlocks avatar items.
			var head = new EquipmentItem("avatar_a_head_all_02_01");
			var headdress = new EquipmentItem("avatar_a_headdress_all_05_01");
			Web.Inventory.AddUnlockedItem(head.ID);
			Web.Inventory.AddUnlockedItem(headdress.ID);
			Assert.Equal(ItemState.Unlocked, Web.Inventory.GetItemState(head));

			// The item button of an unlocked item opens the buy popup with the item's cost.
			Func<EquipmentItem, EquipmentButtonController> open = item =>
			{
				var popup = EvoUIHelper.AddPopup((GameObject)Resources.Load("Prefabs/UI/EquipmentBuy")).GetComponent<EquipmentButtonController>();
				popup.item = item;
				EngineHost.Step();
				return popup;
			};
			var buy = open(head);
			Assert.Equal("IH_EQUIP_AVATAR_A_HEAD_ALL_02_01", buy.TitleKey);
			Assert.Equal(new[] { "Skin 10", "Bone 4" }, buy.GetComponentsInChildren<ResourceViewController>().Select(c => c.TexturePath + " " + c.AmountLabel.text));
			buy.BuyItem();
			Settle();
			Assert.Equal(ItemState.Available, Web.Inventory.GetItemState(head));
			Assert.Equal(2, Stock.GetResourceCount(ResourceType.Skin));
			Assert.Equal(0, Stock.GetResourceCount(ResourceType.Bone));

			// Too few skins and bones for the headdress: paid with 25 beaver skins instead.
			open(headdress).BuyItem();
			EngineHost.Step();
			var missing = Find<MissingResourcesPopupViewController>();
			Assert.Equal(25, missing.MissingBeaverSkins);
			missing.PayWithBeaverSkinsButtonClick();
			Settle();
			Assert.Equal(ItemState.Available, Web.Inventory.GetItemState(headdress));
			Assert.Equal(5, Stock.GetResourceCount(ResourceType.BeaverSkin));
			Assert.Equal(2, Stock.GetResourceCount(ResourceType.Skin));
		}

		/// <summary>
		/// A new player's first region, left through its HUD's continue button: on the map the
		/// region tutorial pops up; back in the region, a grown wood harvest unlocks the rewards
		/// panel of the level summaries.
		/// </summary>
		[Fact]
		public void ARegionLeftThroughItsHUDLeadsOnToTheRegionTutorialsAndTheRewardsPanel()
		{
			// The layout UI that leaving a level looks for.
			LayoutUI.Load();
			bool enabled = StateManager.TutorialsEnabled;
			StateManager.TutorialsEnabled = true;
			PlayerPrefs.DeleteKey("IH_HAS_BEEN_ON_MAP");
			PlayerPrefs.DeleteKey("IH_RESOURCE_PANEL_UNLOCKED");
			try
			{
				SignUp("Region Leaver");
				Click(Find<ButtonLoadSceneBehaviour>("Region_01Button"));
				Assert.True(Until(() => Application.loadedLevelName == "IH_Region_01"));
				Settle();
				Click(Find<UIButton>("ContinueJourney"));
				Assert.True(Until(() => Application.loadedLevelName == "IH_Map"));
				Settle();
				Assert.Equal("IH_TUTORIAL_LEVEL02_COMPLETED", Find<TutorialViewController>().TutorialIdentifier);

				HarvestATree();
				Web.TimeDif += Stock.GetRemainingTime(Assert.Single(Stock.HarvestingItems)) + 1;
				EngineHost.Step(2);
				Settle();
				Assert.Equal(1, PlayerPrefs.GetInt("IH_RESOURCE_PANEL_UNLOCKED"));
			}
			finally
			{
				StateManager.TutorialsEnabled = enabled;
				StateManager.TutorialManager.Clear();
				PlayerPrefs.DeleteKey("IH_RESOURCE_PANEL_UNLOCKED");
				PlayerPrefs.DeleteKey("IH_HIGHLIGHT_REGION_01_BUTTON");
			}
		}

		/// <summary>Taps the harvestable's marker and starts its harvest, then, once the server's clock has passed its end, taps the collect marker.</summary>
		static void HarvestAndCollect(Harvestable harvestable)
		{
			TapAt(harvestable.InteractivePosition);
			Click(Find<StartHarvestButton>());
			Settle();
			HarvestableInfo harvest = Assert.Single(Stock.HarvestingItems);
			Web.TimeDif += Stock.GetRemainingTime(harvest) + 1;
			EngineHost.Step(2);
			TapAt(harvestable.InteractivePosition);
			Settle();
		}

		/// <summary>Region 1: the hunter's spear on the bison's head, a second between hits, until it falls; its corpse.</summary>
		static Harvestable KillTheBison()
		{
			StateManager.LoadLevel(Level.Region_01);
			Assert.True(Until(() => Application.loadedLevelName == "IH_Region_01" && Object.FindObjectsOfType<Harvestable>().Length == 3));
			Settle();
			var bison = Find<AnimalExtension>();
			GameObject head = bison.CollisionBodyPartsHead[0];
			for (int i = 0; i < 5 && !bison.IsDead; i++)
			{
				bison.WeWereHit(head, head, head.transform.position, Vector3.forward);
				EngineHost.Wait(1.1f);
			}
			Assert.True(bison.IsDead);
			Settle();
			return bison.GetComponent<Harvestable>();
		}

		static Harvestable Corpse()
		{
			return Object.FindObjectsOfType<Harvestable>().SingleOrDefault(h => h.Info.HType == HarvestableType.Animal);
		}

		[Fact]
		public void AnAnimalKilledInARegionYieldsSkinThenMeatThenBones()
		{
			SignUp("Skinner", (ResourceType.Skin, 0), (ResourceType.Food, 0), (ResourceType.Bone, 0));
			int fauna = Stock.Capacities[LevelID.Region_01].Fauna;
			Harvestable corpse = KillTheBison();
			Assert.Equal(HarvestStage.Skin, corpse.Info.Stage);
			Assert.Equal(fauna - corpse.Info.Amount, Stock.Capacities[LevelID.Region_01].Fauna);
			Assert.Equal(corpse.Info, Assert.Single(Stock.AnimalsToSpawn[LevelID.Region_01]));

			// Each stage, collected, gives its resource and leaves the next with a damped yield; the bones are the last.
			int amount = corpse.Info.Amount;
			foreach (ResourceType resource in new[] { ResourceType.Skin, ResourceType.Food, ResourceType.Bone })
			{
				HarvestAndCollect(corpse);
				Assert.Equal(amount, Stock.GetResourceCount(resource));
				amount = (int)(amount * ResourceManager.ResourceDampingFactor);
				corpse = Corpse();
			}
			Assert.Null(corpse);
			Assert.Empty(Stock.AnimalsToSpawn[LevelID.Region_01]);
		}

		[Fact]
		public void ACorpseLeftInARegionIsThereWhenTheRegionIsLoadedAgain()
		{
			SignUp("Corpse Keeper");
			HarvestableInfo corpse = KillTheBison().Info;
			StateManager.LoadLevel(Level.Region_01);
			Assert.True(Until(() => Application.loadedLevelName == "IH_Region_01" && Object.FindObjectsOfType<Harvestable>().Length == 4));
			Assert.True(corpse.Equals(Corpse().Info));
			Assert.Equal(HarvestStage.Skin, Corpse().Info.Stage);
		}

		/// <summary>Drags a control's centre onto the centre of another, as a finger does.</summary>
		static void DragOnto(Lanvovio.Mobile.UI.Control piece, Lanvovio.Mobile.UI.Control target)
		{
			EngineHost.Drag(piece.GlobalPosition + piece.Size / 2, target.GlobalPosition + target.Size / 2, 4);
			EngineHost.Step(7);
		}

		[Fact]
		public void Level5sQuestBuildsTheWaterbagFromThePartsPickedUpByDraggingThemInOrder()
		{
			// The level is started from the map, so its HUD screen is shown as the state changes.
			LayoutUI.Load();
			StateManager.ActiveUI = UIState.Map;
			StateManager.LoadLevel(Level.Level_05);
			EngineHost.Step(3);
			var player = Object.FindObjectOfType<PlayerRideCharacter>();
			var waterbag = ItemLibrary.GetItem(IH_ItemType.ITEM_WATERBAG);
			// The tracks, the parts on the way back, then the level's end.
			foreach (float z in new[] { 12f, -2f, -3f, -4f, -5f, -6f, -15f })
			{
				player.transform.position = new Vector3(0f, 0.05f, z);
				EngineHost.Step(3);
			}
			var build = (ItemBuildInterface)Lanvovio.Mobile.UIContext.Instance["STATIC:BuildInterface"];
			Assert.True(build.Visible);
			// The pieces lie shuffled: each is known by its picture.
			var pieces = build.Children.OfType<Lanvovio.Mobile.UI.Image>().ToDictionary(i => i.Texture.name);
			Func<int, Lanvovio.Mobile.UI.Image> piece = i => pieces[waterbag.BuildItemResources[i].Item.IconLarge];

			// A piece out of order sends every piece back; then all in order build the waterbag.
			DragOnto(piece(1), build.TargetImage);
			Assert.True(piece(1).Enabled);
			for (int i = 0; i < waterbag.BuildItemResources.Count; i++)
			{
				DragOnto(piece(i), build.TargetImage);
				Assert.False(piece(i).Enabled);
			}
			Assert.Equal(1, player.Inventory.CreateSlot(waterbag).Count);
			Assert.All(waterbag.BuildItemResources, part => Assert.Equal(0, player.Inventory.CreateSlot(part.Item).Count));

			// A tap on the finished blueprint closes the interface and ends the level's task.
			Lanvovio.Mobile.UI.Control blueprint = build.TargetImage;
			EngineHost.Tap(blueprint.GlobalPosition + blueprint.Size / 2);
			EngineHost.Step(3);
			Assert.False(build.Visible);
			Assert.True(Until(() => Application.loadedLevelName != "IH_Level_05"));
		}

		static EquipmentGUIItemButton[] GridItems()
		{
			return GameObject.Find("ItemGrid").GetComponentsInChildren<EquipmentGUIItemButton>();
		}

		[Fact]
		public void TheCharacterEditorListsCategoriesBuysEquipsSavesAndResets()
		{
			SignUp("Dresser", (ResourceType.Skin, 12), (ResourceType.Bone, 4));
			var head = new EquipmentItem("avatar_a_head_all_02_01");
			Web.Inventory.AddUnlockedItem(head.ID);
			Camp(UIState.TipiMainMenu);
			Click(Find<SwitchMenuBehaviour>("CharacterEditorButton"));
			Assert.Equal(UIState.CharacterEditor, StateManager.ActiveUI);
			var slots = GameObject.Find("CharacterEditor/char_child_editor").GetComponent<PlayerEquipmentEditor>().EquipmentSlots;
			Assert.Equal("avatar_a_head_all_01_01", slots.GetItemAtSlot(EquipmentSlot.Head).ID);

			// Heads and headdresses: owned, then unlocked, then locked; the worn default head is attached.
			var category = Find<EquipmentGUICategoryButton>("HeadCategory");
			Click(category);
			EngineHost.Step();
			var items = GridItems();
			Assert.Equal(new[] { "avatar_a_head_all_02_01", "avatar_a_head_all_01_01", "avatar_a_headdress_all_01_01" }, items.Take(3).Select(b => b.Item.ID));
			Assert.True(items[0].IsUnlocked);
			Assert.True(items[1].IsAttached);
			Assert.True(items[2].IsNotUnlocked);

			// A locked item opens the unlock popup; an unlocked one the buy popup, which buys it with skins.
			Click(items[2]);
			Assert.Equal("IH_EQUIP_AVATAR_A_HEADDRESS_ALL_01_01_CND", Find<EquipmentButtonController>("EquipmentUnlock(Clone)").ConditionKey);
			Assert.False(Web.Inventory.HasUnlockItem(items[2].Item));
			Click(items[0]);
			Find<EquipmentButtonController>("EquipmentBuy(Clone)").BuyItem();
			Settle();
			Assert.Equal(2, Stock.GetResourceCount(ResourceType.Skin));
			Click(category);
			EngineHost.Step();
			items = GridItems();
			Assert.True(items[0].IsAvailable);

			// Equipped, saved for the next start, then the editor's reset puts the default back.
			string equipped = null;
			Action<string> heard = key => equipped = key;
			EquipmentGUIItemButton.EquippedItem += heard;
			Click(items[0]);
			EquipmentGUIItemButton.EquippedItem -= heard;
			Assert.True(items[0].IsAttached);
			Assert.Equal("IH_EQUIP_AVATAR_A_HEAD_ALL_02_01", equipped);
			Assert.Equal(head.ID, slots.GetItemAtSlot(EquipmentSlot.Head).ID);
			Click(Find<EquipmentGUISaveButton>());
			Settle();
			Assert.Equal(new[] { head.ID }, Web.AttachedEquipmentItems);
			Click(Find<EquipmentGUIResetButton>());
			Assert.Equal("avatar_a_head_all_01_01", slots.GetItemAtSlot(EquipmentSlot.Head).ID);
			Application.LoadLevel("IH_Region_02");
			EngineHost.Step(2);
			slots = GameObject.Find("CharacterEditor/char_child_editor").GetComponent<PlayerEquipmentEditor>().EquipmentSlots;
			Assert.Equal(head.ID, slots.GetItemAtSlot(EquipmentSlot.Head).ID);
		}

		[Fact]
		public void HarvestingInARegionSpawnsStartsWaitsAndCollects()
		{
			SignUp("Wood Cutter", (ResourceType.Wood, 5));
			Assert.Equal(100, Stock.Capacities[LevelID.Region_01].Wood);
			Harvestable tree = HarvestATree();
			// Level-0 wood cutter's axe: 20 × WoodResourceBonus 1.
			Assert.Equal(20, tree.Info.Amount);
			HarvestableInfo harvest = Assert.Single(Stock.HarvestingItems);
			Assert.Equal(1, Stock.UsedWorker);
			Assert.Equal(2, Stock.MaxHarvestableItems);
			// Server and client clocks are whole seconds read at different instants: one more may show.
			Assert.InRange(Stock.GetRemainingTime(harvest), 170, 181);
			Assert.NotNull(GameObject.Find("HarvestingInProgress_Interactive(Clone)"));

			// The server's clock three minutes on: ready to collect.
			Web.TimeDif += 181;
			EngineHost.Step(2);
			var collect = Find<CollectHarvestableButtonController>();
			Click(collect);
			Settle();
			Assert.Equal(25, Stock.GetResourceCount(ResourceType.Wood));
			Assert.Empty(Stock.HarvestingItems);
			Assert.Equal(2, Object.FindObjectsOfType<Harvestable>().Length);
			// A collect the service refuses (that harvest is gone) leaves collecting open.
			Stock.TryCollect(harvest);
			Settle();
			Assert.False(ResourceManager.isCollecting);
		}

		[Fact]
		public void TheRegionsBisonIsHuntedWithArrowsBoughtInTheCamp()
		{
			SignUp("Bow Hunter", (ResourceType.Wood, 4));
			Camp(UIState.TipiPotions);
			var arrows = Find<ConsumableViewController>("BowAmmo");
			arrows.Buy();
			arrows.Buy();
			Settle();
			Assert.Equal("2", arrows.Count);
			Click(Find<ButtonLoadSceneBehaviour>("Region_01Button"));
			Assert.True(Until(() => Application.loadedLevelName == "IH_Region_01" && Object.FindObjectsOfType<Harvestable>().Length == 3));
			Settle();

			// The stick on the left half walks the hunter past the trees to the bison; a tap on it starts the game.
			var player = Find<PlayerCharacterExtensions>();
			var bison = Find<AnimalExtension>();
			EngineHost.Drag(new Vector2(200f, 600f), new Vector2(300f, 600f), 45);
			EngineHost.Drag(new Vector2(200f, 600f), new Vector2(200f, 500f), 135);
			EngineHost.Step(185);
			Vector3 at = UnityEngine.Camera.main.WorldToScreenPoint(bison.transform.position + Vector3.up);
			EngineHost.Tap(new Vector2(at.x, Screen.height - at.y));
			EngineHost.Step(3);
			Assert.True(bison.IsMarked);
			// The equip clip's event: in range, the crosshair pulses over the bison.
			EngineHost.QueueFrame(() => player.SendMessage("OnWeaponEquippedComplete"));
			EngineHost.Step(3);
			Assert.True(CombatMiniGameController.IsPlaying);
			Assert.True(CombatMiniGameController.Instance.Crosshair.gameObject.activeSelf);
			// The region's web calls are answered before the next test's screens.
			Settle();
		}
	}
}
