/*
 * Builds small NGUI screens from bare GameObjects and checks their rules as the game joins them.
 * The tutorial popup queue opens one popup per quest above the highest panel. A resource label
 * counts toward a new total. A cost grid shows one cell per costed resource. Challenge windows
 * slide in and stop. Vectors and quaternions round-trip through TestScript's JSON. Prefab
 * registers a builder under a resource path so the classes under test can load it by name, and the
 * engine is advanced with Step and Wait between acts and asserts.
 */
using System.Collections.Generic;
using System.Linq;
using Evolution;
using Evolution.Equipment;
using Evolution.IndianHunter.GUI;
using Evolution.IndianHunter.Types;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The rules of the NGUI screen classes, joined as the game joins them.</summary>
	public class ScreenRulesTests : EngineTest
	{
		/// <summary>
		/// Registers a builder for the path with EngineHost and returns what Resources.Load gives
		/// back for that path.
		/// </summary>
		static GameObject Prefab(string path, System.Action<GameObject> build)
		{
			EngineHost.RegisterPrefab(path, () =>
			{
				// The object takes the path's last segment as its name, so
				// "Prefabs/UI/Tutorials/Rules_Tip" becomes "Rules_Tip".
				var go = new GameObject(path.Split('/').Last());
				// The object is deactivated before the build adds components, so their Awake does
				// not run on the template itself.
				go.SetActive(false);
				build(go);
				return go;
			});
			return Resources.Load<GameObject>(path);
		}

		static GameObject Tagged(string tag)
		{
			// Name and tag are the same, so code that looks objects up by this tag finds this one.
			return new GameObject(tag) { tag = tag };
		}

		[Fact]
		public void TutorialPopupOpensAboveThePanelsConfirmsAndClosesOneAtATime()
		{
			// The root panel has depth 3 and its child panel has depth 7. The popup is expected at
			// 8, one above the highest panel.
			var root = Tagged("2D-UI-Root");
			root.AddComponent<UIPanel>().depth = 3;
			NGUITools.AddChild(root).AddComponent<UIPanel>().depth = 7;
			Prefab("Prefabs/UI/Tutorials/Rules_Tip", go => { go.AddComponent<UIPanel>(); go.AddComponent<TutorialViewController>(); });
			var tutorials = new GameObject("Tutorials");
			// The object stays inactive until the trigger's identifier and prefab name are set, so
			// the components see both when it is activated.
			tutorials.SetActive(false);
			tutorials.AddComponent<TutorialPopupManager>();
			var trigger = tutorials.AddComponent<ActivateTutorialTrigger>();
			trigger.ActionIdentifier = "RULES_TIP";
			trigger.TutorialPrefab = "Rules_Tip";
			tutorials.SetActive(true);

			// The action is sent twice for each of two quests, and only one popup per quest is
			// expected, QUEST_A first and then QUEST_B.
			foreach (string quest in new[] { "QUEST_A", "QUEST_A", "QUEST_B", "QUEST_B" })
				new ActionData(this, "RULES_TIP", ActionState.Started, quest).Send("TUTORIAL");
			EngineHost.Step(1);

			var first = root.GetComponentsInChildren<TutorialViewController>().Single();
			Assert.Equal("QUEST_A", first.TutorialIdentifier);
			Assert.Equal(8, first.GetComponent<UIPanel>().depth);
			int confirmed = 0;
			first.OnConfirmAction = () => confirmed++;
			first.Confirm();
			Assert.Equal(1, confirmed);
			// Confirm runs the callback once and leaves the view alive. Only Dismiss removes it.
			Assert.True(first != null);

			first.Dismiss();
			// Destroying happens after the frame, so the test steps two frames before checking
			// that the view is gone and the next one is open.
			EngineHost.Step(2);
			// Unity's == reports a destroyed object as null, even though the C# reference is still
			// held.
			Assert.True(first == null);
			var second = root.GetComponentsInChildren<TutorialViewController>().Single();
			Assert.Equal("QUEST_B", second.TutorialIdentifier);
			Assert.Equal(8, second.GetComponent<UIPanel>().depth);

			second.Dismiss();
			EngineHost.Step(2);
			Assert.Empty(root.GetComponentsInChildren<TutorialViewController>());
		}

		[Fact]
		public void ResourceViewCountsToTheNewTotalAndAChangeMidCountGoesOnFromTheShownValue()
		{
			var go = new GameObject("Skins");
			UILabel label = NGUITools.AddChild<UILabel>(go);
			var view = go.AddComponent<ResourceView>();
			// With -1 as the maximum, the label shows only the value, as "120".
			view.UpdateViewInstantly(120, -1);
			Assert.Equal("120", label.text);

			// The change of -25 does not show at once. The label counts down from 120 and reaches
			// 95 within 1.1 seconds.
			view.UpdateView(120, -25, -1);
			Assert.Equal("120", label.text);
			EngineHost.Wait(0.5f);
			Assert.InRange(int.Parse(label.text), 96, 119);
			EngineHost.Wait(0.6f);
			Assert.Equal("95", label.text);

			// With a maximum of 200, the label reads "value/200". The count runs from 95 toward
			// 50.
			view.UpdateView(95, -45, 200);
			EngineHost.Wait(0.5f);
			int shown = int.Parse(label.text.Split('/')[0]);
			Assert.InRange(shown, 51, 94);
			// A new change in the middle of a count starts from the number shown, not from 50. The
			// label stays on that number and then climbs to 50 + 50 = 100.
			view.UpdateView(50, 50, 200);
			Assert.Equal(shown + "/200", label.text);
			EngineHost.Wait(0.5f);
			Assert.InRange(int.Parse(label.text.Split('/')[0]), shown + 1, 99);
			EngineHost.Wait(0.6f);
			Assert.Equal("100/200", label.text);
		}

		[Fact]
		public void CostGridShowsOneCellPerCostedResourceInOrderAndReplacesItsCells()
		{
			// Each cell has a ResourceViewController with a texture and a label as children, which
			// the cells function reads back.
			GameObject cell = Prefab("Tests/RulesResourceCell", go =>
			{
				go.AddComponent<ResourceViewController>();
				NGUITools.AddChild<UITexture>(go);
				NGUITools.AddChild<UILabel>(go);
			});
			var button = new GameObject("ItemButton");
			GameObject gridObject = NGUITools.AddChild(button);
			var grid = gridObject.AddComponent<UIGrid>();
			// A cell width of 80 puts the second cell at x = 80.
			grid.cellWidth = 80;
			gridObject.AddComponent<ResourceGridPopulator>().ResourceCellPrefab = cell;
			var shop = button.AddComponent<EquipmentButtonController>();

			// Describes each grid child as "texture path, label text, @x position, loaded texture
			// name", so one array compares content, order and layout.
			System.Func<string[]> cells = () => gridObject.transform.Cast<Transform>().Select(t =>
			{
				var view = t.GetComponent<ResourceViewController>();
				return view.TexturePath + " " + t.GetComponentInChildren<UILabel>().text + " @" + t.localPosition.x
					+ " " + t.GetComponentInChildren<UITexture>().mainTexture.name;
			}).ToArray();

			// Setting the item fills the grid from its cost: skin first, then bone.
			shop.item = new EquipmentItem("avatar_a_head_all_02_01");
			Assert.Equal(new[] { "Skin 10 @0 UI/Resources/skin_icon", "Bone 4 @80 UI/Resources/bone_icon" }, cells());

			// A crafting cost lists every resource, most with 0, as CraftingItemViewController sends it.
			var craftingCost = new Dictionary<ResourceType, int>
			{
				{ ResourceType.Feather, 0 }, { ResourceType.Skin, 0 }, { ResourceType.Stone, 5 }, { ResourceType.BeaverSkin, 0 }, { ResourceType.Wood, 10 }
			};
			// Resources with a cost of 0 get no cell. Only stone and wood remain, and they replace
			// the item's cells.
			button.BroadcastMessage("PopulateResourceGrid", craftingCost, SendMessageOptions.DontRequireReceiver);
			// One step lets the replaced cells be destroyed before the grid is read again.
			EngineHost.Step(1);
			Assert.Equal(new[] { "Stone 5 @0 UI/Resources/stone_icon", "Wood 10 @80 UI/Resources/wood_icon" }, cells());
		}

		[Fact]
		public void ChallengeWindowsSlideInOneAfterAnotherAndStopAtTheirEnd()
		{
			// A UICamera on an object tagged RadarCamera is set up before the challenge popup
			// starts.
			Tagged("RadarCamera").AddComponent<UICamera>();
			GameObject window = Prefab("Tests/RulesEnemyWindow", go =>
			{
				go.AddComponent<TweenPosition>().enabled = false;
				var w = go.AddComponent<EnemyWindowBehaviour>();
				w.FeatherOds = NGUITools.AddChild<UILabel>(go);
				w.PlayerName = NGUITools.AddChild<UILabel>(go);
				w.OverAllPoints = NGUITools.AddChild<UILabel>(go);
				w.Portrait = NGUITools.AddChild<UITexture>(go);
			});
			// The pref is removed in the finally block, so later tests do not see it.
			PlayerPrefs.SetInt("IH_TUTORIALS_USE_DUMMY_OPP", 1);
			try
			{
				var popup = new GameObject("ChallengeMode").AddComponent<ChallengeModeBehaviour>();
				popup.EnemyWindow = window;
				EngineHost.Step(1);
				System.Func<TweenPosition[]> windows = () => popup.GetComponentsInChildren<TweenPosition>(true);
				Assert.Single(windows());
				// The first window starts at (0, -250, 0) before any tween has moved it.
				Assert.Equal(new Vector3(0, -250, 0), windows()[0].transform.localPosition);

				EngineHost.Wait(0.5f);
				// After half a second there are three windows, and the first has already moved
				// right.
				Assert.Equal(3, windows().Length);
				Assert.InRange(windows()[0].transform.localPosition.x, 1f, 999f);
				Assert.Equal("Afraid of his wife", windows()[0].GetComponent<EnemyWindowBehaviour>().PlayerName.text);

				EngineHost.Wait(1.5f);
				// Each window stops 300 units after the one before: 1000, 1300, 1600. All stay at
				// y = -250 with their tweens disabled.
				Assert.Equal(new[] { 1000f, 1300f, 1600f }, windows().Select(t => t.transform.localPosition.x));
				Assert.All(windows(), t => Assert.Equal(-250f, t.transform.localPosition.y));
				Assert.All(windows(), t => Assert.False(t.enabled));
			}
			finally
			{
				PlayerPrefs.DeleteKey("IH_TUTORIALS_USE_DUMMY_OPP");
			}
		}

		/// <summary>
		/// One field each of Vector2, Vector3, Vector4 and Quaternion, so every kind of vector goes
		/// through the serializer.
		/// </summary>
		public class Pose
		{
			public Vector2 Anchor;
			public Vector3 Position;
			public Vector4 Tint;
			public Quaternion Rotation;
		}

		[Fact]
		public void VectorsAndRotationsRoundTripThroughTestScriptsJson()
		{
			var pose = new Pose
			{
				Anchor = new Vector2(0.5f, -1f),
				Position = new Vector3(1.5f, -2f, 300f),
				Tint = new Vector4(0.1f, 0.2f, 0.3f, 1f),
				Rotation = Quaternion.Euler(10f, 45f, -30f)
			};
			string json = TestScript.Serialize(pose);
			// Only the fields are written. Computed properties such as magnitude and eulerAngles
			// are left out of the JSON.
			Assert.DoesNotContain("magnitude", json);
			Assert.DoesNotContain("eulerAngles", json);

			var read = (Pose)TestScript.Deserialize(json, typeof(Pose));
			Assert.Equal(pose.Anchor, read.Anchor);
			Assert.Equal(pose.Position, read.Position);
			Assert.Equal(pose.Tint, read.Tint);
			Assert.Equal(pose.Rotation, read.Rotation);

			// A missing component reads as 0, so {"x":2} gives (2, 0, 0), and an empty rotation
			// object gives Quaternion.identity.
			var partial = (Pose)TestScript.Deserialize("{\"Position\":{\"x\":2},\"Rotation\":{}}", typeof(Pose));
			Assert.Equal(new Vector3(2f, 0f, 0f), partial.Position);
			Assert.Equal(Quaternion.identity, partial.Rotation);
		}
	}
}
