/*
 * Drives whole story levels through the engine host and checks what the player meets in them: zone
 * triggers, the level quest, cutscenes, weather, ambient animals and the closing ride. Each test
 * starts from Load, which prepares the host, loads a level and hands back the player character.
 * StandIn then moves that player onto a named zone object and lets time pass so the zone can
 * react. The tests look up scene objects by name and assert on their state before and after.
 */
using System.Linq;
using Evolution;
using Evolution.Components.Character.Quests;
using Evolution.Components.Character.Quests.Conditions;
using Evolution.Components.Character.Quests.Triggers;
using Evolution.IndianHunter;
using Evolution.IndianHunter.AI;
using Evolution.IndianHunter.Character;
using Evolution.IndianHunter.Character.NPC;
using Evolution.IndianHunter.Character.Player;
using Evolution.Quests;
using Evolution.IndianHunter.World;
using Evolution.IndianHunter.World.Triggers;
using Evolution.Weather;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The world of a story level (host/WorldScenes.cs): triggers and cutscenes, sky, ambient life.</summary>
	public class WorldTests
	{
		/// <summary>The level, loaded as the level buttons load it, on the keyboard platform.</summary>
		static PlayerRideCharacter Load(Level level)
		{
			Booted.Ensure();
			// These settings are applied before the level loads so the scene starts on the
			// keyboard platform with combat mode off; the fixed seed makes random draws repeat
			// from run to run.
			Application.platform = RuntimePlatform.WindowsPlayer;
			REFACTOR_LEGACY_TODO.CombatMode = false;
			UnityEngine.Random.seed = 1;
			StateManager.LoadLevel(level);
			// A few frames are stepped so the level's objects exist before the player is looked
			// up; if no PlayerRideCharacter is present, FindObjectOfType returns null and so does
			// the cast.
			EngineHost.Step(3);
			var player = (PlayerRideCharacter)Object.FindObjectOfType(typeof(PlayerRideCharacter));
			Assert.Equal(level, StateManager.LevelStates.Level);
			return player;
		}

		/// <summary>The player stands in the named zone for the given time.</summary>
		static void StandIn(PlayerRideCharacter player, string zone, float seconds = 0.2f)
		{
			Vector3 at = GameObject.Find(zone).transform.position;
			// Only x and z come from the zone, while height is pinned to 0.05 so the player stands
			// near the ground even when the zone marker sits higher.
			player.transform.position = new Vector3(at.x, 0.05f, at.z);
			EngineHost.Wait(seconds);
		}

		[Fact]
		public void TriggersPlayMusicRaiseNoiseKeepTheSongRemoveTheTreeAndSendTheHorse()
		{
			// The stored flag for the song is cleared first, because the test later asserts the
			// event became triggered, and that only means something when it starts cleared.
			PlayerPrefs.DeleteKey("IH_EVENT_" + SingleEventContent.Level_04_Song);
			var player = Load(Level.Level_04);
			var music = GameObject.Find("MusicController").audio;
			var horse = GameObject.Find("anml_mustang");

			StandIn(player, "MusicTrigger");
			Assert.True(music.isPlaying);
			Assert.Equal("Level04_Theme", music.clip.name);
			Assert.False(music.loop);
			// Ninety seconds let the non-looping theme run out, after which the controller should
			// have switched to the looping hunt clip.
			EngineHost.Wait(90f);
			Assert.Equal("Level04_Hunt", music.clip.name);
			Assert.True(music.loop);

			StandIn(player, "WaterfallNoise", 4f);
			// After 4 s beside the waterfall the player's noise must have settled between 38 and
			// 45.
			Assert.InRange(player.GetComponent<NoiseSystem>().Noise, 38f, 45f);

			var song = GameObject.Find("SingleEventTrigger");
			StandIn(player, "SingleEventTrigger");
			Assert.True(song.audio.isPlaying);
			// The trigger is expected to remove its own component after firing while its audio
			// keeps playing, and the event is recorded in StateManager.
			Assert.Null(song.GetComponent<SingleEventTrigger>());
			Assert.True(StateManager.IsEventTriggered(SingleEventContent.Level_04_Song));

			StandIn(player, "RemoveObjectsTrigger");
			Assert.Null(GameObject.Find("FallenTree"));

			var npc = horse.GetComponent<NpcCharacter>();
			Assert.False(npc.HasPath);
			StandIn(player, "NpcActionTrigger");
			Assert.Null(GameObject.Find("npc_scout"));
			Assert.True(npc.HasPath, "the horse is sent to the gathering point");
		}

		[Fact]
		public void TheLevelQuestSwitchesTheSacredFireWhenThePlayerEntersItsZone()
		{
			var player = Load(Level.Level_04);
			var pit = GameObject.Find("SacredFirePit");
			var smoke = GameObject.Find("SacredFireSmoke").GetComponent<ParticleSystem>();
			var sparks = GameObject.Find("Sparks").GetComponent<ParticleSystem>();
			var glow = GameObject.Find("Glow").renderer;
			var offering = GameObject.Find("OfferingSpot").collider;
			// All six parts start switched off; a single OR covers them, so a failure won't say
			// which one was on.
			Assert.False(pit.renderer.enabled || pit.collider.enabled || smoke.isPlaying || sparks.isPlaying || glow.enabled || offering.enabled);

			// Level 4's quest lights the fire when the child enters its place.
			StandIn(player, "SacredFireZone");
			Assert.True(pit.renderer.enabled && pit.collider.enabled);
			Assert.True(smoke.isPlaying && sparks.isPlaying && glow.enabled);
			Assert.True(offering.enabled);
		}

		[Fact]
		public void CutSceneFliesTheCameraAndHandsItBackWhenAborted()
		{
			var player = Load(Level.Level_04);
			var camera = (CameraController)Object.FindObjectOfType(typeof(CameraController));
			var start = GameObject.Find("CutSceneCamera");

			StandIn(player, "CutSceneZone", 1f);
			Assert.Same(start.transform, camera.CutSceneCameraPosition);
			Assert.Equal(start.transform.position, camera.transform.position);
			Assert.True(start.audio.isPlaying);
			Assert.True(start.animation.IsPlaying("CamFlight"));
			Assert.False(player.InputController.enabled);

			// A tap before 3 s does not abort; one after does, and the music fades out.
			EngineHost.Tap(new Vector2(512f, 384f));
			EngineHost.Step(2);
			Assert.NotNull(camera.CutSceneCameraPosition);
			// The first tap came right after the cutscene began, so the camera stays held; 2.5 s
			// more carries past the 3 s mark, so the next tap aborts.
			EngineHost.Wait(2.5f);
			EngineHost.Tap(new Vector2(512f, 384f));
			EngineHost.Step(2);
			Assert.Null(camera.CutSceneCameraPosition);
			Assert.True(player.InputController.enabled);
			// Four seconds give the cutscene music time to fade to silence.
			EngineHost.Wait(4f);
			Assert.False(start.audio.isPlaying);
		}
		[Fact]
		public void AStormInALevelRainsAroundTheCameraAndThunderFlashes()
		{
			Load(Level.Level_07);
			var weather = GameObject.Find("Skydome").GetComponent<WeatherManager>();
			var thunder = GameObject.Find("Thunder");

			weather.SetWeatherStateTo(WeatherState.Precip.Wet, WeatherState.PrecipAmount.Storm, 1f, 15f, 0.8f);
			// The storm effect is expected as a clone parented to the main camera, so the rain
			// follows the view.
			var storm = weather.Next.ParticleSystem;
			Assert.Equal("Thunderstorm(Clone)", storm.name);
			Assert.Same(Camera.main.transform, storm.transform.parent);
			// Waiting half a second past the transition makes sure the steady state is reached
			// before the emission rate and fog density (checked to 4 decimals) are read.
			EngineHost.Wait(weather.TransitionDuration + 0.5f);
			Assert.False(weather.IsInTransition);
			Assert.True(storm.activeSelf);
			Assert.Equal(800f, storm.GetComponent<WeatherParticleSystem>().Emitter.emissionRate);
			Assert.Equal(0.02f, RenderSettings.fogDensity, 4);

			// Lightning comes at random moments, so the test allows up to 90 s for the light, then
			// 5 s more for the thunder sound.
			Assert.True(Booted.Until(() => thunder.light.enabled, 90f), "lightning");
			Assert.True(Booted.Until(() => thunder.audio.isPlaying, 5f), "thunder");
		}

		[Fact]
		public void FishSwimJumpAndLeaveByTheMouthWhileBirdsAndScenesMove()
		{
			Load(Level.Level_07);
			// Reseeding after the load fixes the fish and bird draws for this test alone.
			UnityEngine.Random.seed = 3;
			var jump = GameObject.Find("FishWaypoints/FishWaypoint1").transform.position;
			var bird = GameObject.Find("bird").transform;
			Vector3 nest = bird.position;
			var wheel = GameObject.Find("WindWheel").transform;

			float flown = 0f;
			// While waiting for a fish, the predicate also records the bird's farthest distance
			// from its start, so the bird is measured the whole time.
			System.Func<bool> fishCame = () =>
			{
				flown = Mathf.Max(flown, Vector3.Distance(nest, bird.position));
				return GameObject.Find("Fish(Clone)") != null;
			};
			Assert.True(Booted.Until(fishCame, 31f), "a fish comes from the emitter");
			var fish = GameObject.Find("Fish(Clone)");
			float highest = 0f;
			bool jumped = false, downstream = false;
			// At most 3600 steps are watched; the loop stops once the fish is destroyed, which
			// Unity's overloaded null comparison reports as null.
			for (int i = 0; i < 30 * 120 && fish != null; i++)
			{
				EngineHost.Step();
				flown = Mathf.Max(flown, Vector3.Distance(nest, bird.position));
				if (fish == null) break;
				highest = Mathf.Max(highest, fish.transform.position.y);
				jumped |= fish.animation.IsPlaying("Jump");
				// A fish counts as downstream once it is more than 4 units past the jump waypoint
				// on z; the later check also needs it to rise over 1 unit above that waypoint.
				downstream |= fish.transform.position.z > jump.z + 4f;
			}
			Assert.True(fish == null, "the fish left by the mouth");
			Assert.True(jumped && highest > jump.y + 1f, "the fish jumped " + highest);
			Assert.True(downstream);

			// The bird circles its place (its routes are random draws of its own).
			Assert.InRange(flown, 2f, 20f);
			// A nonzero yaw shows the wind wheel has turned.
			Assert.NotEqual(0f, wheel.eulerAngles.y);
		}

		[Fact]
		public void Level12EndsWithChaytonAndAkechetaRidingOff()
		{
			var player = Load(Level.Level_12);
			Assert.True(player.IsRiding);
			var fade = ((CameraController)Object.FindObjectOfType(typeof(CameraController))).FadeOutPlane;
			var chayton = GameObject.Find("npc_Chayton").transform;
			var akecheta = GameObject.Find("npc_Akecheta").transform;
			var horse = GameObject.Find("anml_mustang@readyForRidingChayton").transform;
			var hers = GameObject.Find("anml_mustang_Akecheta").transform;

			StandIn(player, "CutSceneTrigger");
			Assert.Null(GameObject.Find("CrowA"));
			Assert.Null(GameObject.Find("CrowB"));
			Assert.False(player.InputController.enabled);

			// The child takes the player's place, meets Akecheta, and both mount their horses.
			Assert.True(Booted.Until(() => chayton.parent != null && akecheta.parent != null, 30f), "both mounted");
			Assert.False(player.IsRiding);
			Assert.True(chayton.GetComponentInChildren<SkinnedMeshRenderer>().enabled);
			Assert.Same(horse.Find("Bone_Ce_Hip_Jnt"), chayton.parent);
			Assert.Same(hers.Find("Bone_Ce_Hip_Jnt"), akecheta.parent);
			// The horse's z at mounting is the base for the ride-off check, which needs it over 10
			// units further by the time the screen is fully black.
			float mountedAt = horse.position.z;

			// They ride off; the screen goes black and comes back.
			Assert.True(Booted.Until(() => fade.activeSelf && fade.renderer.material.color.a >= 1f, 15f), "black");
			Assert.True(horse.position.z > mountedAt + 10f, "Chayton rides off");
			Assert.True(Booted.Until(() => !fade.activeSelf, 10f), "faded in");
		}
	}
}
