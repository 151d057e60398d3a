using System;
using System.Collections.Generic;
using System.Linq;
using Evolution;
using Evolution.Components.Character.Quests;
using Evolution.IndianHunter;
using Evolution.IndianHunter.Character;
using Evolution.IndianHunter.Character.NPC;
using Evolution.IndianHunter.Character.NPC.AI;
using Evolution.IndianHunter.Character.NPC.AI.BehaviourTree;
using Evolution.IndianHunter.Character.Player;
using Evolution.IndianHunter.GUI;
using Evolution.IndianHunter.Types;
using Evolution.IndianHunter.Web;
using Evolution.IndianHunter.World;
using Evolution.IndianHunter.World.Weapons;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The animals and people of the story levels, loaded as the level buttons load a level.</summary>
	public class AnimalTests
	{
		static PlayerRideCharacter Load(Level level)
		{
			Booted.Ensure();
			Application.platform = RuntimePlatform.WindowsPlayer;
			REFACTOR_LEGACY_TODO.CombatMode = false;
			UnityEngine.Random.seed = 1;
			// The level buttons are on the map: the level's HUD comes in as the map goes.
			StateManager.ActiveUI = UIState.Map;
			StateManager.LoadLevel(level);
			EngineHost.Step(3);
			var player = (PlayerRideCharacter)UnityEngine.Object.FindObjectOfType(typeof(PlayerRideCharacter));
			Assert.Equal(level, StateManager.LevelStates.Level);
			return player;
		}

		/// <summary>Puts the child at a distance ahead of the object (on the ground), facing it.</summary>
		static void InFrontOf(CharacterBase player, GameObject of, float distance)
		{
			Vector3 at = of.transform.position + of.transform.forward * distance;
			player.transform.position = new Vector3(at.x, 0.05f, at.z);
			player.transform.rotation = Quaternion.LookRotation(-of.transform.forward);
		}

		static float Flat(Vector3 a, Vector3 b)
		{
			a.y = b.y = 0;
			return Vector3.Distance(a, b);
		}

		[Fact]
		public void TheHerdWandersTogetherFleesFromTheChildItNoticesAndTheGrizzlyFollowsAndStrikes()
		{
			var player = Load(Level.Level_09);
			var herd = Enumerable.Range(1, 4).Select(i => GameObject.Find("anml_bison_" + i)).ToArray();
			var board = BehaviourTreeAI.groupBoardDictionary["Level09Bisons"];

			// Far off, the child goes unnoticed: one of the herd picks the next waypoint and all walk
			// there (until the first there has grazed).
			player.transform.position = new Vector3(90f, 0.05f, 0f);
			Assert.True(Booted.Until(() => board.shouldMove, 10));
			BisonWaypoint goal = board.NextGroupBisonWaypoint;
			float[] before = herd.Select(b => Flat(b.transform.position, goal.transform.position)).ToArray();
			Assert.True(Booted.Until(() => !board.shouldMove, 60));
			float[] after = herd.Select(b => Flat(b.transform.position, goal.transform.position)).ToArray();
			Assert.True(after.Min() < 3f && after.Select((d, i) => d < 6f || d < before[i] - 5f).All(x => x),
				string.Join(" ", before) + " -> " + string.Join(" ", after));
			Assert.False(board.shouldFlee);

			// The child runs up to a bison: it notices him and the whole herd runs off to a far waypoint.
			InFrontOf(player, herd[0], 15f);
			EngineHost.KeyState(KeyCode.UpArrow, true);
			bool noticed = Booted.Until(() => board.shouldFlee, 3);
			EngineHost.KeyState(KeyCode.UpArrow, false);
			Assert.True(noticed);
			Assert.Equal(player.gameObject, board.lastNoticedFoe);
			BisonWaypoint refuge = board.NextGroupBisonWaypoint;
			Assert.NotEqual(goal, refuge);
			player.transform.position = new Vector3(90f, 0.05f, 0f);
			Assert.True(Booted.Until(() => herd.All(b => Flat(b.transform.position, refuge.transform.position) < 6f), 40),
				string.Join(" ", herd.Select(b => b.transform.position)) + " to " + refuge.transform.position);

			// The grizzly of level 8 follows the child it notices and strikes him.
			player = Load(Level.Level_08);
			var grizzly = GameObject.Find("anml_grizzly");
			int hits = 0;
			Action hit = () => hits++;
			player.PlayerHit += hit;
			InFrontOf(player, grizzly, 10f);
			Vector3 from = grizzly.transform.position;
			Assert.True(Booted.Until(() => hits > 0, 20), "grizzly at " + grizzly.transform.position + ", child at " + player.transform.position);
			Assert.True(Flat(grizzly.transform.position, player.transform.position) < 3f);
			Assert.True(Flat(from, grizzly.transform.position) > 5f);
			player.PlayerHit -= hit;
		}

		[Fact]
		public void AkechetasQuestSendsHimToAPlaceTurnsHimToTheTargetThrowsTheWillowRingAndPlaysHisClip()
		{
			Load(Level.Level_01);
			var player = (CharacterBase)EvoApplication.PlayerCharacter;
			var akecheta = GameObject.Find("Akecheta").GetComponent<NpcCharacter>();
			var place = GameObject.Find("IH_LEVEL_01_RING_PLACE").transform;
			// His level quest waits at the practice range until the child has hit the target.
			Vector3 start = akecheta.transform.position;
			player.transform.position = new Vector3(0f, 0.05f, 12f);
			EngineHost.Wait(1f);
			Assert.True(Flat(start, akecheta.transform.position) < 0.1f);
			QuestTests.Throw(Evolution.World.Hitzone.Edge);

			Assert.True(Booted.Until(() => Flat(akecheta.transform.position, place.position) <= 1f, 10), "at " + akecheta.transform.position);
			Assert.True(Booted.Until(() => Vector3.Angle(akecheta.transform.forward, Vector3.forward) < 5f, 2), "facing " + akecheta.transform.forward);
			Weidenring ring = null;
			Assert.True(Booted.Until(() => (ring = (Weidenring)UnityEngine.Object.FindObjectOfType(typeof(Weidenring))) != null, 3));
			Assert.True(ring.rigidbody.velocity.z > 1f, "ring " + ring.rigidbody.velocity);
			Assert.True(Booted.Until(() => akecheta.animation.IsPlaying("Cheer"), 3));
		}

		/// <summary>
		/// Turns the NPC side-on across the child's line of throw (x = 0.3) with its head where a
		/// spear from the start passes at head height, 11 m ahead; then throws the spear.
		/// </summary>
		static void ThrowAtTheHeadOf(PlayerRideCharacter player, GameObject npc)
		{
			player.transform.position = new Vector3(0f, 0.05f, 0f);
			player.transform.rotation = Quaternion.identity;
			npc.transform.rotation = Quaternion.LookRotation(Vector3.right);
			npc.transform.position = new Vector3(0.3f - 0.9f, 0.05f, 11f);
			new ActionData(null, "firebutton", ActionState.Started, null).Send("GUIINVISIBLE");
			REFACTOR_LEGACY_TODO.CombatMode = true;
			EngineHost.Wait(2.1f);
			REFACTOR_LEGACY_TODO.Shoot();
		}

		[Fact]
		public void ASpearInABisonsHeadTakesItsDamageScoresHuntPointsAndStartsTheHerdButOneInAkechetaIsFriendlyFire()
		{
			// A new player's spear (an earlier test's player may have crafted a stronger one).
			Booted.SignUp("Spear Thrower", "animals.test");
			var player = Load(Level.Level_09);
			var bison = GameObject.Find("anml_bison_2").GetComponent<AnimalExtension>();
			var board = BehaviourTreeAI.groupBoardDictionary["Level09Bisons"];
			Assert.Equal(20, bison.Lifepoints);
			ThrowAtTheHeadOf(player, bison.gameObject);
			// The spear (damage 10) in the head takes 10 life; each life point is worth 50 hunt points.
			Assert.True(Booted.Until(() => bison.Lifepoints < 20, 2), "bison at " + bison.transform.position);
			Assert.Equal(10, bison.Lifepoints);
			Assert.Equal(500, StateManager.LevelStates.HuntPoints);
			Assert.True(board.shouldFlee);
			REFACTOR_LEGACY_TODO.CombatMode = false;

			// Akecheta is no game: level 1's throw (the scripted projectile) in his head is reported as friendly fire.
			Load(Level.Level_01);
			var akecheta = GameObject.Find("Akecheta").GetComponent<AkechetaExtension>();
			var friendlyFire = new List<GameObject>();
			Action<GameObject> report = friendlyFire.Add;
			StateManager.FriendlyFire += report;
			int life = akecheta.Lifepoints;
			Vector3 start = akecheta.transform.position - new Vector3(0f, 0f, 6f);
			var spear = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("WeaponPrefabs/wpn_Spear0_prefab", typeof(GameObject)), start, Quaternion.identity);
			spear.AddComponent<Projectile>().Init(Vector3.zero, start, 1f, akecheta, Evolution.World.Hitzone.Head);
			Assert.True(Booted.Until(() => friendlyFire.Count > 0, 2));
			StateManager.FriendlyFire -= report;
			Assert.Equal(new[] { akecheta.gameObject }, friendlyFire);
			Assert.Equal(life, akecheta.Lifepoints);
			Assert.Equal(0, StateManager.LevelStates.HuntPoints);
		}

		static string Counter(string key)
		{
			return Booted.Reply<IHWebserviceManager.KeyStorePair>(cb => Booted.Web.GetValue(key, "USERDATA", cb)).Value;
		}

		[Fact]
		public void HitZonesTakeAllHalfOrAThirdOfTheDamageLifeFollowsTheDifficultyAndADeathCallsTheVulturesAndCountsTheKill()
		{
			// A player of its own, for the kill counters on the web service.
			string name = "hunter " + Guid.NewGuid().ToString("N").Substring(0, 8);
			Booted.Web.SelectClan(Clan.Lakota);
			Booted.Web.Register(name, "pw", name.Replace(" ", ".") + "@animals.test");
			Assert.True(Booted.Until(() => StateManager.ActiveUI == UIState.Map));
			Booted.Settle();
			int stage = PlayerPrefs.GetInt("DIFFICULTY", -1);
			try
			{
				// Easy halves an animal's life: the bison's 20 become 10.
				Difficulty.Chosen = Difficulty.Stats[DifficultyStages.IH_DIFF_EASY];
				Load(Level.Level_09);
				var bison = GameObject.Find("anml_bison_3").GetComponent<AnimalExtension>();
				Assert.Equal(10, bison.Lifepoints);
				var hits = new[] { bison.CollisionBodyPartsRest[0], bison.CollisionBodyPartsChest[0], bison.CollisionBodyPartsHead[0] };
				var life = new List<int>();
				foreach (var part in hits)
				{
					EngineHost.Wait(1.1f);
					Assert.True(bison.WeWereHit(part, null, part.transform.position, Vector3.forward));
					life.Add(bison.Lifepoints);
				}
				// The spear's 10: the rest takes 3, the chest 5, the head 10 (only 2 were left to score).
				Assert.Equal(new[] { 7, 2, -8 }, life);
				Assert.Equal((3 + 5 + 2) * 50, StateManager.LevelStates.HuntPoints);
				Assert.Equal(CharacterState.Dead, bison.GetComponent<NpcCharacter>().State);
				EngineHost.Step();
				Assert.Null(bison.GetComponent<NPCSeeSense>());
				Assert.Null(bison.GetComponent<NPCHearSense>());
				Assert.Null(bison.GetComponent<NPCSmellSense>());
				// A second hit at once is no hit.
				Assert.False(bison.WeWereHit(hits[2], null, Vector3.zero, Vector3.forward));
				var vultures = UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.name == "Vulture(Clone)").ToArray();
				Assert.Equal(3, vultures.Length);
				Assert.All(vultures, v => Assert.Equal(bison.transform.position + Vector3.up * 15f, v.position));
				Booted.Settle();
				Assert.Equal("1", Counter("BisonMale_KILLED"));
				Assert.Equal("1", Counter("Bison_KILLED"));
			}
			finally
			{
				if (stage < 0) PlayerPrefs.DeleteKey("DIFFICULTY");
				else PlayerPrefs.SetInt("DIFFICULTY", stage);
			}
		}

		[Fact]
		public void InARegionAnAnimalFromASpawnPointDiesIntoAHarvestableCorpse()
		{
			Booted.Ensure();
			StateManager.LoadLevel(Level.Region_01);
			Assert.True(Booted.Until(() => Application.loadedLevelName == "IH_Region_01", 5));
			var point = new GameObject("AnimalSpawnPoint").AddComponent<Evolution.IndianHunter.World.Resources.ResourceSpawnPoint>();
			point.transform.position = new Vector3(5f, 0.05f, 5f);
			point.Waypoints = new List<BisonWaypoint>();
			point.Spawn(Evolution.IndianHunter.AnimalType.BisonMale);
			EngineHost.Step(2);
			// Beside the region's own bison.
			var animal = UnityEngine.Object.FindObjectsOfType<AnimalExtension>().Single(a => a.name != "anml_Bison");
			var head = animal.CollisionBodyPartsHead[0];
			Assert.Same(animal.transform, head.transform.parent);
			while (!animal.IsDead)
			{
				EngineHost.Wait(1.1f);
				animal.WeWereHit(head, null, head.transform.position, Vector3.forward);
			}
			EngineHost.Step();
			var corpse = animal.GetComponent<Evolution.IndianHunter.World.Resources.Harvestable>();
			Assert.NotNull(corpse);
			Assert.Equal(HarvestableType.Animal, corpse.Info.HType);
			Assert.Equal(LevelID.Region_01, corpse.Info.Level);
			Assert.Null(animal.GetComponent<AnimalExtension>());
		}

		/// <summary>Level 8's grizzly, standing (it first wanders after 3 s), and a count of what it senses.</summary>
		static GameObject Grizzly(out PlayerRideCharacter player, List<GameObject> sensed)
		{
			player = Load(Level.Level_08);
			var grizzly = GameObject.Find("anml_grizzly");
			var body = grizzly.GetComponent<AnimalExtension>();
			body.PlayerSensed += () => sensed.Add(body.lastNoticedFoe);
			return grizzly;
		}

		/// <summary>Places the child, facing east (his scent, unshown, drifts where he faces).</summary>
		static void Stand(CharacterBase player, Vector3 at)
		{
			player.transform.position = new Vector3(at.x, 0.05f, at.z);
			player.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
		}

		[Fact]
		public void TheTreeParserTakesTheFirstTopElementSkipsUnknownOnesWithTheirSubtreeAndSetsPropertiesFromAttributesOfEitherCase()
		{
			Load(Level.Level_09);
			var npc = GameObject.Find("anml_bison_1").GetComponent<NpcCharacter>();
			var parser = new BTParser();
			parser.RegisterType<Sequence>("Sequence");
			parser.RegisterType<TimerDecorator>("TimerDecorator");
			parser.RegisterType<GotoNextWaypoint>("GotoNextWaypoint");
			string xml = "<Tree><Sequence name=\"Walk\"><Unknown><GotoNextWaypoint /></Unknown>"
				+ "<TimerDecorator waitTime=\"3\"><Evolution.IndianHunter.Character.NPC.AI.BehaviourTree.GotoNextWaypoint Speed=\"2\" /></TimerDecorator>"
				+ "</Sequence><Sequence name=\"Second\" /></Tree>";
			var root = parser.ParseXml(new System.Xml.XPath.XPathDocument(new System.IO.StringReader(xml)), npc);
			Assert.Equal("Walk", root.name);
			var timer = Assert.IsType<TimerDecorator>(Assert.Single(root.children));
			Assert.Equal(3f, timer.WaitTime);
			Assert.Equal(2f, Assert.IsType<GotoNextWaypoint>(Assert.Single(timer.children)).Speed);
		}

		[Fact]
		public void TheGrizzlySeesTheChildAheadHearsHimRunButNotSneakAndSmellsHimDownwindOnceTheSensesAreShown()
		{
			// Sight: standing still 15 m ahead, he is seen; 8 m behind, he is not.
			var sensed = new List<GameObject>();
			PlayerRideCharacter player;
			var grizzly = Grizzly(out player, sensed);
			Stand(player, grizzly.transform.position + grizzly.transform.forward * 15f);
			Assert.True(Booted.Until(() => sensed.Count > 0, 1));
			Assert.Equal(player.gameObject, sensed[0]);

			// Hearing: behind it he sneaks unheard, then runs and is heard (his noise over its threshold).
			sensed.Clear();
			grizzly = Grizzly(out player, sensed);
			Stand(player, grizzly.transform.position - grizzly.transform.forward * 8f);
			EngineHost.KeyState(KeyCode.LeftAlt, true);
			EngineHost.KeyState(KeyCode.UpArrow, true);
			EngineHost.Wait(1.5f);
			Assert.Equal(MovementState.Sneak, player.MovementState);
			Assert.Empty(sensed);
			EngineHost.KeyState(KeyCode.LeftAlt, false);
			bool heard = Booted.Until(() => sensed.Count > 0, 1.5f);
			EngineHost.KeyState(KeyCode.UpArrow, false);
			Assert.True(heard, "noise " + player.GetComponent<NoiseSystem>().Noise);

			// Smell: still, beside it and upwind, he is not smelled while the senses are hidden. The
			// HUD's senses button shows the view cone and the hearing and smelling perimeters; then his
			// scent drifts downwind onto its nose.
			sensed.Clear();
			grizzly = Grizzly(out player, sensed);
			Vector3 downwind = Quaternion.Euler(0f, (WindObject.GetWindDirection() + 180f) % 360f, 0f) * Vector3.forward;
			// It looks across the wind.
			grizzly.transform.rotation = Quaternion.LookRotation(Vector3.Cross(Vector3.up, downwind));
			Stand(player, grizzly.transform.position - downwind * 10f);
			var see = grizzly.GetComponent<NPCSeeSense>();
			var perimeters = new[] { see.ViewFrustumMesh.gameObject, grizzly.GetComponent<NPCHearSense>().HearSensePerimeterVisual, grizzly.GetComponent<NPCSmellSense>().SmellSensePerimeterVisual };
			EngineHost.Wait(1f);
			Assert.Empty(sensed);
			Assert.False(see.VisualizeSense);
			Assert.All(perimeters, p => Assert.False(p.activeSelf));
			LayoutUI.Click("VisSense");
			Assert.True(see.VisualizeSense);
			Assert.True(Booted.Until(() => sensed.Count > 0, 1));
			Assert.All(perimeters, p => Assert.True(p.activeSelf, p.name));
			Assert.Equal(48, see.ViewFrustumMesh.mesh.vertexCount);

			// Far off the perimeters are put away; the button hides them again.
			player.transform.position = new Vector3(90f, 0.05f, 0f);
			EngineHost.Wait(0.5f);
			LayoutUI.Click("VisSense");
			Assert.False(see.VisualizeSense);
			Assert.All(perimeters, p => Assert.False(p.activeSelf));
		}
	}
}
