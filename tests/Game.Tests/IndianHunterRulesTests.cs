using System;
using System.Collections.Generic;
using System.Linq;
using Evolution;
using Evolution.Common;
using Evolution.Components.Character.Quests;
using Evolution.Components.Character.Quests.Conditions;
using Evolution.Components.Character.Quests.Triggers;
using Evolution.Equipment;
using Evolution.IndianHunter;
using Evolution.IndianHunter.Character.NPC.AI.BehaviourTree;
using Evolution.IndianHunter.Types;
using Evolution.Quests;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class IndianHunterRulesTests : EngineTest
	{
		/// <summary>A leaf that returns its results in turn (the last one repeats).</summary>
		class Leaf : Node
		{
			/// <summary>
			/// Scripted results, read by call count: Execute uses index Math.Min(Runs, length - 1).
			/// For Leaf(No, Ok) that gives No, then Ok on every later call.
			/// </summary>
			readonly NodeState[] _Results;
			public int Runs, Stops;
			public Leaf(params NodeState[] results) : base("leaf") { _Results = results; }
			/// <summary>
			/// At least one result is needed: with none, the index is Math.Min(0, -1) = -1 and the
			/// array access throws.
			/// </summary>
			public override NodeState Execute() { return _Results[Math.Min(Runs++, _Results.Length - 1)]; }
			/// <summary>
			/// Counted so a test can check that a parent stopped a child it was running.
			/// </summary>
			public override void Stop() { Stops++; }
		}

		/// <summary>
		/// Children are added in argument order, which is the order the composites try them in. The
		/// parent comes back as its own type T.
		/// </summary>
		static T Tree<T>(T parent, params Node[] children) where T : Node
		{
			foreach (Node child in children) parent.AddChild(child);
			return parent;
		}

		/// <summary>An internal node type made as BTParser makes it: ctor(string name), then properties.</summary>
		static Node Make(string type, float waitTime = 0)
		{
			// With throwOnError true, a misspelt type name throws here instead of returning null.
			// The constructor gets the type name as the node's name.
			Type t = typeof(Node).Assembly.GetType(typeof(Node).Namespace + "." + type, true);
			var node = (Node)Activator.CreateInstance(t, new object[] { type });
			// Only positive wait times are set, so a zero default never touches the property. The
			// property must exist on the type when a time is given.
			if (waitTime > 0) t.GetProperty("WaitTime").SetValue(node, waitTime);
			return node;
		}

		const NodeState Ok = NodeState.success, No = NodeState.fail, Err = NodeState.error, Run = NodeState.running;

		[Fact]
		public void SelectorTakesFirstSuccessTriesNextOnFailOrErrorAndRootStopsTheChildItLeaves()
		{
			Leaf fail = new Leaf(No), error = new Leaf(Err), win = new Leaf(Ok), after = new Leaf(Ok);
			// Failure and error both move the selector on to the next child. win stops the search,
			// so after never runs: the counts are 1, 1, 1, 0.
			Assert.Equal(Ok, Tree(new Selector(), fail, error, win, after).Execute());
			Assert.Equal(new[] { 1, 1, 1, 0 }, new[] { fail.Runs, error.Runs, win.Runs, after.Runs });
			// When every child fails or errors, the selector reports fail, not error.
			Assert.Equal(No, Tree(new Selector(), new Leaf(No), new Leaf(Err)).Execute());

			// First tick: urgent fails and idle runs, so the root is running. Second tick: urgent
			// succeeds, and the root has to stop idle, which it left running.
			Leaf urgent = new Leaf(No, Ok), idle = new Leaf(Run);
			var root = Tree(new Selector("Root"), urgent, idle);
			Assert.Equal(Run, root.Execute());
			Assert.Equal(Ok, root.Execute());
			Assert.Equal(1, idle.Stops);
		}

		[Fact]
		public void SequenceStopsAtFirstFailureAndResumesAtTheRunningChild()
		{
			Leaf first = new Leaf(Ok), fail = new Leaf(No), never = new Leaf(Ok);
			Assert.Equal(No, Tree(new Sequence(), first, fail, never).Execute());
			Assert.Equal(0, never.Runs);
			// Unlike the selector, a sequence passes a child's error on unchanged.
			Assert.Equal(Err, Tree(new Sequence(), new Leaf(Err), new Leaf(Ok)).Execute());

			// b runs on the first tick, so the second tick resumes at b without re-running a. That
			// gives a, b, c counts of 1, 2, 1.
			Leaf a = new Leaf(Ok), b = new Leaf(Run, Ok), c = new Leaf(Ok);
			var sequence = Tree(new Sequence(), a, b, c);
			Assert.Equal(Run, sequence.Execute());
			Assert.Equal(0, c.Runs);
			Assert.Equal(Ok, sequence.Execute());
			Assert.Equal(new[] { 1, 2, 1 }, new[] { a.Runs, b.Runs, c.Runs });

			// Stopped while a child runs, it starts over at its first child (a condition) next time.
			Leaf check = new Leaf(Ok), walk = new Leaf(Run);
			var herd = Tree(new Sequence(), check, walk);
			herd.Execute();
			// After Stop, the next Execute begins at check again, so check runs twice.
			herd.Stop();
			herd.Execute();
			Assert.Equal(2, check.Runs);
		}

		[Fact]
		public void DecoratorsInvertRepeatAndCutOffTheirChild()
		{
			Assert.Equal(No, Tree(Make("NotDecorator"), new Leaf(Ok)).Execute());
			Assert.Equal(Ok, Tree(Make("NotDecorator"), new Leaf(No)).Execute());
			// NotDecorator swaps success and fail but lets running through unchanged.
			Assert.Equal(Run, Tree(Make("NotDecorator"), new Leaf(Run)).Execute());

			// A loop whose children all succeed starts over on the next tick, not in the same one;
			// a loop selector, too, after a success.
			Leaf step = new Leaf(Ok, Ok, No), other = new Leaf(Ok);
			var loop = Tree(new Loop(), other, step);
			// Tick 1: other Ok and step Ok, so the loop returns running. Tick 2 is the same. Tick
			// 3: step fails, so the loop fails. That makes 3 runs of step.
			Assert.Equal(Run, loop.Execute());
			Assert.Equal(Run, loop.Execute());
			Assert.Equal(No, loop.Execute());
			Assert.Equal(3, step.Runs);
			Leaf miss = new Leaf(No), hit = new Leaf(Ok, Run);
			// hit succeeds once and the loop selector reports running without running hit again in
			// the same tick.
			Assert.Equal(Run, Tree(new LoopSelector(), miss, hit).Execute());
			Assert.Equal(1, hit.Runs);

			var busy = new Leaf(Run);
			var countDown = Tree(Make("CountDownDecorator", 0.5f), busy);
			// Timeline: the countdown starts at 0 s. At 0.3 s it is still running. At 0.6 s it has
			// passed 0.5 s, so it succeeds and stops busy. busy ran only on the first two ticks.
			Assert.Equal(Run, countDown.Execute());
			EngineHost.Wait(0.3f);
			Assert.Equal(Run, countDown.Execute());
			EngineHost.Wait(0.3f);
			Assert.Equal(Ok, countDown.Execute());
			Assert.Equal(1, busy.Stops);
			Assert.Equal(2, busy.Runs);
			// After finishing, the countdown starts over on the next Execute.
			Assert.Equal(Run, countDown.Execute());
		}

		[Fact]
		public void PathListKeepsTheWaypointOrderOfItsSnapshot()
		{
			var source = new List<string> { "a", "b", "c" };
			var path = new PathList<string>(source);
			// The list is copied on construction, so changing or growing the source afterwards
			// leaves the path at "a", "b", "c".
			source[0] = "z";
			source.Add("d");
			Assert.Equal(new[] { "a", "b", "c" }, Enumerable.Range(0, path.Count).Select(path.GetAt));
		}

		[Fact]
		public void QuestCompletesOnItsActionRunsItsTriggersAndStartsTheFollowUp()
		{
			const string channel = "RULES_TEST";
			var heard = new List<ActionData>();
			Action<ActionData> listen = heard.Add;
			EvoApplication.ActionChannels[channel].Add(listen);
			// The TIMER channel carries the timer condition's start and stop actions. Both
			// listeners are removed in finally because the channels outlive the test.
			EvoApplication.ActionChannels["TIMER"].Add(listen);
			try
			{
				// Completes on a HIT action in state Stopped on the test channel. Its trigger
				// sends FIRST_DONE with "tag", which arrives as the action's Tag. As the test
				// expects, once it completes the quest named in requiredQuests becomes active.
				var first = new QuestInfo(2,
					conditions: new ConditionInfo[] { new ActionConditionInfo(channel, "HIT", ActionState.Stopped) },
					triggers: new TriggerInfo[] { new ActionTriggerInfo(channel, "FIRST_DONE", arguments: "tag") },
					requiredQuests: new QuestReferenceInfo[] { "RULES_SECOND" })
				{ Name = "RULES_FIRST", IsActiveByDefault = true };
				// Not active by default, so it waits until the first quest completes, then needs 1
				// s of timer.
				var second = new QuestInfo(3,
					conditions: new ConditionInfo[] { new TimerConditionInfo(1f) },
					triggers: new TriggerInfo[] { new ActionTriggerInfo(channel, "SECOND_DONE") })
				{ Name = "RULES_SECOND" };
				Quest root = new QuestManager(null).Add(new QuestInfo(1, quests: new[] { first, second }) { Name = "RULES_ROOT" });
				Quest q1 = root.Childs.First(), q2 = root.Childs.Last();

				// Starting the root activates only the child marked IsActiveByDefault.
				root.Start();
				Assert.Equal(QuestState.Active, q1.State);
				Assert.Equal(QuestState.Inactive, q2.State);

				// Started does not meet a condition that waits for Stopped.
				new ActionData(this, "HIT", ActionState.Started).Send(channel);
				Assert.Equal(QuestState.Active, q1.State);
				new ActionData(this, "HIT", ActionState.Stopped).Send(channel);
				Assert.Equal(QuestState.Completed, q1.State);
				var done = heard.Single(d => d.Name == "FIRST_DONE");
				Assert.Equal("tag", done.Tag);
				Assert.Equal(QuestState.Active, q2.State);
				Assert.Equal(QuestState.Active, root.State);
				// The HUD's TimerBehaviour shows the countdown from "timer" Start (Tag: the info).
				Assert.IsType<TimerConditionInfo>(heard.Single(d => d.Name == "timer" && d.State == ActionState.Start).Tag);

				// 0.9 s is short of the 1 s timer and 1.1 s is past it. The root completes once
				// both children have.
				EngineHost.Wait(0.9f);
				Assert.Equal(QuestState.Active, q2.State);
				EngineHost.Wait(0.2f);
				Assert.Equal(QuestState.Completed, q2.State);
				Assert.Single(heard, d => d.Name == "SECOND_DONE");
				Assert.Single(heard, d => d.Name == "timer" && d.State == ActionState.Stop);
				Assert.Equal(QuestState.Completed, root.State);
			}
			finally
			{
				EvoApplication.ActionChannels[channel].Remove(listen);
				EvoApplication.ActionChannels["TIMER"].Remove(listen);
			}
		}

		[Fact]
		public void TutorialConditionsKeepTheirResultThroughOtherActionsAndResources()
		{
			const string channel = "RULES_TEST";
			var stock = Evolution.IndianHunter.World.Resources.ResourceManager.Instance;
			int now = Evolution.IndianHunter.Web.IHWebserviceManager.Instance.NormalizedTime;
			// Both harvests started 100 time units ago and take 10, so they are already due at the
			// next step.
			var skin = new Evolution.IndianHunter.World.Resources.HarvestableInfo { Id = 901, Resource = ResourceType.Skin, StartTime = now - 100, HarvestingTime = 10 };
			var wood = new Evolution.IndianHunter.World.Resources.HarvestableInfo { Id = 902, Resource = ResourceType.Wood, StartTime = now - 100, HarvestingTime = 10 };
			var step = new QuestManager(null).Add(new QuestInfo(1, conditions: new ConditionInfo[] {
				new Evolution.IndianHunter.Tutorials.Conditions.ActiveUIStateConditionInfo(StateManager.ActiveUI),
				new Evolution.IndianHunter.Tutorials.Conditions.WaitForResourceCollectionConditionInfo(ResourceType.Skin),
				new ActionConditionInfo(channel, "GO", ActionState.Stopped) }) { Name = "RULES_TUTORIAL" });
			step.Start();
			try
			{
				// The skin gets ready, then the wood; another MISC action than a screen change follows.
				stock.HarvestingItems.Add(skin);
				stock.HarvestingItems.Add(wood);
				// One step lets the resource manager find the due harvests.
				EngineHost.Step();
				// A MISC action that is not a screen change; the UI-state condition must keep its
				// result through it.
				new ActionData(this, "LEVEL_01_TARGET_HITS", ActionState.Exclusive, 1).Send("MISC");
				new ActionData(this, "GO", ActionState.Stopped).Send(channel);
				Assert.Equal(QuestState.Completed, step.State);
			}
			finally
			{
				stock.HarvestingItems.Remove(skin);
				stock.HarvestingItems.Remove(wood);
				// Stopped as well as unhooked, so the quest reacts to nothing after the test.
				step.Stop();
			}
		}

		static List<string[]> ReadAll(CSVReader csv)
		{
			var rows = new List<string[]>();
			string[] row;
			while ((row = csv.ReadLine()) != null) rows.Add(row);
			return rows;
		}

		[Fact]
		public void CsvReaderGivesDataRowsSplitAtSemicolonsWithoutHeaderAndComments()
		{
			var rows = ReadAll(new CSVReader("EquipmentDatabase") { SkipHeader = true, SkipComments = true });
			// Rows keep their own field counts (4 and 8), split at semicolons.
			Assert.Equal(new[] { "avatar_a_head_all_01_01", "Head", "All", "None" }, rows[0]);
			Assert.Equal(new[] { "avatar_a_head_all_02_01", "Head", "All", "None", "Skin", "10", "Bone", "4" }, rows[1]);
			Assert.Equal("avatar_a_torch_all_01_01", rows.Last()[0]);
			Assert.Equal(53, rows.Count);

			var raw = ReadAll(new CSVReader("EquipmentDatabase"));
			Assert.Equal("ID", raw[0][0]);
			Assert.StartsWith("#", raw[1][0]);
			// The four extra raw rows are the header and the lines starting with "#".
			Assert.Equal(57, raw.Count);
		}

		[Fact]
		public void LevelRewardsSumTheFeathersGainedUpToTheFifth()
		{
			var rewards = new LevelRewards();
			// Read as level, feathers before, feathers after. No gain, or fewer feathers, gives an
			// empty reward.
			Assert.Empty(rewards.Get(LevelID.Level_01, 3, 3));
			Assert.Empty(rewards.Get(LevelID.Level_01, 4, 2));
			Assert.Equal(new Dictionary<ResourceType, int> { { ResourceType.Food, 5 } }, rewards.Get(LevelID.Level_01, 0, 1));
			Assert.Equal(new Dictionary<ResourceType, int> { { ResourceType.Skin, 5 }, { ResourceType.Bone, 5 } },
				rewards.Get(LevelID.Level_02, 2, 5));
			// Going from 0 to 9 feathers on Level_03 pays out only the rewards up to the fifth
			// feather.
			Assert.Equal(new Dictionary<ResourceType, int>
				{ { ResourceType.Food, 5 }, { ResourceType.Wood, 5 }, { ResourceType.Skin, 5 }, { ResourceType.Bone, 5 } },
				rewards.Get(LevelID.Level_03, 0, 9));
		}

		[Fact]
		public void EquipmentItemsComeFromTheCatalogueAndInventoryGivesTheirState()
		{
			var shoes = new EquipmentItem("avatar_a_shoes_com_02_02");
			Assert.Equal(EquipmentSlot.Shoes, shoes.Slot);
			Assert.Equal(EquipmentWearable.Comanche, shoes.WearableMask);
			Assert.Equal(new Dictionary<ResourceType, int> { { ResourceType.Skin, 10 }, { ResourceType.Bone, 4 } }, shoes.ResourceCost);
			var shirt = new EquipmentItem("avatar_a_warshirt_all_02_01");
			Assert.Equal(EquipmentWearable.All, shirt.WearableMask);
			Assert.Equal(EquipmentSlot.Body, shirt.HideSlotMask);
			// An ID missing from the catalogue throws instead of giving an empty item.
			Assert.Throws<ArgumentException>(() => new EquipmentItem("avatar_unknown"));

			Assert.Equal(new[] { "avatar_a_shoes_all_01_01" },
				EquipmentItem.GetAllItemsForSlot(EquipmentSlot.Shoes, EquipmentWearable.Pawnee).Select(i => i.ID));
			// A combined slot mask returns items of both slots: the shoes first, then the quivers.
			// Items wearable by all are included with the clan-specific ones.
			Assert.Equal(new[] { "avatar_a_shoes_all_01_01", "avatar_a_shoes_lak_01_01", "avatar_a_quiver_all_03_01", "avatar_a_quiver_lak_01_01" },
				EquipmentItem.GetAllItemsForSlot(EquipmentSlot.Shoes | EquipmentSlot.Quiver, EquipmentWearable.Lakota).Select(i => i.ID));

			var inventory = new EquipmentInventory();
			inventory.SetInventoryList(new[] { "avatar_a_shoes_all_01_01" });
			inventory.Unlocked.Add("avatar_a_shoes_all_01_01");
			inventory.Unlocked.Add("avatar_a_shoes_lak_01_01");
			// Owned (in the inventory list) wins over unlocked. Unlocked only gives Unlocked, and
			// neither gives UnDefined.
			Assert.Equal(ItemState.Available, inventory.GetItemState(new EquipmentItem("avatar_a_shoes_all_01_01")));
			Assert.Equal(ItemState.Unlocked, inventory.GetItemState(new EquipmentItem("avatar_a_shoes_lak_01_01")));
			Assert.Equal(ItemState.UnDefined, inventory.GetItemState(shoes));
		}
	}
}
