/*
 * Builds the static tutorial quest tree: one root quest named TUTORIAL_MAIN whose child array
 * holds 42 step quests, each made of condition infos, optional actions and triggers lists, and a
 * list of other steps named by string. Steps are linked only through their Name strings, in
 * requiredQuests and in QuestStateTriggerInfo references, so renaming a step means updating every
 * literal that names it. Ids come from one shared counter bumped as the array is built. Much of
 * the visible effect is carried by player-pref keys and "TUTORIAL" action events that the steps
 * set in matching pairs.
 */
using Evolution.Components.Character.Quests;
using Evolution.Components.Character.Quests.Conditions;
using Evolution.Components.Character.Quests.Triggers;
using Evolution.IndianHunter;
using Evolution.IndianHunter.GUI;
using Evolution.IndianHunter.Tutorials.Conditions;
using Evolution.IndianHunter.Tutorials.Triggers;
using Evolution.IndianHunter.Types;
using Evolution.IndianHunter.World.Items;
using Evolution.Tutorials.Conditions;

namespace Evolution.Tutorials
{
	/// <summary>
	/// The class has no methods; all its work is done by the static field initializers, which C#
	/// runs in the order the fields are written, before Tutorials is first read.
	/// </summary>
	public static class TutorialLibrary
	{
		/// <summary>
		/// Counter consumed by every id++ in Tutorials. Its initializer runs first because it is
		/// written first, so counting starts at 0. C# evaluates the root's constructor arguments
		/// left to right, so the root takes id 0 before its child array is built, and the 42 steps
		/// take 1 through 42 in written order, leaving the counter at 43. Inserting, removing or
		/// reordering a step shifts the id of every step after it.
		/// </summary>
		private static uint id = 0;

