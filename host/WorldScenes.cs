using Evolution.IndianHunter;
using Evolution.IndianHunter.AI;
using Evolution.IndianHunter.Character.NPC;
using Evolution.IndianHunter.Character.Player;
using Evolution.IndianHunter.Types;
using Evolution.IndianHunter.World;
using Evolution.IndianHunter.World.Items;
using Evolution.IndianHunter.World.Triggers;
using Evolution.Weather;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// The world of the story levels as their scene files would hold it, added once the player and
	/// camera stand (LevelScenes.Built): the precipitation prefabs and thunder of the sky dome, the
	/// fish stream, birds and scenery scripts in every level; the triggers (music, noise, a
	/// single event, removing objects, NPC actions, action-channel switches, a camera cutscene) in
	/// level 4. They stand away from the player's start. Art is left out.
	/// </summary>
	public static class WorldScenes
	{
		/// <summary>The precipitation prefabs of WeatherParticleSystems, strongest last per kind.</summary>
		static readonly string[] Precipitations = { "LightRain", "ModerateRain", "HeavyRain", "Thunderstorm", "LightSnow", "ModerateSnow", "HeavySnow", "Blizzard" };

		public static void Register()
		{
			LevelScenes.Built += Build;
			for (int i = 0; i < Precipitations.Length; i++)
			{
				int strength = i % 4 + 1;
				string name = Precipitations[i];
				EngineHost.RegisterPrefab("Prefabs/Weather/" + name, () => Precipitation(name, strength));
			}
			EngineHost.RegisterPrefab("Prefabs/Ambient/Fish", Fish);
		}

		static void Build(Level level)
		{
			Sky();
			if (level == Level.Level_07)
			{
				Thunder();
				Stream(new Vector3(60f, 0.3f, 0f));
				Birds(new Vector3(20f, 12f, 40f));
				Scenery();
			}
			if (level == Level.Level_04)
				Triggers(new Vector3(100f, 0f, 0f));
			if (level == Level.Level_12)
				EndSequence(new Vector3(0f, 0f, 30f));
		}

		#region Sky

		/// <summary>The dome's precipitation prefabs, a weather draw each minute and a shorter weather blend.</summary>
		static void Sky()
		{
			var weather = GameObject.Find("Skydome").GetComponent<WeatherManager>();
			weather.UpdateTimeInterval = 60f;
			weather.TransitionDuration = 20f;
			weather.ParticleSystems = new WeatherParticleSystems
			{
				LightRain = Load("Prefabs/Weather/LightRain"), ModerateRain = Load("Prefabs/Weather/ModerateRain"),
				HeavyRain = Load("Prefabs/Weather/HeavyRain"), Thunderstorm = Load("Prefabs/Weather/Thunderstorm"),
				LightSnow = Load("Prefabs/Weather/LightSnow"), ModerateSnow = Load("Prefabs/Weather/ModerateSnow"),
				HeavySnow = Load("Prefabs/Weather/HeavySnow"), Blizzard = Load("Prefabs/Weather/Blizzard"),
			};
		}

		/// <summary>Thunder far off: its sounds at random times, each after the flashes of its light.</summary>
		static void Thunder()
		{
			var thunder = new GameObject("Thunder", typeof(AudioSource), typeof(Light));
			thunder.SetActive(false);
			thunder.transform.position = new Vector3(0f, 80f, 150f);
			thunder.light.enabled = false;
			thunder.AddComponent<RandomThunderPlayer>();
			var sound = thunder.AddComponent<RandomSoundPlayer>();
			sound.MinimumDelay = 30f;
			sound.MaximumDelay = 90f;
			sound.Clips = new[] { new AudioClip { name = "Thunder", length = 3f } };
			thunder.SetActive(true);
		}

		/// <summary>Rain or snow: emitter, sound, and the ambient and fog tones it brings, heavier by strength.</summary>
		static GameObject Precipitation(string name, int strength)
		{
			var go = CampScenes.Root(name);
			go.AddComponent<ParticleSystem>();
			go.AddComponent<AudioSource>();
			var wps = go.AddComponent<WeatherParticleSystem>();
			wps.maxEmissionRate = 200f * strength;
			wps.maxAudioVolume = 0.25f * strength;
			float grey = 0.6f - 0.1f * strength;
			wps.ambColor = new DayNightCycleColor { Night = Color.black, DawnDusk = new Color(grey, grey * 0.9f, grey * 0.8f), Day = new Color(grey, grey, grey) };
			wps.fogColor = wps.ambColor;
			wps.fogDensity = 0.005f * strength;
			return go;
		}

		#endregion

		#region Ambient life

		/// <summary>
		/// A stream: its water (UVScroller), the fish emitter at the source, the upper fish waypoints,
		/// one a jump that lands in the zone that sends fish to the lower waypoints, and the
		/// despawner at the mouth.
		/// </summary>
		static void Stream(Vector3 source)
		{
			var water = new GameObject("StreamWater", typeof(MeshRenderer), typeof(UVScroller));
			water.transform.position = source + new Vector3(0f, -0.2f, 6f);

			var mouth = new GameObject("StreamMouth").transform;
			mouth.position = source + new Vector3(0f, 0f, 12f);

			var upper = new GameObject("FishWaypoints");
			FishPoint(upper, source + new Vector3(0.5f, 0f, 2f), 1f);
			var jump = FishPoint(upper, source + new Vector3(-0.5f, 0f, 4f), 1f);
			jump.AtAnim = "Jump";
			jump.JumpSpeed = 4f;
			jump.JumpOut = new Vector3(0f, 1.5f, 1f);
			jump.JumpIn = new Vector3(0.5f, 0f, 2.5f);

			var lower = new GameObject("FishWaypointsDownstream");
			FishPoint(lower, source + new Vector3(0f, 0f, 9f), 0f);
			FishPoint(lower, mouth.position, 0f);

			var change = Zone("FishMovementChangeZone", source + new Vector3(0f, -1f, 6.5f), new Vector3(4f, 2f, 1f)).AddComponent<FishMovementChangeZone>();
			change.NewFishWaypointParentName = lower.name;
			change.NewFishStreamTowardsTarget = mouth;
			Zone("FishDespawner", mouth.position + new Vector3(0f, -1f, 0f), new Vector3(4f, 2f, 1f)).AddComponent<FishDespawner>();

			var emitter = Place(new GameObject("FishEmitter"), source).AddComponent<FishEmitter>();
			emitter.FishPrefab = Load("Prefabs/Ambient/Fish");
			emitter.CooldownForNextEmit = 30f;
			emitter.SetStreamFloatsTowards = mouth;
			emitter.SetFishWaypointsParentObjName = upper.name;
		}

		static FishWaypoint FishPoint(GameObject parent, Vector3 position, float stay)
		{
			var point = CampScenes.Child(parent, "FishWaypoint" + parent.transform.childCount, typeof(FishWaypoint)).GetComponent<FishWaypoint>();
			point.transform.position = position;
			point.ReachedAtDistance = 0.3f;
			point.StayTime = stay;
			return point;
		}

		/// <summary>A fish: its hit collider, the swim and jump clips and its AI.</summary>
		static GameObject Fish()
		{
			var fish = CampScenes.Root("Fish");
			fish.AddComponent<SphereCollider>().radius = 0.2f;
			var anim = fish.AddComponent<Animation>();
			foreach (string clip in new[] { "Swim", "Jump" })
				anim.AddClip(new AnimationClip { name = clip, length = 1f }, clip);
			fish.AddComponent<FishAI>();
			return fish;
		}

		/// <summary>Birds circling above a point: BirdAI flies the bird (controller, flap and glide clips).</summary>
		static void Birds(Vector3 centre)
		{
			var flock = new GameObject("Birds");
			flock.SetActive(false);
			flock.transform.position = centre;
			var bird = CampScenes.Child(flock, "bird", typeof(CharacterController), typeof(Animation));
			bird.transform.localPosition = Vector3.zero;
			var controller = bird.GetComponent<CharacterController>();
			controller.radius = 0.2f;
			controller.height = 0.4f;
			foreach (string clip in new[] { "strongfly", "slide" })
				bird.animation.AddClip(new AnimationClip { name = clip, length = 1f }, clip);
			flock.AddComponent<BirdAI>().Bird = bird;
			flock.SetActive(true);
		}

		/// <summary>
		/// The scenery scripts: a turning wind wheel and prayer wheel, butterflies and a tumbleweed
		/// (the stand-in's bodies have no ground contact, so it drifts without gravity).
		/// </summary>
		static void Scenery()
		{
			Place(new GameObject("WindWheel", typeof(rotate_y)), new Vector3(-12f, 3f, 12f));
			Place(new GameObject("PrayerWheel", typeof(rotate_this)), new Vector3(-14f, 1f, 12f));
			for (int i = 0; i < 2; i++)
				Place(new GameObject("Butterfly" + i, typeof(butterfly_fly)), new Vector3(-10f + i, 1f, 20f));
			var weed = Place(new GameObject("Tumbleweed", typeof(Rigidbody)), new Vector3(-20f, 0.5f, 30f));
			weed.rigidbody.useGravity = false;
			weed.AddComponent<random_force_tumbleweed>();
		}

		#endregion

		#region Triggers

		/// <summary>
		/// Level 4's triggers in a row along z: music, a waterfall's noise, the song (a single
		/// event), a fallen tree removed on entry, the horses sent to a gathering point, the sacred
		/// fire switched by its zone (TRIGGERS) through the level's quests, and a camera cutscene.
		/// </summary>
		static void Triggers(Vector3 at)
		{
			var music = new GameObject("MusicController", typeof(AudioSource));
			music.transform.position = at;
			music.AddComponent<MusicController>().MusicTracks = new[]
			{
				new AudioClip { name = "Level04_Theme", length = 90f },
				new AudioClip { name = "Level04_Hunt", length = 60f },
			};
			var musicTrigger = Zone("MusicTrigger", at, new Vector3(8f, 4f, 8f)).AddComponent<MusicTrigger>();
			musicTrigger.MusicControllerObject = music;
			musicTrigger.StartNextOnEnd = true;

			var noise = Zone("WaterfallNoise", at + new Vector3(0f, 0f, 20f), new Vector3(8f, 4f, 8f)).AddComponent<NoiseTrigger>();
			noise.NoiseInDecibel = 40f;

			var song = Zone("SingleEventTrigger", at + new Vector3(0f, 0f, 40f), new Vector3(8f, 4f, 8f));
			song.AddComponent<AudioSource>().clip = new AudioClip { name = "Level_04_Song", length = 30f };
			var single = song.AddComponent<SingleEventTrigger>();
			single.EventType = SingleEventType.Music;
			single.EventContent = SingleEventContent.Level_04_Song;

			var tree = new GameObject("FallenTree", typeof(MeshRenderer), typeof(BoxCollider));
			tree.transform.position = at + new Vector3(0f, 0.5f, 64f);
			tree.GetComponent<BoxCollider>().size = new Vector3(8f, 1f, 1f);
			var remove = Zone("RemoveObjectsTrigger", at + new Vector3(0f, 0f, 60f), new Vector3(8f, 4f, 4f)).AddComponent<RemoveObjectsTrigger>();
			remove.ObjectsToRemove = new[] { tree };

			var gathering = new GameObject("HorseGatheringPoint");
			gathering.transform.position = at + new Vector3(-20f, 0f, 80f);
			var scout = new GameObject("npc_scout", typeof(CharacterController)) { tag = "Humans" };
			scout.transform.position = at + new Vector3(6f, 0f, 84f);
			var npcs = Zone("NpcActionTrigger", at + new Vector3(0f, 0f, 80f), new Vector3(8f, 4f, 8f)).AddComponent<NpcActionTrigger>();
			npcs.NPCs = new[] { GameObject.Find("anml_mustang"), scout };
			npcs.Target = gathering;

			SacredFire(at + new Vector3(0f, 0f, 100f));
			CutScene(at + new Vector3(0f, 0f, 120f));
		}

		/// <summary>
		/// The sacred fire: its zone reports on TRIGGERS; the fire pit (GAMEOBJECTS), its smoke
		/// (PARTICLES, Started/Stopped), its sparks and glow (PARTICLES, Paused/Continued) and the
		/// offering spot's trigger (TRIGGERCOMPONENTS) are switched by actions named "SacredFire".
		/// </summary>
		static void SacredFire(Vector3 at)
		{
			Zone("SacredFireZone", at, new Vector3(8f, 4f, 8f)).AddComponent<TriggerActionSender>();

			var pit = new GameObject("SacredFirePit", typeof(MeshRenderer), typeof(BoxCollider));
			pit.transform.position = at + new Vector3(0f, 0f, 6f);
			pit.renderer.enabled = false;
			pit.collider.enabled = false;
			pit.AddComponent<GameObjectActionReceiver>().ActionName = "SacredFire";

			var smoke = Place(new GameObject("SacredFireSmoke"), at + new Vector3(0f, 2f, 6f));
			smoke.AddComponent<ParticleEmitterActionReceiver>().ActionName = "SacredFire";

			var sparks = new GameObject("SacredFireSparks");
			sparks.SetActive(false);
			sparks.transform.position = at + new Vector3(0f, 1f, 6f);
			CampScenes.Child(sparks, "Sparks", typeof(ParticleSystem));
			CampScenes.Child(sparks, "Glow", typeof(MeshRenderer));
			sparks.AddComponent<GameObjectActionReciever>().ActionName = "SacredFire";
			sparks.SetActive(true);

			Zone("OfferingSpot", at + new Vector3(4f, 0f, 6f), new Vector3(2f, 2f, 2f))
				.AddComponent<TriggerComponentActionReceiver>().ActionName = "SacredFire";
		}

		/// <summary>
		/// A camera flight over the fire: the start point flies its "CamFlight" clip with its music,
		/// the camera looks at the target; the dialogue UI's camera (tagged UI-Camera) is off.
		/// </summary>
		static void CutScene(Vector3 at)
		{
			if (GameObject.FindGameObjectWithTag("UI-Camera") == null)
				new GameObject("UICamera", typeof(Camera)) { tag = "UI-Camera" }.camera.enabled = false;

			var start = new GameObject("CutSceneCamera", typeof(AudioSource), typeof(Animation));
			start.transform.position = at + new Vector3(10f, 8f, -10f);
			start.audio.clip = new AudioClip { name = "CutSceneMusic", length = 10f };
			start.animation.AddClip(new AnimationClip { name = "CamFlight", length = 6f }, "CamFlight");
			var target = new GameObject("CutSceneTarget");
			target.transform.position = at + new Vector3(0f, 1f, -14f);

			var cut = Zone("CutSceneZone", at, new Vector3(8f, 4f, 8f)).AddComponent<CutSceneController>();
			cut.CameraPositionStart = start;
			cut.CutSceneTarget = target;
			cut.LookAtTarget = true;
		}

		#endregion

		#region Level 12 end sequence

		/// <summary>
		/// Level 12's end: at the trigger the player gets off Chayton's horse; the child (an NPC
		/// hidden till then) takes the player's place, walks to Akecheta, they embrace, walk to
		/// their horses (hers has followed the player), mount and ride off. The crows that followed
		/// are removed.
		/// </summary>
		static void EndSequence(Vector3 at)
		{
			var player = GameObject.Find("char_child_Riding").GetComponent<PlayerRideCharacter>();
			GameObject chaytonsHorse = player.ObjectToMountOn;
			chaytonsHorse.AddComponent<RidingAnimationController>();
			var hersHorse = LevelScenes.BuildHorse("anml_mustang_Akecheta", new Vector3(-4f, 0.05f, -4f));
			hersHorse.AddComponent<RidingAnimationController>();
			hersHorse.GetComponent<HorseExtension>().ShouldFollowPlayerInLevel12 = true;

			var child = EndNpc("npc_Chayton", Evolution.IndianHunter.NPC.Hunter, new Vector3(0f, 0.05f, -60f), chaytonsHorse);
			foreach (var mesh in child.GetComponentsInChildren<SkinnedMeshRenderer>())
				mesh.enabled = false;
			var akecheta = EndNpc("npc_Akecheta", Evolution.IndianHunter.NPC.Akecheta, at + new Vector3(0f, 0.05f, 16f), hersHorse);

			var chayton = child.GetComponent<CutSceneExtension>();
			chayton.AkechetaNPC = akecheta.gameObject;
			chayton.ChaytonWaypoint_WalkTo_1 = EndPoint("ChaytonWaypoint_WalkTo_1", at + new Vector3(0f, 0f, 8f));
			chayton.AkechetaWaypoint_WalkTo_1 = EndPoint("AkechetaWaypoint_WalkTo_1", at + new Vector3(0f, 0f, 10f));
			chayton.ChaytonHorse_WalkTo = EndPoint("ChaytonHorse_WalkTo", at + new Vector3(4f, 0.05f, 12f));
			chayton.AkechetaHorse_WalkTo = EndPoint("AkechetaHorse_WalkTo", at + new Vector3(-4f, 0.05f, 12f));
			chayton.ChaytonWaypoint_WalkTo_2 = EndPoint("ChaytonWaypoint_WalkTo_2", at + new Vector3(2f, 0f, 10f));
			chayton.AkechetaWaypoint_WalkTo_2 = EndPoint("AkechetaWaypoint_WalkTo_2", at + new Vector3(-2f, 0f, 10f));
			chayton.ChaytonWaypoint_RideTo_1 = EndPoint("ChaytonWaypoint_RideTo_1", at + new Vector3(10f, 0f, 120f));
			chayton.AkechetaWaypoint_RideTo = EndPoint("AkechetaWaypoint_RideTo", at + new Vector3(6f, 0f, 120f));
			chayton.CameraPosition = Place(new GameObject("EndCameraPosition"), at + new Vector3(8f, 3f, 4f));

			player.HorseToFollowInLevel12 = new[] { hersHorse };
			player.ChildNPC = child.gameObject;
			player.CameraPosition = Place(new GameObject("UnmountCameraPosition"), at + new Vector3(6f, 4f, -6f));
			player.FollowHorsePosition = Place(new GameObject("FollowHorsePosition"), at + new Vector3(-4f, 0.05f, -2f));
			player.ObjectMountPoint = chaytonsHorse.transform.Find("MountPoint").gameObject;
			player.CrowAToHide = Place(new GameObject("CrowA"), new Vector3(-2f, 0f, -6f));
			player.CrowBToHide = Place(new GameObject("CrowB"), new Vector3(2f, 0f, -6f));

			Zone("CutSceneTrigger", at, new Vector3(12f, 4f, 2f)).AddComponent<CutSceneTrigger>();
		}

		/// <summary>
		/// A rider of the end: NPC without a behaviour tree, its clips (walk, embrace, mount, ride),
		/// mesh and camera target; the horse it mounts at the end.
		/// </summary>
		static NpcCharacter EndNpc(string name, Evolution.IndianHunter.NPC type, Vector3 position, GameObject horse)
		{
			var go = new GameObject(name) { tag = "Humans" };
			go.SetActive(false);
			go.transform.position = position;
			var cc = go.AddComponent<CharacterController>();
			cc.height = 1.6f;
			cc.radius = 0.3f;
			cc.center = new Vector3(0f, 0.8f, 0f);
			var anim = go.AddComponent<Animation>();
			foreach (string clip in new[] { "Idle", "Walk", "Run", "embrace", "mount_horse", "Riding", "RidingIdle" })
				anim.AddClip(new AnimationClip { name = clip, length = 1.5f }, clip);
			CampScenes.Child(go, "mesh", typeof(SkinnedMeshRenderer));
			CampScenes.Child(go, "CamTarget").transform.localPosition = new Vector3(0f, 1.4f, 0f);
			var npc = go.AddComponent<NpcCharacter>();
			npc.NpcType = type;
			npc.BehaviourTreeIdentifier = "";
			npc.Items = new IH_ItemType[0];
			npc.Prefabs = new GameObject[0];
			var cut = go.AddComponent<CutSceneExtension>();
			cut.AttendiveAnimations.Add(ClipHolder(go, "EmbraceAnimation", "embrace"));
			cut.Level6MountAnimation = ClipHolder(go, "MountAnimation", "mount_horse");
			cut.Level6Horse = horse;
			cut.Level6HorseBody = horse.transform.Find("Bone_Ce_Hip_Jnt").gameObject;
			cut.Level6HorseMountPoint = horse.transform.Find("MountPoint").gameObject;
			go.SetActive(true);
			return npc;
		}

		static Animation ClipHolder(GameObject parent, string name, string clip)
		{
			var anim = CampScenes.Child(parent, name, typeof(Animation)).GetComponent<Animation>();
			anim.clip = new AnimationClip { name = clip, length = 1.5f };
			anim.AddClip(anim.clip, clip);
			return anim;
		}

		static GameObject EndPoint(string name, Vector3 position)
		{
			return Place(new GameObject(name, typeof(NpcLevel12BisonWaypoint)), position);
		}

		#endregion

		/// <summary>A trigger box of the given size.</summary>
		static GameObject Zone(string name, Vector3 position, Vector3 size)
		{
			var zone = new GameObject(name, typeof(BoxCollider));
			zone.transform.position = position + new Vector3(0f, size.y * 0.5f, 0f);
			var box = zone.GetComponent<BoxCollider>();
			box.size = size;
			box.isTrigger = true;
			return zone;
		}

		static GameObject Place(GameObject go, Vector3 position)
		{
			go.transform.position = position;
			return go;
		}

		static GameObject Load(string path)
		{
			return CampScenes.Load(path);
		}
	}
}
