using System;
using System.Linq;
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
using Evolution.World;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

using static Game.Tests.Booted;

namespace Game.Tests
{
	/// <summary>The debug and film helpers in the host's DebugTools scene.</summary>
	public class DebugToolTests : EngineTest
	{
		static void Open()
		{
			Application.LoadLevel("DebugTools");
			EngineHost.Step(2);
		}

		static void Tap(string button)
		{
			GUIRecord drawn = EngineHost.Drawn.Last(d => d.Kind == "Button" && d.Text == button);
			EngineHost.Tap(new Vector2(drawn.Rect.x + drawn.Rect.width / 2, drawn.Rect.y + drawn.Rect.height / 2));
			EngineHost.Step(2);
		}

		static void Press(KeyCode key)
		{
			EngineHost.Key(key);
			EngineHost.Step(2);
		}

		[Fact]
		public void LogListStateViewCheatBarAttributesAndTheEquipmentDebugGui()
		{
			Web.SelectClan(Clan.Pawnee);
			Web.Register("Debugger", "pw", "debugger@debug.test");
			Assert.True(Until(() => StateManager.ActiveUI == UIState.Map));
			Settle();
			IHDebug.Instance.Log("first debug line");
			IHDebug.Instance.Log("last debug line");
			Open();

			// The log list: a cell per logged line, in order.
			var cells = Object.FindObjectOfType<FillDebugList>().Grid.GetComponentsInChildren<LogEntryCell>();
			var lines = cells.Select(c => c.Item).ToList();
			Assert.Equal(IHDebug.Instance.logList.Take(lines.Count), lines);
			Assert.Equal("last debug line", cells[lines.IndexOf("first debug line") + 1].Label.text);

			// The debug button opens the equipment debug GUI (IMGUI, clicked with the mouse); the
			// state view follows.
			Application.platform = RuntimePlatform.WindowsPlayer;
			var view = Object.FindObjectOfType<DebugViewController>();
			Assert.Equal(CharacterBase.GlobalInventory.Count(), view.ItemsList.Count);
			GameObject.Find("EquipmentDebugButton").SendMessage("OnClick");
			EngineHost.Step(2);
			Assert.Equal("Map", view.LastUIState);
			Assert.Equal("EquipmentDebugGUI", view.CurrentUIState);
			var editor = Object.FindObjectOfType<PlayerEquipmentEditor>();
			Assert.Equal(EquipmentWearable.Pawnee, editor.EquipmentSlots.Wearable);
			// A slot lists the items the character can wear; a tapped one is put on.
			Tap("Head");
			string item = EquipmentItem.GetAllItemsForSlot(EquipmentSlot.Head, EquipmentWearable.Pawnee)
				.Select(i => i.ID).First(id => editor.EquipmentSlots.GetItemAtSlot(EquipmentSlot.Head) == null || editor.EquipmentSlots.GetItemAtSlot(EquipmentSlot.Head).ID != id);
			Tap(item);
			Assert.Equal(item, editor.EquipmentSlots.GetItemAtSlot(EquipmentSlot.Head).ID);
			Assert.Contains(item, Web.AttachedEquipmentItems);

			// The cheat bar's pot of gold; the attribute output lists every attribute on request.
			Object.FindObjectOfType<CheatBar>().PotOfGold();
			Assert.Equal(1000, ResourceManager.Instance.GetResourceCount(ResourceType.Wood));
			Assert.Equal(1000, ResourceManager.Instance.GetResourceCount(ResourceType.BeaverSkin));
			var attributes = Object.FindObjectsOfType<AttributeOutput>().Last();
			attributes.UpdateAttributes = true;
			EngineHost.Step();
			Assert.False(attributes.UpdateAttributes);
			Assert.Equal(Enum.GetNames(typeof(ItemAttributeType)), attributes.abilites.Select(a => a.name));
			// It stays across scene loads: gone with the test.
			Object.Destroy(attributes.gameObject);
			Settle();
		}

		[Fact]
		public void FilmKeysPickCamerasAndSendTheBisonLoopedClipsKeepPlayingFarObjectsAreCulledAndTheArcHitsItsTarget()
		{
			Booted.Ensure();
			Open();
			var film = Object.FindObjectOfType<MOVIESCRIPT>();
			Press(KeyCode.Alpha2);
			Press(KeyCode.Comma);
			Assert.True(film.cam2.activeSelf);
			Assert.False(film.cam1.activeSelf);
			Press(KeyCode.Period);
			Assert.False(film.cam2.activeSelf);

			// 20 degrees a second round the player; "b" stops it.
			var turning = GameObject.Find("TurningCamera").transform;
			Vector3 before = turning.position;
			EngineHost.Wait(1f);
			Assert.InRange(Vector3.Angle(before, turning.position), 18f, 22f);
			Press(KeyCode.B);
			before = turning.position;
			EngineHost.Wait(0.5f);
			Assert.Equal(before, turning.position);

			// The standing actor's idle and the rider's clip loop; the rider sits at the saddle and
			// the horse's ride controller is on.
			Assert.True(GameObject.Find("StandingActor").animation.IsPlaying("IdleB"));
			var rider = GameObject.Find("FilmRider");
			Assert.True(rider.animation.IsPlaying("riding"));
			Assert.Equal(new Vector3(1.15f, 0.43f, 0f), rider.transform.localPosition);
			Assert.True(GameObject.Find("FilmHorse").GetComponent<RidingAnimationController>().enabled);

			// 150 m from the player the target sleeps; once the player comes near it wakes.
			var far = GameObject.Find("FarTarget");
			Assert.False(far.GetComponent<DummyTarget>().enabled);
			Assert.False(far.transform.Find("Marker").gameObject.activeSelf);
			GameObject.Find("char_child").transform.position = new Vector3(0f, 0f, 100f);
			EngineHost.Wait(1.1f);
			Assert.True(far.GetComponent<DummyTarget>().enabled);
			Assert.True(far.transform.Find("Marker").gameObject.activeSelf);

			// The arc drawn starts with the velocity that reaches the target in the flight time.
			var arc = Object.FindObjectOfType<BallisticTest>();
			var velocity = (Vector3)typeof(BallisticTest).GetField("initialVelocity", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(arc);
			Vector3 end = PhysicsHelper.FindPositionAtTime(arc.flightTime, arc.Projectile.position, velocity);
			Assert.True(Vector3.Distance(arc.Target.position, end) < 0.01f, end.ToString());

			// In the story level of the film one bison walks to the origin from its start; "x" sends
			// the other to the waypoint, "f" to its spot.
			Application.platform = RuntimePlatform.WindowsPlayer;
			StateManager.LoadLevel(Level.Level_09);
			EngineHost.Step(3);
			var walking = GameObject.Find("FilmBisonWalking").transform;
			var bison = GameObject.Find("FilmBison").transform;
			Vector3 waypoint = GameObject.Find("FilmWaypoint").transform.position;
			Press(KeyCode.X);
			float distance = walking.position.magnitude, toWaypoint = Vector3.Distance(bison.position, waypoint);
			EngineHost.Wait(2f);
			Assert.True(walking.position.magnitude < distance - 1f);
			Assert.True(Vector3.Distance(bison.position, waypoint) < toWaypoint - 1f);
			Press(KeyCode.F);
			var spot = bison.GetComponent<abc>().gah;
			distance = Vector3.Distance(bison.position, spot);
			EngineHost.Wait(2f);
			Assert.True(Vector3.Distance(bison.position, spot) < distance - 1f);
			// The level's start reaches the web service within the test.
			Settle();
		}
	}
}