		/// <summary>
		/// A one-element array holding only the root quest. Every step except
		/// IH_TUTORIAL_FIRST_TIME_ON_MAP appears in at least one other step's requiredQuests, and
		/// that step is the only one with IsActiveByDefault set, so the chain of references starts
		/// there. The bare string literals inside each QuestReferenceInfo[] compile through an
		/// implicit conversion from string, so a misspelt name still compiles. No check in this
		/// file catches it.
		/// </summary>
		public static QuestInfo[] Tutorials = new[]
		{
			new QuestInfo(id++,
			              quests : new[]
			              {
				              new QuestInfo(id++,
				                            conditions : new ConditionInfo[]
				                            {
					                            new FirstTimeOnMapConditionInfo(),
				                            },
				                            triggers : new TriggerInfo[]
				                            {
					                            new ActionTriggerInfo("TUTORIAL", "DISPLAY_MAP_INFOBOX"),
				                            },
				                            requiredQuests : new QuestReferenceInfo[]
				                            {
					                            "IH_TUTORIAL_JUMP",
					                            "IH_TUTORIAL_RIDING",
					                            "IH_TUTORIAL_LEVEL02_COMPLETED",
				                            })
				              {
					              // The only step marked IsActiveByDefault, and no step names it
					              // in requiredQuests. It has a single FirstTimeOnMapConditionInfo
					              // and one trigger, DISPLAY_MAP_INFOBOX, sent with no argument.
					              // It names three steps: the jump and riding steps, which name
					              // nothing further, and IH_TUTORIAL_LEVEL02_COMPLETED, from which
					              // the chain continues through the region, wood, tipi, hunting,
					              // challenge and explore steps.
					              Name = "IH_TUTORIAL_FIRST_TIME_ON_MAP",
					              InvisibleToPlayer = true,
					              IsActiveByDefault = true,
				              },
				              new QuestInfo(id++,
				                            conditions : new ConditionInfo[]
				                            {
					                            new ActiveUIStateConditionInfo(UIState.IngameHUD),
					                            new JumpTutorialConditionInfo(),
				                            },
				                            triggers : new TriggerInfo[]
				                            {
					                            new ActionTriggerInfo("TUTORIAL", "DISPLAY_JUMP_INFOBOX", arguments : "IH_TUTORIAL_JUMP"),
					                            new StoreValueToWebserviceTriggerInfo("IH_HAS_SEEN_JUMP_TUTORIAL", "1")
				                            })
				              {
					              // Pairs the IngameHUD UI-state condition with
					              // JumpTutorialConditionInfo. Its triggers send
					              // DISPLAY_JUMP_INFOBOX with this step's own Name as the argument
					              // and store "1" under IH_HAS_SEEN_JUMP_TUTORIAL through the
					              // web-service trigger. It has no requiredQuests, so no step in
					              // this file follows it.
					              Name = "IH_TUTORIAL_JUMP",
					              InvisibleToPlayer = true,
				              },
				              new QuestInfo(id++,
				                            conditions : new ConditionInfo[]
				                            {
					                            new ActiveUIStateConditionInfo(UIState.IngameHUD),
					                            new RidingTutorialConditionInfo(),
				                            },
				                            triggers : new TriggerInfo[]
				                            {
					                            new ActionTriggerInfo("TUTORIAL", "DISPLAY_RIDING_INFOBOX", arguments : "IH_TUTORIAL_RIDING"),
					                            new StoreValueToWebserviceTriggerInfo("IH_HAS_SEEN_RIDING_TUTORIAL", "1")
				                            })
				              {
					              // Same shape as the jump step with riding strings:
					              // RidingTutorialConditionInfo, DISPLAY_RIDING_INFOBOX with its
					              // own Name, and "1" stored under IH_HAS_SEEN_RIDING_TUTORIAL.
					              // When copying either step, change the condition, action name,
					              // argument and web-service key together, since each one is spelt
					              // out separately.
					              Name = "IH_TUTORIAL_RIDING",
					              InvisibleToPlayer = true,
				              },
				              new QuestInfo(id++,
				                            conditions : new ConditionInfo[]
				                            {
					                            new ActiveUIStateConditionInfo(UIState.Map),
					                            new LevelCompletedConditionInfo(LevelID.Region_01),
				                            },
				                            triggers : new TriggerInfo[]
				                            {
					                            new ActionTriggerInfo("TUTORIAL", "DISPLAY_REGION_INFOBOX", arguments : "IH_TUTORIAL_LEVEL02_COMPLETED"),
				                            },
				                            requiredQuests : new QuestReferenceInfo[]
				                            {
					                            "IH_TUTORIAL_GO_INTO_REGION",
				                            })
				              {
					              // Combines the Map UI state with LevelCompletedConditionInfo for
					              // LevelID.Region_01. It sends the same DISPLAY_REGION_INFOBOX
					              // action as IH_TUTORIAL_GO_INTO_REGION, and only the argument
					              // tells the two apart. Wherever a step in this file passes an
					              // arguments value, that value is the Name of the step it sits
					              // in, so renaming a step also means changing its argument.
					              Name = "IH_TUTORIAL_LEVEL02_COMPLETED",
					              InvisibleToPlayer = false,
				              },
				              new QuestInfo(id++,
				                            conditions : new ConditionInfo[]
				                            {
					                            new ActiveLevelConditionInfo(true, (LevelID)IndianHunter.Level.Region_01,
					                                                         (LevelID)IndianHunter.Level.Region_02,
					                                                         (LevelID)IndianHunter.Level.Region_03)
				                            },
				                            actions: new TriggerInfo[]
				                            {
					                            new ActionTriggerInfo("TUTORIAL", "DISPLAY_REGION_INFOBOX", arguments : "IH_TUTORIAL_GO_INTO_REGION"),
					                            new SetPlayerPrefTriggerInfo("IH_HIGHLIGHT_REGION_01_BUTTON", true),
					                            new ActionTriggerInfo("TUTORIAL", "HIGHLIGHT_REGION_01_BUTTON"),
				                            },
				                            triggers: new TriggerInfo[]
				                            {
					                            new SetPlayerPrefTriggerInfo("IH_HIGHLIGHT_REGION_01_BUTTON", false),
					                            new ActionTriggerInfo("TUTORIAL", "HIGHLIGHT_REGION_01_BUTTON",
					                                                  ActionState.END),
				                            },
				                            requiredQuests : new QuestReferenceInfo[]
				                            {
					                            "IH_TUTORIAL_START_WOOD_HARVEST",
				                            })
				              {
					              // First step with an actions list. The actions show the region
					              // infobox, set IH_HIGHLIGHT_REGION_01_BUTTON to true and send
					              // HIGHLIGHT_REGION_01_BUTTON. The triggers set the same key to
					              // false and send the same action with ActionState.END. This
					              // pairing of one pref key with a same-named action, on in
					              // actions and off with END in triggers, recurs through the file.
					              // A new highlight needs both halves with matching strings.
					              Name = "IH_TUTORIAL_GO_INTO_REGION",
					              InvisibleToPlayer = false,
				              },
				              new QuestInfo(id++,
				                            conditions : new ConditionInfo[]
				                            {
					                            new StartHarvestingConditionInfo(HarvestableType.Wood),
					                            new ActiveLevelConditionInfo(true, LevelID.Region_01,
					                                                         (LevelID)IndianHunter.Level.Region_02,
					                                                         (LevelID)IndianHunter.Level.Region_03)
				                            },
				                            actions: new TriggerInfo[]
				                            {
					                            new ActionTriggerInfo("TUTORIAL", "DISPLAY_WOOD_INFOBOX", arguments : "IH_TUTORIAL_START_WOOD_HARVEST"),
					                            new ActionTriggerInfo("TUTORIAL", "TUTORIAL_COLLECT_WOOD"),
					                            new SetPlayerPrefTriggerInfo("IH_HIGHLIGHT_REGION_01_BUTTON", true),
					                            new ActionTriggerInfo("TUTORIAL", "HIGHLIGHT_REGION_01_BUTTON"),
				                            },
				                            triggers: new TriggerInfo[]
				                            {
					                            new SetPlayerPrefTriggerInfo("IH_HIGHLIGHT_REGION_01_BUTTON", false),
					                            new ActionTriggerInfo("TUTORIAL", "HIGHLIGHT_REGION_01_BUTTON",
					                                                  ActionState.END),
				                            },
				                            requiredQuests : new QuestReferenceInfo[]
				                            {
					                            "IH_TUTORIAL_USE_BEAVER_SKINS",
					                            "IH_TUTORIAL_READY_TO_COLLECT_WOOD"
				                            })
				              {
					              // The level list mixes LevelID.Region_01 with cast
					              // Region_02/Region_03 values, unlike the list in the step above.
					              // Both follow-up steps are listed, and each of them completes
					              // the other, so only one of the two paths has to happen.
					              Name = "IH_TUTORIAL_START_WOOD_HARVEST",
					              InvisibleToPlayer = false
				              },
				              new QuestInfo(id++,
				                            conditions : new ConditionInfo[]
				                            {
					                            new ReadyToCollectConditionInfo(HarvestableType.Wood,
					                                                            LevelID.Region_01),
				                            },
				                            triggers: new TriggerInfo[]
				                            {
					                            new QuestStateTriggerInfo(QuestStateChange.Completed,
					                                                      new QuestReferenceInfo("IH_TUTORIAL_USE_BEAVER_SKINS")),
				                            },
				                            requiredQuests : new QuestReferenceInfo[]
				                            {
					                            "IH_TUTORIAL_HARVEST_WOOD_COMPLETED"
				                            })
				              {
					              // Invisible half of the wood pair. It waits for
					              // ReadyToCollectConditionInfo on Wood in LevelID.Region_01, and
					              // its only trigger marks IH_TUTORIAL_USE_BEAVER_SKINS Completed.
					              // It names IH_TUTORIAL_HARVEST_WOOD_COMPLETED as its next step.
					              // The beaver-skin step names IH_TUTORIAL_RETURN_TO_MAP_POST_WOOD
					              // directly, and the harvest-completed step names that same step,
					              // so both branches end at the return to the map.
					              Name = "IH_TUTORIAL_READY_TO_COLLECT_WOOD",
					              InvisibleToPlayer = true
				              },
				              new QuestInfo(id++,
				                            conditions : new ConditionInfo[]
				                            {
					                            new UseBeaverSkinConditionInfo(),
					                            new ActiveLevelConditionInfo(true, LevelID.Region_01)
				                            },
				                            actions: new TriggerInfo[]
				                            {
					                            new ActionTriggerInfo("TUTORIAL", "DISPLAY_BEAVERSKINS_INFOBOX", arguments : "IH_TUTORIAL_USE_BEAVER_SKINS"),
				                            },
				                            triggers: new TriggerInfo[]
				                            {
					                            new QuestStateTriggerInfo(QuestStateChange.Completed,
					                                                      new QuestReferenceInfo("IH_TUTORIAL_READY_TO_COLLECT_WOOD")),
					                            new SetPlayerPrefTriggerInfo("IH_RESOURCE_PANEL_UNLOCKED", true),
					                            new ActionTriggerInfo("TUTORIAL", "DISPLAY_RESOURCES_INFOBOX"),
					                            new ActionTriggerInfo("TUTORIAL", "ENABLE_RESOURCE_PANEL"),
				                            },
				                            requiredQuests : new QuestReferenceInfo[]
				                            {
					                            "IH_TUTORIAL_RETURN_TO_MAP_POST_WOOD",
				                            })
				              {
					              // Visible half of the wood pair, limited by
					              // ActiveLevelConditionInfo to Region_01. Its triggers first mark
					              // the ready-to-collect step Completed, then set
					              // IH_RESOURCE_PANEL_UNLOCKED and send DISPLAY_RESOURCES_INFOBOX
					              // and ENABLE_RESOURCE_PANEL. Those are the same three
					              // resource-panel effects as in the harvest-completed step, so
					              // the panel is unlocked whichever branch runs. Here the
					              // resources infobox goes out without an argument, while the
					              // harvest branch passes its own Name.
					              Name = "IH_TUTORIAL_USE_BEAVER_SKINS",
					              InvisibleToPlayer = false
				              },
				              new QuestInfo(id++,
				                            conditions : new ConditionInfo[]
				                            {
					                            new HarvestingCompletedConditionInfo(HarvestableType.Wood),
					                            new ActiveLevelConditionInfo(true, LevelID.Region_01)
				                            },
				                            actions: new TriggerInfo[]
				                            {
					                            new SetPlayerPrefTriggerInfo("IH_HIGHLIGHT_REGION_01_BUTTON", true),
					                            new ActionTriggerInfo("TUTORIAL", "HIGHLIGHT_REGION_01_BUTTON"),
				                            },
				                            triggers: new TriggerInfo[]
				                            {
					                            new SetPlayerPrefTriggerInfo("IH_RESOURCE_PANEL_UNLOCKED", true),
					                            new ActionTriggerInfo("TUTORIAL", "DISPLAY_RESOURCES_INFOBOX",
					                                                  arguments : "IH_TUTORIAL_HARVEST_WOOD_COMPLETED"),
					                            new ActionTriggerInfo("TUTORIAL", "ENABLE_RESOURCE_PANEL"),
					                            new SetPlayerPrefTriggerInfo("IH_HIGHLIGHT_REGION_01_BUTTON", false),
					                            new ActionTriggerInfo("TUTORIAL", "HIGHLIGHT_REGION_01_BUTTON",
					                                                  ActionState.END),
				                            },
				                            requiredQuests : new QuestReferenceInfo[]
				                            {
					                            "IH_TUTORIAL_RETURN_TO_MAP_POST_WOOD",
				                            })
				              {
					              // Reached through the ready-to-collect branch. It needs
					              // HarvestingCompletedConditionInfo for Wood while in Region_01.
					              // Its actions turn the region-01 highlight on. Its triggers
					              // unlock the resource panel and send the resources infobox with
					              // this step's Name, then turn the highlight off with END. Its
					              // next step is the same one the beaver-skin branch names.
					              Name = "IH_TUTORIAL_HARVEST_WOOD_COMPLETED",
					              InvisibleToPlayer = false,
				              },
				              new QuestInfo(id++,
				                            conditions : new ConditionInfo[]
				                            {
					                            new ActiveUIStateConditionInfo(UIState.Map),
				                            },
				                            actions: new TriggerInfo[]
				                            {
					                            new ActionTriggerInfo("TUTORIAL", "HIGHLIGHT_CONTINUE_BUTTON"),
				                            },
				                            triggers: new TriggerInfo[]
				                            {
					                            new SetPlayerPrefTriggerInfo("IH_TIPI_BUTTON_UNLOCKED", true),
					                            new ActionTriggerInfo("TUTORIAL", "HIGHLIGHT_TIPI_BUTTON"),
				                            },
				                            requiredQuests : new QuestReferenceInfo[]
				                            {
					                            "IH_TUTORIAL_GO_INTO_TIPI",
				                            })
				              {
					              // Keyed to the Map UI state alone. Its actions send
					              // HIGHLIGHT_CONTINUE_BUTTON, and its triggers set
					              // IH_TIPI_BUTTON_UNLOCKED and send HIGHLIGHT_TIPI_BUTTON. Two
					              // steps name it in requiredQuests, the beaver-skin step and the
					              // harvest-completed step. The explore step sets
					              // IH_TIPI_BUTTON_UNLOCKED to true a second time.
					              Name = "IH_TUTORIAL_RETURN_TO_MAP_POST_WOOD",
					              InvisibleToPlayer = false
				              },
				              new QuestInfo(id++,
				                            conditions : new ConditionInfo[]
				                            {
					                            new ActiveUIStateConditionInfo(UIState.TipiMainMenu),
				                            },
				                            actions : new TriggerInfo[]
				                            {
					                            new SetPlayerPrefTriggerInfo("IH_HIGHLIGHT_TIPI_BUTTON", true),
					                            new ActionTriggerInfo("TUTORIAL", "HIGHLIGHT_TIPI_BUTTON"),
				                            },
				                            requiredQuests : new QuestReferenceInfo[]
				                            {
					                            "IH_TUTORIAL_EXIT_TIPI_INFOBOX",
				                            })
				              {
					              // Keyed to the TipiMainMenu UI state. Its actions set
					              // IH_HIGHLIGHT_TIPI_BUTTON and send HIGHLIGHT_TIPI_BUTTON. The
					              // triggers argument is left out, so it takes whatever default
					              // the QuestInfo constructor declares for that optional
					              // parameter. Its next step is the invisible tipi-infobox step.
					              Name = "IH_TUTORIAL_GO_INTO_TIPI",
					              InvisibleToPlayer = false,
				              },
				              new QuestInfo(id++,
				                            conditions: new ConditionInfo[]
				                            {
					                            new ActionConditionInfo("TUTORIAL", "TUTORIAL_CLOSED",
					                                                    ActionState.START),
				                            },
				                            actions: new TriggerInfo[]
				                            {
					                            new ActionTriggerInfo("TUTORIAL","DISPLAY_TIPI_INFOBOX", arguments : "IH_TUTORIAL_EXIT_TIPI_INFOBOX"),
				                            },
				                            requiredQuests: new QuestReferenceInfo[]
				                            {
					                            "IH_TUTORIAL_BUY_AMMO",
				                            })
				              {
					              // Invisible step keyed to an action event rather than a screen:
					              // ActionConditionInfo on "TUTORIAL"/"TUTORIAL_CLOSED" at
					              // ActionState.START, on the same "TUTORIAL" category the
					              // triggers in this file send on. Its one action shows
					              // DISPLAY_TIPI_INFOBOX with its own Name. Like the step before
					              // it, it has no triggers list.
					              Name = "IH_TUTORIAL_EXIT_TIPI_INFOBOX",
					              InvisibleToPlayer = true,
				              },
				              new QuestInfo(id++,
				                            conditions : new ConditionInfo[]
				                            {
					                            new ItemBoughtConditionInfo(
						                            new[]
						                            {
							                            CraftingItemType.BowAmmo,
							                            CraftingItemType.SpearAmmo,
							                            CraftingItemType.TomahawkAmmo,
						                            }, true)
				                            },
				                            actions: new TriggerInfo[]
				                            {
					                            new SetPlayerPrefTriggerInfo("IH_HIGHLIGHT_AMMO_BUTTON", true),
					                            new ActionTriggerInfo("TUTORIAL", "HIGHLIGHT_AMMO_BUTTON"),
					                            new ActionTriggerInfo("TUTORIAL", "DISPLAY_AMMO_INFOBOX", arguments : "IH_TUTORIAL_BUY_AMMO"),
				                            },
				                            triggers: new TriggerInfo[]
				                            {
					                            new SetPlayerPrefTriggerInfo("IH_HIGHLIGHT_AMMO_BUTTON", false),
					                            new ActionTriggerInfo("TUTORIAL", "HIGHLIGHT_AMMO_BUTTON",
					                                                  ActionState.END),
				                            },
				                            requiredQuests : new QuestReferenceInfo[]
				                            {
					                            "IH_TUTORIAL_UPGRADE_WEAPON"
				                            })
				              {
					              // ItemBoughtConditionInfo over the three ammo item types with a
					              // true flag, whose meaning is defined in that class. Its actions
					              // turn on IH_HIGHLIGHT_AMMO_BUTTON, send the matching highlight
					              // and show the ammo infobox. Its triggers clear the key and end
					              // the highlight. A new ammo type is only covered by this
					              // condition if it is added to the array here.
					              Name = "IH_TUTORIAL_BUY_AMMO",
					              InvisibleToPlayer = false,
				              },
				              new QuestInfo(id++,
				                            conditions : new ConditionInfo[]
				                            {
					                            new StartCraftingConditionInfo(true, new[]
					                            {
						                            CraftingItemType.Bow,
						                            CraftingItemType.Spear,
						                            CraftingItemType.Tomahawk,
						                            CraftingItemType.Arrow,
					                            })
				                            },
				                            actions: new TriggerInfo[]
				                            {
					                            new SetPlayerPrefTriggerInfo("IH_HIGHLIGHT_UPGRADE_BUTTON", true),
					                            new ActionTriggerInfo("TUTORIAL", "HIGHLIGHT_UPGRADE_BUTTON"),
					                            new ActionTriggerInfo("TUTORIAL", "DISPLAY_WEAPON_INFOBOX", arguments : "IH_TUTORIAL_UPGRADE_WEAPON"),
				                            },
				                            triggers: new TriggerInfo[]
				                            {
					                            new SetPlayerPrefTriggerInfo("IH_HIGHLIGHT_UPGRADE_BUTTON", false),
					                            new ActionTriggerInfo("TUTORIAL", "HIGHLIGHT_UPGRADE_BUTTON",
					                                                  ActionState.END),
					                            new ActionTriggerInfo("TUTORIAL", "DISPLAY_TIME_INFO"),
				                            },
				                            requiredQuests : new QuestReferenceInfo[]
				                            {
					                            "IH_TUTORIAL_PRE_ANIMAL_DISPOSAL"
				                            })
				              {
					              // StartCraftingConditionInfo over Bow, Spear, Tomahawk and
					              // Arrow. Here the bool flag is the first argument, whereas
					              // ItemBoughtConditionInfo above takes it last.
					              // IH_HIGHLIGHT_UPGRADE_BUTTON follows the usual on/off pairing.
					              // The triggers also send DISPLAY_TIME_INFO, which
					              // IH_TUTORIAL_START_ANIMAL_DISPOSAL sends again later.
					              Name = "IH_TUTORIAL_UPGRADE_WEAPON",
					              InvisibleToPlayer = false
				              },
				              new QuestInfo(id++,
				                            conditions : new ConditionInfo[]
				                            {
					                            new ActiveUIStateConditionInfo(UIState.Map),
				                            },
				                            triggers: new TriggerInfo[]
				                            {
					                            new ActionTriggerInfo("TUTORIAL",
					                                                  "DISPLAY_ANIMAL_DISPOSAL_INFOBOX"),
				                            },
				                            requiredQuests : new QuestReferenceInfo[]
				                            {
					                            "IH_TUTORIAL_HUNT_ANIMAL_IN_REGION",
				                            })
				              {
					              // Invisible step with only a Map UI-state condition and a single
					              // trigger, DISPLAY_ANIMAL_DISPOSAL_INFOBOX, sent without an
					              // argument. It has no actions list. It sits between the weapon
					              // upgrade and IH_TUTORIAL_HUNT_ANIMAL_IN_REGION, which waits for
					              // AnimalCorpseReadyForDisposalConditionInfo.
					              Name = "IH_TUTORIAL_PRE_ANIMAL_DISPOSAL",
					              InvisibleToPlayer = true,
				              },
				              new QuestInfo(id++,
				                            conditions : new ConditionInfo[]
				                            {
					                            new AnimalCorpseReadyForDisposalConditionInfo(),
				                            },
				                            actions: new TriggerInfo[]
				                            {
					                            new SetPlayerPrefTriggerInfo("IH_HIGHLIGHT_REGION_01_BUTTON", true),
					                            new ActionTriggerInfo("TUTORIAL", "HIGHLIGHT_REGION_01_BUTTON"),
				                            },
				                            triggers: new TriggerInfo[]
				                            {
					                            new SetPlayerPrefTriggerInfo("IH_HIGHLIGHT_REGION_01_BUTTON", false),
					                            new ActionTriggerInfo("TUTORIAL", "HIGHLIGHT_REGION_01_BUTTON",
					                                                  ActionState.END),
				                            },
				                            requiredQuests : new QuestReferenceInfo[]
				                            {
					                            "IH_TUTORIAL_START_ANIMAL_DISPOSAL",
				                            })
				              {
					              // The disposal sequence runs as the corpse's three stages: Skin,
					              // Meat and Bone. Each stage has a start step plus an invisible
					              // pair of steps that complete each other, then a collect step.
					              Name = "IH_TUTORIAL_HUNT_ANIMAL_IN_REGION",
					              InvisibleToPlayer = false,
				              },
				              new QuestInfo(id++,
				                            conditions : new ConditionInfo[]
				                            {
					                            new HarvestingStageStartedConditionInfo(HarvestStage.Skin)
				                            },
				                            actions: new TriggerInfo[]
				                            {
					                            new SetPlayerPrefTriggerInfo("IH_HIGHLIGHT_REGION_01_BUTTON", true),
					                            new ActionTriggerInfo("TUTORIAL", "HIGHLIGHT_REGION_01_BUTTON"),
				                            },
				                            triggers: new TriggerInfo[]
				                            {
					                            new ActionTriggerInfo("TUTORIAL", "DISPLAY_TIME_INFO"),
					                            new SetPlayerPrefTriggerInfo("IH_HIGHLIGHT_REGION_01_BUTTON", false),
					                            new ActionTriggerInfo("TUTORIAL", "HIGHLIGHT_REGION_01_BUTTON",
					                                                  ActionState.END),
				                            },
				                            requiredQuests : new QuestReferenceInfo[]
				                            {
					                            "IH_TUTORIAL_BEAVERSKIN_USED_ON_SKIN",
					                            "IH_TUTORIAL_PRE_COLLECT_SKIN"
				                            })
				              {
					              // HarvestingStageStartedConditionInfo with HarvestStage.Skin
					              // opens the skin stage. It names both invisible skin steps,
					              // which each mark the other Completed. Its triggers send
					              // DISPLAY_TIME_INFO before turning the region-01 highlight off.
					              // The meat and bone start steps have no such extra action.
					              Name = "IH_TUTORIAL_START_ANIMAL_DISPOSAL",
					              InvisibleToPlayer = false,
				              },
				              new QuestInfo(id++,
				                            conditions : new ConditionInfo[]
				                            {
					                            new UseBeaverSkinConditionInfo(),
				                            },
				                            triggers: new TriggerInfo[]
				                            {
					                            new QuestStateTriggerInfo(QuestStateChange.Completed,
					                                                      new QuestReferenceInfo("IH_TUTORIAL_PRE_COLLECT_SKIN")),
				                            },
				                            requiredQuests : new QuestReferenceInfo[]
				                            {
					                            "IH_TUTORIAL_START_MEAT_DISPOSAL",
				                            })
				              {
					              // UseBeaverSkinConditionInfo with no level condition, unlike the
					              // wood-stage beaver-skin step, which also requires Region_01.
					              // Its trigger marks IH_TUTORIAL_PRE_COLLECT_SKIN Completed. It
					              // skips the visible collect step by naming
					              // IH_TUTORIAL_START_MEAT_DISPOSAL directly, the same successor
					              // that IH_TUTORIAL_COLLECT_SKIN names, so both skin branches
					              // meet at the meat stage.
					              Name = "IH_TUTORIAL_BEAVERSKIN_USED_ON_SKIN",
					              InvisibleToPlayer = true,
				              },
				              new QuestInfo(id++,
				                            conditions : new ConditionInfo[]
				                            {
					                            new WaitForResourceCollectionConditionInfo(ResourceType.Skin),
				                            },
				                            triggers: new TriggerInfo[]
				                            {
					                            new QuestStateTriggerInfo(QuestStateChange.Completed,
					                                                      new QuestReferenceInfo("IH_TUTORIAL_BEAVERSKIN_USED_ON_SKIN"))
				                            },
				                            requiredQuests : new QuestReferenceInfo[]
				                            {
					                            "IH_TUTORIAL_COLLECT_SKIN"
				                            })
				              {
					              // WaitForResourceCollectionConditionInfo on ResourceType.Skin.
					              // Its trigger marks the beaver-skin-on-skin step Completed, and
					              // it names the visible collect step next. It uses the same
					              // ResourceType as the ResourceCollectedConditionInfo in that
					              // collect step, and the meat and bone stages keep the same
					              // match.
					              Name = "IH_TUTORIAL_PRE_COLLECT_SKIN",
					              InvisibleToPlayer = true,
				              },
				              new QuestInfo(id++,
				                            conditions : new ConditionInfo[]
				                            {
					                            new ResourceCollectedConditionInfo(ResourceType.Skin),
				                            },
				                            actions: new TriggerInfo[]
				                            {
					                            new SetPlayerPrefTriggerInfo("IH_HIGHLIGHT_REGION_01_BUTTON", true),
					                            new ActionTriggerInfo("TUTORIAL", "HIGHLIGHT_REGION_01_BUTTON"),
				                            },
				                            triggers: new TriggerInfo[]
				                            {
					                            new SetPlayerPrefTriggerInfo("IH_HIGHLIGHT_REGION_01_BUTTON", false),
					                            new ActionTriggerInfo("TUTORIAL", "HIGHLIGHT_REGION_01_BUTTON",
					                                                  ActionState.END),
				                            },
				                            requiredQuests : new QuestReferenceInfo[]
				                            {
					                            "IH_TUTORIAL_START_MEAT_DISPOSAL",
				                            })
				              {
					              // Visible end of the skin stage. It waits for
					              // ResourceCollectedConditionInfo on Skin and applies the
					              // region-01 highlight on/off pairing. It names
					              // IH_TUTORIAL_START_MEAT_DISPOSAL, as the beaver-skin shortcut
					              // does.
					              Name = "IH_TUTORIAL_COLLECT_SKIN",
					              InvisibleToPlayer = false,
				              },
				              new QuestInfo(id++,
				                            conditions : new ConditionInfo[]
				                            {
					                            new HarvestingStageStartedConditionInfo(HarvestStage.Meat)
				                            },
				                            actions: new TriggerInfo[]
				                            {
					                            new SetPlayerPrefTriggerInfo("IH_HIGHLIGHT_REGION_01_BUTTON", true),
					                            new ActionTriggerInfo("TUTORIAL", "HIGHLIGHT_REGION_01_BUTTON"),
				                            },
				                            triggers: new TriggerInfo[]
				                            {
					                            new SetPlayerPrefTriggerInfo("IH_HIGHLIGHT_REGION_01_BUTTON", false),
					                            new ActionTriggerInfo("TUTORIAL", "HIGHLIGHT_REGION_01_BUTTON",
					                                                  ActionState.END),
				                            },
				                            requiredQuests : new QuestReferenceInfo[]
				                            {
					                            "IH_TUTORIAL_BEAVERSKIN_USED_ON_MEAT",
					                            "IH_TUTORIAL_PRE_COLLECT_MEAT"
				                            })
				              {
					              // This is the same structure as the skin stage, started by
					              // HarvestStage.Meat.
					              Name = "IH_TUTORIAL_START_MEAT_DISPOSAL",
					              InvisibleToPlayer = false,
				              },
				              new QuestInfo(id++,
				                            conditions : new ConditionInfo[]
				                            {
					                            new UseBeaverSkinConditionInfo(),
				                            },
				                            triggers: new TriggerInfo[]
				                            {
					                            new QuestStateTriggerInfo(QuestStateChange.Completed,
					                                                      new QuestReferenceInfo("IH_TUTORIAL_PRE_COLLECT_MEAT")),
				                            },
				                            requiredQuests : new QuestReferenceInfo[]
				                            {
					                            "IH_TUTORIAL_START_BONES_DISPOSAL",
				                            })
				              {
					              // Meat counterpart of the skin-stage beaver-skin step. Its
					              // trigger marks IH_TUTORIAL_PRE_COLLECT_MEAT Completed, and it
					              // names IH_TUTORIAL_START_BONES_DISPOSAL directly, the same
					              // successor as IH_TUTORIAL_COLLECT_MEAT.
					              Name = "IH_TUTORIAL_BEAVERSKIN_USED_ON_MEAT",
					              InvisibleToPlayer = true,
				              },
				              new QuestInfo(id++,
				                            conditions : new ConditionInfo[]
				                            {
					                            new WaitForResourceCollectionConditionInfo(ResourceType.Food),
				                            },
				                            triggers: new TriggerInfo[]
				                            {
					                            new QuestStateTriggerInfo(QuestStateChange.Completed,
					                                                      new QuestReferenceInfo("IH_TUTORIAL_BEAVERSKIN_USED_ON_MEAT"))
				                            },
				                            requiredQuests : new QuestReferenceInfo[]
				                            {
					                            "IH_TUTORIAL_COLLECT_MEAT"
				                            })
				              {
					              // Waits on ResourceType.Food even though the stage was opened
					              // with HarvestStage.Meat. The collect step below also uses Food,
					              // so the wait and the collect conditions use the same resource.
					              // Its trigger marks the beaver-skin-on-meat step Completed.
					              Name = "IH_TUTORIAL_PRE_COLLECT_MEAT",
					              InvisibleToPlayer = true,
				              },
				              new QuestInfo(id++,
				                            conditions : new ConditionInfo[]
				                            {
					                            new ResourceCollectedConditionInfo(ResourceType.Food),
				                            },
				                            actions: new TriggerInfo[]
				                            {
					                            new SetPlayerPrefTriggerInfo("IH_HIGHLIGHT_REGION_01_BUTTON", true),
					                            new ActionTriggerInfo("TUTORIAL", "HIGHLIGHT_REGION_01_BUTTON"),
				                            },
				                            triggers: new TriggerInfo[]
				                            {
					                            new SetPlayerPrefTriggerInfo("IH_HIGHLIGHT_REGION_01_BUTTON", false),
					                            new ActionTriggerInfo("TUTORIAL", "HIGHLIGHT_REGION_01_BUTTON",
					                                                  ActionState.END),
				                            },
				                            requiredQuests : new QuestReferenceInfo[]
				                            {
					                            "IH_TUTORIAL_START_BONES_DISPOSAL",
				                            })
				              {
					              // Visible end of the meat stage. It waits for
					              // ResourceCollectedConditionInfo on Food and applies the
					              // region-01 highlight on/off pairing. It names
					              // IH_TUTORIAL_START_BONES_DISPOSAL, as the meat beaver-skin
					              // shortcut does.
					              Name = "IH_TUTORIAL_COLLECT_MEAT",
					              InvisibleToPlayer = false,
				              },
				              new QuestInfo(id++,
				                            conditions : new ConditionInfo[]
				                            {
					                            new HarvestingStageStartedConditionInfo(HarvestStage.Bone)
				                            },
				                            actions: new TriggerInfo[]
				                            {
					                            new SetPlayerPrefTriggerInfo("IH_HIGHLIGHT_REGION_01_BUTTON", true),
					                            new ActionTriggerInfo("TUTORIAL", "HIGHLIGHT_REGION_01_BUTTON"),
				                            },
				                            triggers: new TriggerInfo[]
				                            {
					                            new SetPlayerPrefTriggerInfo("IH_HIGHLIGHT_REGION_01_BUTTON", false),
					                            new ActionTriggerInfo("TUTORIAL", "HIGHLIGHT_REGION_01_BUTTON",
					                                                  ActionState.END),
				                            },
				                            requiredQuests : new QuestReferenceInfo[]
				                            {
					                            "IH_TUTORIAL_BEAVERSKIN_USED_ON_BONES",
					                            "IH_TUTORIAL_PRE_COLLECT_BONES"
				                            })
				              {
					              // This is the same structure again, started by
					              // HarvestStage.Bone.
					              Name = "IH_TUTORIAL_START_BONES_DISPOSAL",
					              InvisibleToPlayer = false,
				              },
				              new QuestInfo(id++,
				                            conditions : new ConditionInfo[]
				                            {
					                            new UseBeaverSkinConditionInfo(),
				                            },
				                            triggers: new TriggerInfo[]
				                            {
					                            new QuestStateTriggerInfo(QuestStateChange.Completed,
					                                                      new QuestReferenceInfo("IH_TUTORIAL_PRE_COLLECT_BONES")),
				                            },
				                            requiredQuests : new QuestReferenceInfo[]
				                            {
					                            "IH_TUTORIAL_RETURN_TO_MAP_POST_BONES",
				                            })
				              {
					              // Last beaver-skin shortcut. Its trigger marks
					              // IH_TUTORIAL_PRE_COLLECT_BONES Completed, and it names
					              // IH_TUTORIAL_RETURN_TO_MAP_POST_BONES, the same successor as
					              // IH_TUTORIAL_COLLECT_BONES. Both bone branches therefore leave
					              // the hunting sequence at the same step.
					              Name = "IH_TUTORIAL_BEAVERSKIN_USED_ON_BONES",
					              InvisibleToPlayer = true,
				              },
				              new QuestInfo(id++,
				                            conditions : new ConditionInfo[]
				                            {
					                            new WaitForResourceCollectionConditionInfo(ResourceType.Bone),
				                            },
				                            triggers: new TriggerInfo[]
				                            {
					                            new QuestStateTriggerInfo(QuestStateChange.Completed,
					                                                      new QuestReferenceInfo("IH_TUTORIAL_BEAVERSKIN_USED_ON_BONES"))
				                            },
				                            requiredQuests : new QuestReferenceInfo[]
				                            {
					                            "IH_TUTORIAL_COLLECT_BONES"
				                            })
				              {
					              // Waits on ResourceType.Bone, matching both HarvestStage.Bone in
					              // the start step and the collect step below. Its trigger marks
					              // the beaver-skin-on-bones step Completed.
					              Name = "IH_TUTORIAL_PRE_COLLECT_BONES",
					              InvisibleToPlayer = true,
				              },
				              new QuestInfo(id++,
				                            conditions : new ConditionInfo[]
				                            {
					                            new ResourceCollectedConditionInfo(ResourceType.Bone),
				                            },
				                            actions: new TriggerInfo[]
				                            {
					                            new SetPlayerPrefTriggerInfo("IH_HIGHLIGHT_REGION_01_BUTTON", true),
					                            new ActionTriggerInfo("TUTORIAL", "HIGHLIGHT_REGION_01_BUTTON"),
				                            },
				                            triggers: new TriggerInfo[]
				                            {
					                            new SetPlayerPrefTriggerInfo("IH_HIGHLIGHT_REGION_01_BUTTON", false),
					                            new ActionTriggerInfo("TUTORIAL", "HIGHLIGHT_REGION_01_BUTTON",
					                                                  ActionState.END),
				                            },
				                            requiredQuests : new QuestReferenceInfo[]
				                            {
					                            "IH_TUTORIAL_RETURN_TO_MAP_POST_BONES",
				                            })
				              {
					              // Visible end of the bone stage and of the disposal sequence. It
					              // waits for ResourceCollectedConditionInfo on Bone and turns the
					              // region-01 highlight on, then off with END. From here the chain
					              // moves back to the map.
					              Name = "IH_TUTORIAL_COLLECT_BONES",
					              InvisibleToPlayer = false,
				              },
				              new QuestInfo(id++,
				                            conditions : new ConditionInfo[]
				                            {
					                            new ActiveUIStateConditionInfo(UIState.Map),
				                            },
				                            actions: new TriggerInfo[]
				                            {
					                            new ActionTriggerInfo("TUTORIAL", "HIGHLIGHT_CONTINUE_BUTTON"),
				                            },
				                            triggers: new TriggerInfo[]
				                            {
					                            new ActionTriggerInfo("TUTORIAL",
					                                                  "DISPLAY_MULTIPLAYER_INFOBOX"),
				                            },
				                            requiredQuests : new QuestReferenceInfo[]
				                            {
					                            "IH_TUTORIAL_CHALLENGE_PLAYER_START",
				                            })
				              {
					              // Keyed to the Map UI state. Its actions send
					              // HIGHLIGHT_CONTINUE_BUTTON, as the post-wood return step does,
					              // and its one trigger sends DISPLAY_MULTIPLAYER_INFOBOX without
					              // an argument. It names IH_TUTORIAL_CHALLENGE_PLAYER_START,
					              // which opens the challenge part of the tutorial.
					              Name = "IH_TUTORIAL_RETURN_TO_MAP_POST_BONES",
					              InvisibleToPlayer = false,
				              },
				              new QuestInfo(id++,
				                            conditions : new ConditionInfo[]
				                            {
					                            new ChallengeButtonClickedConditionInfo(LevelID
						                                                                    .Tutorial_Market),
				                            },
				                            actions : new TriggerInfo[]
				                            {
					                            new SetPlayerPrefTriggerInfo("IH_TUTORIALS_USE_DUMMY_OPP", true),
					                            new SetPlayerPrefTriggerInfo("IH_HIGHLIGHT_LEVEL_01_BUTTON", true),
					                            new SetPlayerPrefTriggerInfo("IH_HIGHLIGHT_MULTIPLAYER_BUTTON",
					                                                         true),
					                            new ActionTriggerInfo("TUTORIAL", "HIGHLIGHT_MULTIPLAYER_BUTTON"),
					                            new ActionTriggerInfo("TUTORIAL", "HIGHLIGHT_LEVEL_01_BUTTON"),
					                            new SetPlayerPrefTriggerInfo("IH_MULTIPLAYER_UNLOCKED", true),
				                            },
				                            triggers: new TriggerInfo[]
				                            {
					                            new SetPlayerPrefTriggerInfo("IH_HIGHLIGHT_LEVEL_01_BUTTON",
					                                                         false),
					                            new ActionTriggerInfo("TUTORIAL", "HIGHLIGHT_LEVEL_01_BUTTON",
					                                                  ActionState.END),
				                            },
				                            requiredQuests : new QuestReferenceInfo[]
				                            {
					                            "IH_TUTORIAL_SELECT_OPPONENT",
				                            })
				              {
					              // InvisibleToPlayer is not set here, so it keeps QuestInfo's
					              // default. The step waits for
					              // ChallengeButtonClickedConditionInfo on
					              // LevelID.Tutorial_Market. Its actions set
					              // IH_TUTORIALS_USE_DUMMY_OPP to true, and the key stays true
					              // until IH_TUTORIAL_CHALLENGE_OPPONENT_COMPLETED sets it false.
					              // The actions also unlock multiplayer and turn on the
					              // multiplayer and level-01 highlights. Its triggers end only the
					              // level-01 highlight.
					              Name = "IH_TUTORIAL_CHALLENGE_PLAYER_START",
				              },
				              new QuestInfo(id++,
				                            conditions : new ConditionInfo[]
				                            {
					                            new ActionConditionInfo("TUTORIAL", "OPPONENT_SELECTED",
					                                                    ActionState.START),
				                            },
				                            actions : new TriggerInfo[]
				                            {
					                            new SetPlayerPrefTriggerInfo("IH_HIGHLIGHT_LEVEL_01_BUTTON",
					                                                         true),
					                            new ActionTriggerInfo("TUTORIAL", "HIGHLIGHT_LEVEL_01_BUTTON"),
				                            },
				                            triggers: new TriggerInfo[]
				                            {
					                            new SetPlayerPrefTriggerInfo("IH_HIGHLIGHT_LEVEL_01_BUTTON",
					                                                         false),
					                            new ActionTriggerInfo("TUTORIAL", "HIGHLIGHT_LEVEL_01_BUTTON",
					                                                  ActionState.END),
				                            },
				                            requiredQuests : new QuestReferenceInfo[]
				                            {
					                            "IH_TUTORIAL_USE_POTION",
					                            "IH_TUTORIAL_CHALLENGE_OPPONENT_COMPLETED"
				                            })
				              {
					              // Also leaves InvisibleToPlayer at its default. It reacts to the
					              // "TUTORIAL"/"OPPONENT_SELECTED" action event at START, turns
					              // the level-01 highlight on again, and clears it in its
					              // triggers. It names two steps: the potion step, which has no
					              // successor, and the challenge-completed step, which carries the
					              // chain on.
					              Name = "IH_TUTORIAL_SELECT_OPPONENT",
				              },
				              new QuestInfo(id++,
				                            conditions : new ConditionInfo[]
				                            {
					                            new ActiveUIStateConditionInfo(UIState
						                                                           .StatSelectionScreen),
				                            },
				                            actions: new TriggerInfo[]
				                            {
					                            new ActionTriggerInfo("TUTORIAL", "DISPLAY_POTION_INFOBOX",
					                                                  arguments : "IH_TUTORIAL_USE_POTION"),
					                            new AddPotionToInventoryTriggerInfo()
				                            },
				                            triggers: new TriggerInfo[]
				                            {
					                            new ActionTriggerInfo("TUTORIAL",
					                                                  "DISPLAY_STAT_SELECTION_INFOBOX")
				                            })
				              {
					              // Keyed to the StatSelectionScreen UI state. Its actions show
					              // the potion infobox with its own Name and add a potion through
					              // AddPotionToInventoryTriggerInfo. Its trigger sends
					              // DISPLAY_STAT_SELECTION_INFOBOX. It names no further steps.
					              // IH_TUTORIAL_CHALLENGE_OPPONENT_COMPLETED marks it Completed
					              // from its triggers list.
					              Name = "IH_TUTORIAL_USE_POTION",
					              InvisibleToPlayer = true,
				              },
				              new QuestInfo(id++,
				                            conditions : new ConditionInfo[]
				                            {
					                            new ChallengeOpponentCompletedConditionInfo(),
					                            new ActiveUIStateConditionInfo(UIState.Map),
				                            },
				                            actions : new TriggerInfo[]
				                            {
					                            new SetPlayerPrefTriggerInfo("IH_HIGHLIGHT_LEVEL_01_BUTTON",
					                                                         true),
					                            new ActionTriggerInfo("TUTORIAL", "HIGHLIGHT_LEVEL_01_BUTTON"),
				                            },
				                            triggers: new TriggerInfo[]
				                            {
					                            new QuestStateTriggerInfo(QuestStateChange.Completed,
					                                                      new QuestReferenceInfo("IH_TUTORIAL_USE_POTION")),
					                            new SetPlayerPrefTriggerInfo("IH_TUTORIALS_USE_DUMMY_OPP",
					                                                         false),
					                            new SetPlayerPrefTriggerInfo("IH_HIGHLIGHT_LEVEL_01_BUTTON",
					                                                         false),
					                            new ActionTriggerInfo("TUTORIAL", "HIGHLIGHT_LEVEL_01_BUTTON",
					                                                  ActionState.END),
					                            new AddShieldTriggerInfo(3),
				                            },
				                            requiredQuests : new QuestReferenceInfo[]
				                            {
					                            "IH_TUTORIAL_EXPLORE",
				                            })
				              {
					              // Needs ChallengeOpponentCompletedConditionInfo together with
					              // the Map UI state, and turns the level-01 highlight on in its
					              // actions. Its triggers, in order: mark the potion step
					              // Completed, set IH_TUTORIALS_USE_DUMMY_OPP back to false, clear
					              // and end the level-01 highlight, and run AddShieldTriggerInfo
					              // with 3, a value whose meaning is defined in that class. It
					              // names the explore step next.
					              Name = "IH_TUTORIAL_CHALLENGE_OPPONENT_COMPLETED",
					              InvisibleToPlayer = false,
				              },
				              new QuestInfo(id++,
				                            conditions : new ConditionInfo[]
				                            {
					                            new ActiveUIStateConditionInfo(UIState.Map),
				                            },
				                            actions: new TriggerInfo[]
				                            {
					                            new SetPlayerPrefTriggerInfo("IH_HIGHLIGHT_LEVEL_01_BUTTON",
					                                                         false),
					                            new ActionTriggerInfo("TUTORIAL", "HIGHLIGHT_LEVEL_01_BUTTON",
					                                                  ActionState.END),
				                            },
				                            triggers: new TriggerInfo[]
				                            {
					                            new ActionTriggerInfo("TUTORIAL", "DISPLAY_EXPLORE_INFOBOX",
					                                                  arguments : "IH_TUTORIAL_EXPLORE"),
					                            new SetPlayerPrefTriggerInfo("IH_TIPI_BUTTON_UNLOCKED", true),
					                            new ActionTriggerInfo("TUTORIAL", "DISPLAY_TIPI_BUTTON"),
					                            new ActionTriggerInfo("TUTORIAL", "HIGHLIGHT_TIPI_BUTTON"),
					                            new SetPlayerPrefTriggerInfo("IH_HIGHLIGHT_TIPI_BUTTON", true),
					                            new SetPlayerPrefTriggerInfo("IH_RESOURCE_PANEL_UNLOCKED", true),
					                            new ActionTriggerInfo("TUTORIAL", "ENABLE_RESOURCE_PANEL"),
				                            },
				                            requiredQuests : new QuestReferenceInfo[]
				                            {
					                            "IH_TUTORIAL_MESSAGES",
					                            "IH_TUTORIAL_SHIELD",
					                            "IH_TUTORIAL_MARKETPLACE",
					                            "IH_TUTORIAL_CHARACTER_CREATOR",
					                            "IH_TUTORIAL_TIPI_POTIONS",
					                            "IH_TUTORIAL_TIPI_ITEMS",
					                            "IH_TUTORIAL_RANKING",
					                            "IH_TUTORIAL_BEAVERSKINS",
				                            })
				              {
					              // Keyed to the Map UI state. Its actions clear the level-01
					              // highlight and send END. Its triggers show the explore infobox
					              // with this step's Name, set IH_TIPI_BUTTON_UNLOCKED and
					              // IH_HIGHLIGHT_TIPI_BUTTON, display and highlight the tipi
					              // button, and unlock and enable the resource panel. It names
					              // eight steps, and each of those has a trigger that marks this
					              // step Completed, so any single one of them completes it.
					              Name = "IH_TUTORIAL_EXPLORE",
					              InvisibleToPlayer = false,
				              },
				              new QuestInfo(id++,
				                            conditions : new ConditionInfo[]
				                            {
					                            new ActionConditionInfo("MISC", "MESSAGES_CLICKED",
					                                                    ActionState.START),
				                            },
				                            actions: new TriggerInfo[]
				                            {
					                            new SetPlayerPrefTriggerInfo("IH_MESSAGES_INBOX_UNLOCKED", true),
					                            new SetPlayerPrefTriggerInfo("IH_HIGHLIGHT_MESSAGES_BUTTON",
					                                                         true),
					                            new ActionTriggerInfo("TUTORIAL", "HIGHLIGHT_MESSAGES_BUTTON"),
				                            },
				                            triggers: new TriggerInfo[]
				                            {
					                            new ActionTriggerInfo("TUTORIAL", "DISPLAY_MESSAGES_INFOBOX"),
					                            new SetPlayerPrefTriggerInfo("IH_HIGHLIGHT_MESSAGES_BUTTON",
					                                                         false),
					                            new QuestStateTriggerInfo(QuestStateChange.Completed,
					                                                      new QuestReferenceInfo("IH_TUTORIAL_EXPLORE"))
				                            })
				              {
					              // The only one of the eight explore steps keyed to an action
					              // event, "MISC"/"MESSAGES_CLICKED" at START, and the only
					              // condition in the file on the "MISC" category. Its actions
					              // unlock IH_MESSAGES_INBOX_UNLOCKED and turn on the messages
					              // highlight. Its triggers show the messages infobox, clear the
					              // highlight key and complete the explore step.
					              Name = "IH_TUTORIAL_MESSAGES",
					              InvisibleToPlayer = true,
				              },
				              new QuestInfo(id++,
				                            conditions : new ConditionInfo[]
				                            {
					                            new ActiveUIStateConditionInfo(UIState.ShieldShop),
				                            },
				                            actions: new TriggerInfo[]
				                            {
					                            new SetPlayerPrefTriggerInfo("IH_SHIELD_UNLOCKED", true),
					                            new ActionTriggerInfo("TUTORIAL", "DISPLAY_SHIELD_BUTTON",
					                                                  arguments : "IH_TUTORIAL_SHIELD"),
					                            new SetPlayerPrefTriggerInfo("IH_HIGHLIGHT_SHIELD_BUTTON", true),
					                            new ActionTriggerInfo("TUTORIAL", "HIGHLIGHT_SHIELD_BUTTON"),
				                            },
				                            triggers: new TriggerInfo[]
				                            {
					                            new ActionTriggerInfo("TUTORIAL", "DISPLAY_SHIELD_INFOBOX"),
					                            new SetPlayerPrefTriggerInfo("IH_HIGHLIGHT_SHIELD_BUTTON",
					                                                         false),
					                            new QuestStateTriggerInfo(QuestStateChange.Completed,
					                                                      new QuestReferenceInfo("IH_TUTORIAL_EXPLORE"))
				                            })
				              {
					              // Keyed to the ShieldShop UI state. It is the only explore step
					              // whose actions pass an argument, its own Name, which goes with
					              // DISPLAY_SHIELD_BUTTON. It sets IH_SHIELD_UNLOCKED and the
					              // shield highlight. Its triggers show the shield infobox, clear
					              // the highlight key and complete the explore step. It is
					              // invisible, like the messages step; the other six explore steps
					              // are visible.
					              Name = "IH_TUTORIAL_SHIELD",
					              InvisibleToPlayer = true,
				              },
				              new QuestInfo(id++,
				                            conditions : new ConditionInfo[]
				                            {
					                            new ActiveUIStateConditionInfo(UIState.TipiMarketplace),
				                            },
				                            actions: new TriggerInfo[]
				                            {
					                            new SetPlayerPrefTriggerInfo("IH_MARKETPLACE_UNLOCKED", true),
					                            new SetPlayerPrefTriggerInfo("IH_HIGHLIGHT_MARKETPLACE_BUTTON",
					                                                         true),
				                            },
				                            triggers: new TriggerInfo[]
				                            {
					                            new ActionTriggerInfo("TUTORIAL", "DISPLAY_MARKETPLACE_INFOBOX"),
					                            new SetPlayerPrefTriggerInfo("IH_HIGHLIGHT_MARKETPLACE_BUTTON",
					                                                         false),
					                            new QuestStateTriggerInfo(QuestStateChange.Completed,
					                                                      new QuestReferenceInfo("IH_TUTORIAL_EXPLORE"))
				                            })
				              {
					              // Keyed to the TipiMarketplace UI state. Its actions set
					              // IH_MARKETPLACE_UNLOCKED and the highlight key but send no
					              // HIGHLIGHT action, and the potions step works the same way. Its
					              // triggers show the marketplace infobox, clear the key and
					              // complete the explore step.
					              Name = "IH_TUTORIAL_MARKETPLACE",
					              InvisibleToPlayer = false,
				              },
				              new QuestInfo(id++,
				                            conditions : new ConditionInfo[]
				                            {
					                            new ActiveUIStateConditionInfo(UIState.CharacterEditor),
				                            },
				                            actions: new TriggerInfo[]
				                            {
					                            new SetPlayerPrefTriggerInfo("IH_CHAR_CREATOR_UNLOCKED", true),
					                            new ActionTriggerInfo("TUTORIAL",
					                                                  "DISPLAY_CHAR_CREATOR_BUTTON"),
					                            new SetPlayerPrefTriggerInfo("IH_HIGHLIGHT_CHAR_CREATOR_BUTTON",
					                                                         true),
					                            new ActionTriggerInfo("TUTORIAL",
					                                                  "HIGHLIGHT_CHAR_CREATOR_BUTTON"),
				                            },
				                            triggers: new TriggerInfo[]
				                            {
					                            new ActionTriggerInfo("TUTORIAL",
					                                                  "DISPLAY_CHARACTER_CREATOR_INFOBOX"),
					                            new SetPlayerPrefTriggerInfo("IH_HIGHLIGHT_CHAR_CREATOR_BUTTON",
					                                                         false),
					                            new QuestStateTriggerInfo(QuestStateChange.Completed,
					                                                      new QuestReferenceInfo("IH_TUTORIAL_EXPLORE"))
				                            })
				              {
					              // Keyed to the CharacterEditor UI state. The pref keys and
					              // button actions spell the feature CHAR_CREATOR, but the infobox
					              // action spells it DISPLAY_CHARACTER_CREATOR_INFOBOX in full.
					              // Each string has to stay exactly as the receiving code expects.
					              // Its triggers complete the explore step, as in the other seven.
					              Name = "IH_TUTORIAL_CHARACTER_CREATOR",
					              InvisibleToPlayer = false,
				              },
				              new QuestInfo(id++,
				                            conditions : new ConditionInfo[]
				                            {
					                            new ActiveUIStateConditionInfo(UIState.TipiPotions),
				                            },
				                            actions: new TriggerInfo[]
				                            {
					                            new SetPlayerPrefTriggerInfo("IH_POTIONS_UNLOCKED", true),
					                            new SetPlayerPrefTriggerInfo("IH_HIGHLIGHT_POTIONS_BUTTON",
					                                                         true),
				                            },
				                            triggers: new TriggerInfo[]
				                            {
					                            new ActionTriggerInfo("TUTORIAL",
					                                                  "DISPLAY_TIPI_POTIONS_INFOBOX"),
					                            new SetPlayerPrefTriggerInfo("IH_HIGHLIGHT_POTIONS_BUTTON",
					                                                         false),
					                            new QuestStateTriggerInfo(QuestStateChange.Completed,
					                                                      new QuestReferenceInfo("IH_TUTORIAL_EXPLORE"))
				                            })
				              {
					              // Keyed to the TipiPotions UI state. Its actions set
					              // IH_POTIONS_UNLOCKED and IH_HIGHLIGHT_POTIONS_BUTTON without
					              // sending a highlight action. Its triggers show the potions
					              // infobox, clear the key and complete the explore step.
					              Name = "IH_TUTORIAL_TIPI_POTIONS",
					              InvisibleToPlayer = false,
				              },
				              new QuestInfo(id++,
				                            conditions : new ConditionInfo[]
				                            {
					                            new ActiveUIStateConditionInfo(UIState.TipiItems),
				                            },
				                            actions: new TriggerInfo[]
				                            {
					                            new SetPlayerPrefTriggerInfo("IH_ITEMS_UNLOCKED", true),
					                            new SetPlayerPrefTriggerInfo("IH_HIGHLIGHT_ITEMS_BUTTON", true),
					                            new ActionTriggerInfo("TUTORIAL",
					                                                  "HIGHLIGHT_ITEMS_BUTTON"),
				                            },
				                            triggers: new TriggerInfo[]
				                            {
					                            new ActionTriggerInfo("TUTORIAL",
					                                                  "DISPLAY_TIPI_ITEMS_INFOBOX"),
					                            new SetPlayerPrefTriggerInfo("IH_HIGHLIGHT_ITEMS_BUTTON", false),
					                            new QuestStateTriggerInfo(QuestStateChange.Completed,
					                                                      new QuestReferenceInfo("IH_TUTORIAL_EXPLORE"))
				                            })
				              {
					              // Keyed to the TipiItems UI state. Its actions set
					              // IH_ITEMS_UNLOCKED and the items highlight key and send
					              // HIGHLIGHT_ITEMS_BUTTON. Its triggers show the items infobox,
					              // clear the key and complete the explore step.
					              Name = "IH_TUTORIAL_TIPI_ITEMS",
					              InvisibleToPlayer = false,
				              },
				              new QuestInfo(id++,
				                            conditions : new ConditionInfo[]
				                            {
					                            new ActiveUIStateConditionInfo(UIState.Ranking_Main),
				                            },
				                            actions: new TriggerInfo[]
				                            {
					                            new SetPlayerPrefTriggerInfo("IH_RANKING_UNLOCKED", true),
					                            new ActionTriggerInfo("TUTORIAL", "DISPLAY_RANKING_BUTTON"),
					                            new ActionTriggerInfo("TUTORIAL", "HIGHLIGHT_RANKING_BUTTON"),
					                            new SetPlayerPrefTriggerInfo("IH_HIGHLIGHT_RANKING_BUTTON", true),
				                            },
				                            triggers: new TriggerInfo[]
				                            {
					                            new ActionTriggerInfo("TUTORIAL", "DISPLAY_RANKING_INFOBOX",
					                                                  arguments : "IH_TUTORIAL_RANKING"),
					                            new SetPlayerPrefTriggerInfo("IH_HIGHLIGHT_RANKING_BUTTON",
					                                                         false),
					                            new QuestStateTriggerInfo(QuestStateChange.Completed,
					                                                      new QuestReferenceInfo("IH_TUTORIAL_EXPLORE"))
				                            })
				              {
					              // Keyed to the Ranking_Main UI state. Its actions set
					              // IH_RANKING_UNLOCKED, send the display and highlight actions,
					              // and only then set IH_HIGHLIGHT_RANKING_BUTTON. Elsewhere in
					              // the file the highlight key is set before its action is sent.
					              // It is the only explore step that passes its own Name as the
					              // argument in its triggers, with the ranking infobox.
					              Name = "IH_TUTORIAL_RANKING",
					              InvisibleToPlayer = false,
				              },
				              new QuestInfo(id++,
				                            conditions : new ConditionInfo[]
				                            {
					                            new ActiveUIStateConditionInfo(UIState.TipiBeaverSkin),
				                            },
				                            actions: new TriggerInfo[]
				                            {
					                            new SetPlayerPrefTriggerInfo("IH_HIGHLIGHT_BEAVERSKINS_BUTTON",
					                                                         true),
					                            new ActionTriggerInfo("TUTORIAL",
					                                                  "HIGHLIGHT_BEAVERSKINS_BUTTON"),
				                            },
				                            triggers: new TriggerInfo[]
				                            {
					                            new ActionTriggerInfo("TUTORIAL",
					                                                  "DISPLAY_BEAVERSKINS_INFOBOX"),
					                            new SetPlayerPrefTriggerInfo("IH_HIGHLIGHT_BEAVERSKINS_BUTTON",
					                                                         false),
					                            new QuestStateTriggerInfo(QuestStateChange.Completed,
					                                                      new QuestReferenceInfo("IH_TUTORIAL_EXPLORE"))
				                            })
				              {
					              // Keyed to the TipiBeaverSkin UI state. It is the only explore
					              // step that sets no unlock key. It sends
					              // DISPLAY_BEAVERSKINS_INFOBOX without an argument, while
					              // IH_TUTORIAL_USE_BEAVER_SKINS sends the same action with its
					              // own Name. Its triggers clear the highlight key and complete
					              // the explore step.
					              Name = "IH_TUTORIAL_BEAVERSKINS",
					              InvisibleToPlayer = false,
				              }
			              })
			{
				// Root of the tree, built with only an id and the child array. Its conditions,
				// triggers and requiredQuests take the constructor's defaults, and
				// InvisibleToPlayer is left unset. It received id 0 before any child was
				// constructed.
				Name = "TUTORIAL_MAIN",
			},
		};
	}
}
