using System;
using System.Collections.Generic;
using Evolution.Equipment;
using Evolution.IndianHunter;
using Evolution.IndianHunter.Character.NPC;
using Evolution.IndianHunter.Character.Player;
using Evolution.IndianHunter.GUI;
using Evolution.IndianHunter.Types;
using Evolution.IndianHunter.World.Items;
using Evolution.IndianHunter.World.Resources;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// The region levels (IH_Region_01..03) and the prefabs of the camp screens as their files would
	/// hold them: the game's NGUI controllers with the widgets they bind, the harvest markers and
	/// trees of the harvesting (Harvestable), and the popups the controllers instantiate. A button's
	/// method is what its onClick binding calls (the host's `call`/`send`); in a region, whose UI camera
	/// takes taps, the camp's buttons and the markers are tapped.
	/// </summary>
	public static class CampScenes
	{
		/// <summary>The camp screens: the UI state that shows each and its prefab under Prefabs/UI/States/.</summary>
		static readonly UIState[] CampStates =
		{
			UIState.TipiMainMenu, UIState.TipiWeapons, UIState.TipiItems, UIState.TipiPotions,
			UIState.TipiBeaverSkin, UIState.ShieldShop, UIState.CharacterEditor,
		};

		/// <summary>The character editor's category buttons: the slots each lists.</summary>
		static readonly EquipmentSlot[][] EditorCategories =
		{
			new[] { EquipmentSlot.Head, EquipmentSlot.Headdress }, new[] { EquipmentSlot.Hair },
			new[] { EquipmentSlot.Body, EquipmentSlot.Warshirt }, new[] { EquipmentSlot.Amulet, EquipmentSlot.Shoulder },
			new[] { EquipmentSlot.Pinny }, new[] { EquipmentSlot.Pants }, new[] { EquipmentSlot.Shoes },
			new[] { EquipmentSlot.Shield, EquipmentSlot.Quiver },
		};

		static readonly ResourceType[] PanelResources =
		{
			ResourceType.Wood, ResourceType.Food, ResourceType.Skin, ResourceType.Stone, ResourceType.Bone, ResourceType.BeaverSkin,
		};

		public static void Register()
		{
			foreach (LevelID level in new[] { LevelID.Region_01, LevelID.Region_02, LevelID.Region_03 })
			{
				LevelID l = level;
				EngineHost.RegisterScene("IH_" + level, () => BuildRegion(l));
			}
			foreach (string size in new[] { "SMALL", "NORMAL", "BIG" })
			{
				EngineHost.RegisterPrefab("Prefabs/Animals/Wood_" + size, () => HarvestableObject("Tree"));
				// An animal's remains at a disposal stage, named as the code names them: after
				// the resource they give (skin, then meat, then bones).
				foreach (string resource in new[] { "Skin_", "Food_", "Bone_" })
					EngineHost.RegisterPrefab("Prefabs/Animals/" + resource + size, () => HarvestableObject("Remains"));
			}
			EngineHost.RegisterPrefab("Prefabs/InteractiveObjects/ReadyToHarvest_Interactive", () => Marker("ReadyToHarvest_Interactive", "Prefabs/UI/HarvestablePopup", typeof(HarvestIconController)));
			EngineHost.RegisterPrefab("Prefabs/InteractiveObjects/HarvestingInProgress_Interactive", () => Marker("HarvestingInProgress_Interactive", "Prefabs/UI/HarvestInProgress"));
			EngineHost.RegisterPrefab("Prefabs/InteractiveObjects/ReadyToCollect_Interactive", () => Marker("ReadyToCollect_Interactive", null, typeof(CollectHarvestableButtonController)));
			EngineHost.RegisterPrefab("Prefabs/UI/HarvestablePopup", () => Modal(Popup("HarvestablePopup", typeof(HarvestablePopupController), "StartHarvestButton", typeof(StartHarvestButton))));
			EngineHost.RegisterPrefab("Prefabs/UI/HarvestInProgress", () => Modal(Popup("HarvestInProgress", typeof(HarvestInProgressController))));
			EngineHost.RegisterPrefab("Prefabs/UI/Notification", () => Popup("Notification", typeof(NotificationViewController)));
			EngineHost.RegisterPrefab("Prefabs/UI/ItemUnlocked", () => Popup("ItemUnlocked", typeof(UnlockViewController)));
			EngineHost.RegisterPrefab("Prefabs/UI/ConfirmPurchase", () => Popup("ConfirmPurchase", typeof(PopUpBase)));
			EngineHost.RegisterPrefab("Prefabs/UI/CraftingInProgress", () => Popup("CraftingInProgress", typeof(CraftingInProgressViewController)));
			EngineHost.RegisterPrefab("Prefabs/UI/CraftingDetail", () => CraftingDetail());
			EngineHost.RegisterPrefab("Prefabs/UI/MissingResources", () => MissingResources());
			EngineHost.RegisterPrefab("Prefabs/UI/ResourceCell", ResourceCell);
			EngineHost.RegisterPrefab("Prefabs/UI/EquipmentBuy", EquipmentBuy);
			EngineHost.RegisterPrefab("Prefabs/UI/States/TipiMainMenu", TipiMainMenu);
			EngineHost.RegisterPrefab("Prefabs/UI/States/TipiWeapons", () => Crafting("TipiWeapons", CraftingItemType.Spear, CraftingItemType.Tomahawk, CraftingItemType.Bow, CraftingItemType.Arrow));
			EngineHost.RegisterPrefab("Prefabs/UI/States/TipiItems", () => Crafting("TipiItems", CraftingItemType.Worker, CraftingItemType.WoodCutterAxe, CraftingItemType.BowQuiver, CraftingItemType.TomahawkQuiver, CraftingItemType.SpearQuiver, CraftingItemType.HealingPotionQuiver, CraftingItemType.PoisonPotionQuiver, CraftingItemType.MultiplayerPotionQuiver, CraftingItemType.WindInHisHair, CraftingItemType.VigiliantLynx));
			EngineHost.RegisterPrefab("Prefabs/UI/States/TipiPotions", Potions);
			EngineHost.RegisterPrefab("Prefabs/UI/States/TipiBeaverSkin", BeaverSkinShop);
			EngineHost.RegisterPrefab("Prefabs/UI/States/ShieldShop", ShieldShop);
			EngineHost.RegisterPrefab("Prefabs/UI/States/CharacterEditor", CharacterEditor);
			EngineHost.RegisterPrefab("Prefabs/UI/item", EquipmentItemButton);
			EngineHost.RegisterPrefab("Prefabs/UI/EquipmentUnlock", () => Popup("EquipmentUnlock", typeof(EquipmentButtonController)));
		}

		/// <summary>A prefab root: inactive while it is built, so nothing wakes in the asset.</summary>
		internal static GameObject Root(string name)
		{
			var go = new GameObject(name);
			go.SetActive(false);
			return go;
		}

		internal static GameObject Child(GameObject parent, string name, params Type[] components)
		{
			var go = new GameObject(name);
			go.transform.parent = parent.transform;
			foreach (Type t in components) go.AddComponent(t);
			return go;
		}

		internal static UILabel Label(GameObject parent, string name, string text = "")
		{
			var label = Child(parent, name, typeof(UILabel)).GetComponent<UILabel>();
			label.text = text;
			return label;
		}

		/// <summary>
		/// A control a tap reaches through a region's UI camera: on the UI layer, a widget one unit
		/// (some 66 pixels) wide at the place given in those units from the screen's centre, beside
		/// the layout HUD's controls.
		/// </summary>
		internal static GameObject Tappable(GameObject go, float x, float y)
		{
			go.layer = LayerMask.NameToLayer("UI");
			go.transform.localPosition = new Vector3(x, y, 0f);
			var widget = go.AddComponent<UISprite>();
			widget.depth = 1;
			widget.SetDimensions(1, 1);
			NGUITools.AddWidgetCollider(go);
			return go;
		}

		/// <summary>A prefab's button that calls the method on the target (its copy in an instance).</summary>
		internal static GameObject Message(GameObject button, GameObject target, string method)
		{
			button.AddComponent<BoxCollider>();
			var message = button.AddComponent<UIButtonMessage>();
			message.target = target;
			message.functionName = method;
			return button;
		}

		internal static GameObject Load(string path)
		{
			return (GameObject)Resources.Load(path, typeof(GameObject));
		}

		/// <summary>
		/// The NGUI root a map or region scene holds for the camp: the popup panel with the
		/// PopupManager, the resource panel, the camp's state containers and the buttons that switch
		/// to them (SwitchMenuBehaviour, sent OnClick by a tap).
		/// </summary>
		public static GameObject AddCampUI()
		{
			var root = new GameObject("UI Root (2D)") { tag = "2D-UI-Root" };
			root.AddComponent<UIPanel>();
			var popups = Child(root, "PopupPanel");
			popups.tag = "PopupPanel";
			popups.SetActive(false);
			var manager = popups.AddComponent<PopupManager>();
			manager.NotEnoughWorkerPopup = Load("Prefabs/UI/Notification");
			manager.ItemUnlockedPopup = Load("Prefabs/UI/ItemUnlocked");
			popups.SetActive(true);

			var panel = Child(root, "ResourcePanel");
			panel.SetActive(false);
			var counters = panel.AddComponent<ResourcePanelViewController>();
			counters.view = new List<ResourceView>();
			foreach (ResourceType type in PanelResources)
			{
				var view = Child(panel, type + "Counter", typeof(ResourceView)).GetComponent<ResourceView>();
				view.type = type;
				view.Label = Label(view.gameObject, "Amount", "0");
				counters.view.Add(view);
			}
			panel.SetActive(true);

			foreach (UIState state in CampStates)
			{
				var container = Child(root, "IH:" + state).AddComponent<StateContainer>();
				container.State = state;
				container.StatePrefabPath = state.ToString();
			}
			var buttons = Child(root, "CampButtons");
			foreach (UIState state in new[] { UIState.TipiMainMenu, UIState.Map })
				Tappable(Child(buttons, state + "Button", typeof(BoxCollider), typeof(SwitchMenuBehaviour)), 6.3f, state == UIState.Map ? -1 : 0.5f).GetComponent<SwitchMenuBehaviour>().StateToSwitchTo = state;
			// The map's way into the first region (its OnClick loads the level and removes the buttons).
			var regions = Child(root, "RegionButtons");
			Child(regions, "Region_01Button", typeof(BoxCollider), typeof(ButtonLoadSceneBehaviour)).GetComponent<ButtonLoadSceneBehaviour>().Scene = LevelID.Region_01;
			// The avatar the character editor dresses, found by the editor's buttons under this path.
			Child(new GameObject("CharacterEditor"), "char_child_editor", typeof(PlayerEquipmentEditor));
			return root;
		}

		/// <summary>
		/// A region level: its camera, the camp UI and the wood spawn points the SpawnManager fills
		/// (the SpawnManager wakes after them, as it finds the points by tag), the ground and a bison.
		/// </summary>
		public static void BuildRegion(LevelID level)
		{
			// The preloader's camera is kept across loads and tagged MainCamera, so it is the one
			// Camera.main (and so the tap raycasts) finds: the region places it over the clearing.
			Camera main = Camera.main;
			GameObject camera = main != null ? main.gameObject : new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
			camera.transform.position = new Vector3(0, 12, -12);
			camera.transform.LookAt(Vector3.zero);
			// What the scene's camera holds for NGUI's taps on the 3D markers (their OnClick): a
			// camera of the scene's own at the same place, so it goes with the scene.
			var events = new GameObject("RegionCamera", typeof(Camera), typeof(UICamera));
			events.transform.position = camera.transform.position;
			events.transform.rotation = camera.transform.rotation;
			events.camera.depth = -1;
			events.camera.cullingMask = ~(1 << LayerMask.NameToLayer("UI"));
			AddCampUI();
			for (int i = 0; i < 3; i++)
			{
				var point = new GameObject("WoodSpawnPoint" + (i + 1)) { tag = "WoodSpawnPoint" };
				point.transform.position = new Vector3(i * 6 - 6, 0, 0);
				var spawn = point.AddComponent<ResourceSpawnPoint>();
				spawn.harvestableType = HarvestableType.Wood;
				spawn.PrefabToSpawn = Load("Prefabs/Animals/Wood_SMALL");
				spawn.InfoToApply = new HarvestableInfo { Level = level, HType = HarvestableType.Wood, Resource = ResourceType.Wood, Position = point.transform.position, Rotation = Quaternion.identity };
			}
			new GameObject("SpawnManager", typeof(SpawnManager));
			var ground = new GameObject("RegionGround", typeof(BoxCollider)) { tag = "LevelGround" };
			ground.layer = LayerMask.NameToLayer("Ground");
			ground.GetComponent<BoxCollider>().size = new Vector3(100f, 1f, 100f);
			ground.transform.position = new Vector3(0f, -0.5f, 0f);
			// A bison to hunt: killed here, it becomes a corpse to dispose of (the hunter is
			// CombatScenes' PlayerCharacterExtensions player).
			Bison(new Vector3(0, 0, 8));
		}

		/// <summary>A bison in the clearing: its animation, the NPC (no behaviour tree), its animal behaviour and its head as the hit zone.</summary>
		static GameObject Bison(Vector3 position)
		{
			var bison = new GameObject("anml_Bison") { layer = LayerMask.NameToLayer("NPCWithColliders") };
			bison.SetActive(false);
			bison.transform.position = position;
			bison.AddComponent<Animation>();
			var npc = bison.AddComponent<NpcCharacter>();
			npc.NpcType = NPC.Animal;
			npc.AnimalType = Evolution.IndianHunter.AnimalType.BisonMale;
			npc.BehaviourTreeIdentifier = "";
			npc.Items = new IH_ItemType[0];
			npc.Prefabs = new GameObject[0];
			var animal = bison.AddComponent<AnimalExtension>();
			// Its head on the body-part layer, whose detector hands a projectile's hit to the bison.
			var head = Child(bison, "BisonHead", typeof(SphereCollider), typeof(BodyPartHitDetector_new));
			head.layer = LayerMask.NameToLayer("NPCBodyPart");
			animal.CollisionBodyPartsHead = new List<GameObject> { head };
			animal.CollisionBodyPartsChest = new List<GameObject>();
			animal.CollisionBodyPartsRest = new List<GameObject>();
			bison.SetActive(true);
			return bison;
		}

		/// <summary>A tree or remains: the Harvestable shows its marker above it.</summary>
		static GameObject HarvestableObject(string name)
		{
			var harvestable = Root(name);
			harvestable.AddComponent<Harvestable>();
			return harvestable;
		}

		/// <summary>The marker over a harvestable: tapped (a raycast), it opens its popup.</summary>
		static GameObject Marker(string name, string popup, params Type[] components)
		{
			var marker = Root(name);
			marker.AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
			foreach (Type t in components) marker.AddComponent(t);
			if (popup != null) marker.AddComponent<OpenPopUp3DRaycastable>().myPrefab = Load(popup);
			return marker;
		}

		static GameObject Popup(string name, Type controller, string button = null, Type buttonType = null)
		{
			var popup = Root(name);
			popup.AddComponent<UIPanel>();
			popup.AddComponent(controller);
			if (button != null) Tappable(Child(popup, button, typeof(BoxCollider), typeof(UIButton), buttonType), 0, -2);
			return popup;
		}

		/// <summary>A marker's popup covers the screen (UI layer): the tap that opened it clicks nothing behind.</summary>
		static GameObject Modal(GameObject popup)
		{
			var background = Child(popup, "Background", typeof(UISprite));
			background.layer = LayerMask.NameToLayer("UI");
			background.GetComponent<UISprite>().SetDimensions(40, 30);
			NGUITools.AddWidgetCollider(background);
			return popup;
		}

		static GameObject ResourceGrid(GameObject parent)
		{
			var grid = Child(parent, "ResourceGrid", typeof(UIGrid), typeof(ResourceGridPopulator));
			grid.GetComponent<ResourceGridPopulator>().ResourceCellPrefab = Load("Prefabs/UI/ResourceCell");
			return grid;
		}

		static GameObject ResourceCell()
		{
			var cell = Root("ResourceCell");
			var view = cell.AddComponent<ResourceViewController>();
			view.Icon = Child(cell, "Icon", typeof(UITexture)).GetComponent<UITexture>();
			view.AmountLabel = Label(cell, "Amount");
			return cell;
		}

		static GameObject MissingResources()
		{
			var popup = Popup("MissingResources", typeof(MissingResourcesPopupViewController));
			ResourceGrid(popup);
			return popup;
		}

		/// <summary>The buy popup an unlocked avatar item's button opens (EquipmentGUIItemButton.BuyPrefab).</summary>
		static GameObject EquipmentBuy()
		{
			var popup = Popup("EquipmentBuy", typeof(EquipmentButtonController));
			popup.GetComponent<EquipmentButtonController>().MissingResourcePopup = Load("Prefabs/UI/MissingResources");
			ResourceGrid(popup);
			return popup;
		}

		static void SetCraftingPrefabs(CraftingItemViewController view)
		{
			view.MissingResourcePopupPrefab = Load("Prefabs/UI/MissingResources");
			view.FinishCraftingPrefab = Load("Prefabs/UI/CraftingInProgress");
		}

		static GameObject CraftingDetail()
		{
			var popup = Popup("CraftingDetail", typeof(CraftingItemViewController));
			SetCraftingPrefabs(popup.GetComponent<CraftingItemViewController>());
			ResourceGrid(popup);
			return popup;
		}

		/// <summary>A crafting screen: one cell per item, each loading its current item on Start.</summary>
		static GameObject Crafting(string name, params CraftingItemType[] types)
		{
			var screen = Root(name);
			screen.AddComponent<UIPanel>();
			foreach (CraftingItemType type in types)
			{
				var cell = Child(screen, type.ToString());
				var view = cell.AddComponent<CraftingItemViewController>();
				view.Type = type;
				view.LoadItemOnStartEnable = true;
				SetCraftingPrefabs(view);
				view.DetailPopupPrefab = Load("Prefabs/UI/CraftingDetail");
				ResourceGrid(cell);
			}
			return screen;
		}

		static GameObject TipiMainMenu()
		{
			var screen = Root("TipiMainMenu");
			screen.AddComponent<UIPanel>();
			for (int i = 1; i < CampStates.Length; i++)
				Tappable(Child(screen, CampStates[i] + "Button", typeof(BoxCollider), typeof(SwitchMenuBehaviour)), 1.5f * i - 4.5f, -4).GetComponent<SwitchMenuBehaviour>().StateToSwitchTo = CampStates[i];
			return screen;
		}

		static GameObject Potions()
		{
			var screen = Root("TipiPotions");
			screen.AddComponent<UIPanel>();
			foreach (ConsumableItem item in ConsumableItem.GetItems())
			{
				var view = Child(screen, item.Type.ToString()).AddComponent<ConsumableViewController>();
				view.Type = item.Type;
				view.LoadItemOnStartEnable = true;
				view.MissingResourcePopupPrefab = Load("Prefabs/UI/MissingResources");
			}
			return screen;
		}

		static GameObject BeaverSkinShop()
		{
			var screen = Root("TipiBeaverSkin");
			screen.AddComponent<UIPanel>();
			screen.AddComponent<BeaverSkinShopController>();
			int[] amounts = { 10, 25, 60, 130, 300 };
			for (int i = 0; i < amounts.Length; i++)
			{
				var product = Child(screen, "BeaverSkin_" + i).AddComponent<IAPViewController>();
				product.Identifier = IAPIdentifier.BeaverSkin_0 + i;
				product.Amount = amounts[i];
				product.ReadyToBuy = true;
				Tappable(Message(Child(product.gameObject, "BuyButton"), product.gameObject, "Buy"), 2 * i - 4, 0);
			}
			return screen;
		}

		/// <summary>The character editor: category buttons over the item grid, reset, save and back.</summary>
		static GameObject CharacterEditor()
		{
			var screen = Root("CharacterEditor");
			screen.AddComponent<UIPanel>();
			var grid = Child(screen, "ItemGrid", typeof(UIGrid));
			for (int i = 0; i < EditorCategories.Length; i++)
			{
				var category = Tappable(Child(screen, EditorCategories[i][0] + "Category", typeof(BoxCollider)), 1.2f * i - 4.2f, 2.5f).AddComponent<EquipmentGUICategoryButton>();
				category.Categorys = EditorCategories[i];
				category.GridGameObject = grid;
			}
			Tappable(Child(screen, "ResetButton", typeof(BoxCollider), typeof(EquipmentGUIResetButton)), -2, -3);
			Tappable(Child(screen, "SaveButton", typeof(BoxCollider), typeof(EquipmentGUISaveButton)), 0, -3);
			Tappable(Child(screen, "EditorBackButton", typeof(BoxCollider), typeof(EquipmentGUIBackButton)), 2, -3);
			return screen;
		}

		/// <summary>An item cell of the editor's grid; an unlocked item opens the buy popup, a locked one the unlock popup.</summary>
		static GameObject EquipmentItemButton()
		{
			var cell = Root("item");
			cell.AddComponent<BoxCollider>();
			var button = cell.AddComponent<EquipmentGUIItemButton>();
			button.BuyPrefab = Load("Prefabs/UI/EquipmentBuy");
			button.UnlockPrefab = Load("Prefabs/UI/EquipmentUnlock");
			return cell;
		}

		static GameObject ShieldShop()
		{
			var screen = Root("ShieldShop");
			screen.AddComponent<UIPanel>();
			Child(screen, "ShieldIcon", typeof(ShieldIconViewController));
			int[,] offers = { { 1, 100 }, { 3, 250 }, { 7, 500 } };
			for (int i = 0; i < offers.GetLength(0); i++)
			{
				var cell = Child(screen, "Shield" + offers[i, 0] + "Days").AddComponent<ShieldCellViewController>();
				cell.Days = offers[i, 0];
				cell.Cost = offers[i, 1];
				cell.ConfirmPuchasePopup = Load("Prefabs/UI/ConfirmPurchase");
			}
			return screen;
		}
	}
}
