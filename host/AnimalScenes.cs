using System;
using System.Collections.Generic;
using Evolution.IndianHunter;
using Evolution.IndianHunter.Character.NPC;
using Evolution.IndianHunter.Types;
using UnityEngine;
using AnimalType = Evolution.IndianHunter.AnimalType;

namespace Host
{
	/// <summary>
	/// The animals and people of the story levels as their scene files would hold them: NPCs with
	/// their real classes, waypoints, body-part hit colliders and senses, added once the level's
	/// player and camera stand; and the animal prefabs the regions' spawn points load. Art is left
	/// out.
	/// </summary>
	public static class AnimalScenes
	{
		public static void Register()
		{
			LevelScenes.Built += Build;
			EngineHost.RegisterPrefab("Prefabs/Animals/Vulture", () => CampScenes.Root("Vulture"));
			EngineHost.RegisterPrefab("Prefabs/Animals/Weidenring", Ring);
			// What ResourceSpawnPoint.Spawn(AnimalType) instantiates in the regions.
			foreach (AnimalType type in Enum.GetValues(typeof(AnimalType)))
			{
				AnimalType t = type;
				EngineHost.RegisterPrefab("Prefabs/SpawnManagerPrefabs/anml_" + t + "_spawnable", () => Spawnable(t));
			}
		}

		static void Build(Level level)
		{
			// Dead animals call their vultures from here.
			var vultures = new GameObject("*VultureEmitter").AddComponent<VultureEmitter>();
			vultures.VulturePrefab = CampScenes.Load("Prefabs/Animals/Vulture");
			vultures.transform.position = new Vector3(0f, 40f, 0f);

			if (level == Level.Level_01)
				Akecheta(new Vector3(4f, 0.05f, 3f));
			else if (level == Level.Level_09)
			{
				// A bison herd wandering between the prairie's waypoints behind the child ("Bison" tree, one group board).
				Waypoints("BisonWaypoint", new Vector3(0f, 0f, -70f), 20f, 5);
				for (int i = 0; i < 4; i++)
					Animal("anml_bison_" + (i + 1), AnimalType.BisonMale, 20, "Bison", "Level09Bisons", "BisonWaypoint", new Vector3(i * 3f - 4.5f, 0.05f, -62f), i == 0);
			}
			else if (level == Level.Level_08)
			{
				// A grizzly in the valley ahead: it follows a foe it notices and strikes ("Grizzly" tree).
				Waypoints("GrizzlyWaypoint", new Vector3(0f, 0f, 75f), 15f, 4);
				Animal("anml_grizzly", AnimalType.GrizzlyMale, 30, "Grizzly", "Level08Grizzly", "GrizzlyWaypoint", new Vector3(0f, 0.05f, 70f), true);
			}
		}

		/// <summary>Waypoints with the tag the animals gather them by, evenly on a circle.</summary>
		static void Waypoints(string tag, Vector3 centre, float radius, int count)
		{
			for (int i = 0; i < count; i++)
			{
				var wp = new GameObject(tag + (i + 1)) { tag = tag };
				float a = i * Mathf.PI * 2f / count;
				wp.transform.position = centre + new Vector3(Mathf.Cos(a), 0f, Mathf.Sin(a)) * radius;
				wp.AddComponent<BisonWaypoint>().MaxDistance = 3f;
			}
		}

		/// <summary>
		/// An animal driven by a behaviour tree, as a scene holds it: the NPC (its sheet and team from
		/// NpcType), its body with its life, the herd's group and waypoint tag, the body parts a weapon
		/// hits, and its three senses with their perimeters. One animal of a level carries the nose
		/// the smell ray looks for.
		/// </summary>
		static GameObject Animal(string name, AnimalType type, int life, string tree, string group, string waypointTag, Vector3 position, bool nose)
		{
			var go = CampScenes.Root(name);
			go.transform.position = position;
			Beast(go, type, tree, group, nose);
			var body = go.GetComponent<AnimalExtension>();
			body.Lifepoints = body.OriginalLifepoints = life;
			body.WayPointTagName = waypointTag;
			go.SetActive(true);
			return go;
		}

		/// <summary>The animals that follow and strike a foe; the others flee in herds.</summary>
		static readonly AnimalType[] Predators = { AnimalType.GrizzlyMale, AnimalType.GrizzlyFemale, AnimalType.Coyote, AnimalType.Cougar, AnimalType.Wolf, AnimalType.Wolverine, AnimalType.BlackBear };

		/// <summary>The region animal as a prefab (a tree by its kind): waypoints come from the spawn point.</summary>
		static GameObject Spawnable(AnimalType type)
		{
			var go = CampScenes.Root("anml_" + type + "_spawnable");
			Beast(go, type, Array.IndexOf(Predators, type) >= 0 ? "Grizzly" : "Bison", "Region" + type, false);
			return go;
		}

		/// <summary>What every tree-driven animal holds, its scene or prefab not yet awake.</summary>
		static void Beast(GameObject go, AnimalType type, string tree, string group, bool nose)
		{
			Body(go, 1.4f, 0.7f);
			Clips(go, "IdleA", "IdleB", "Walk", "Run", "Die", "Injured", "Attack");
			var npc = go.AddComponent<NpcCharacter>();
			npc.NpcType = Evolution.IndianHunter.NPC.Animal;
			npc.AnimalType = type;
			npc.BehaviourTreeIdentifier = tree;
			npc.Items = new IH_ItemType[0];
			npc.Prefabs = new GameObject[0];
			var body = go.AddComponent<AnimalExtension>();
			body.GroupIdentifier = group;
			HitZones(go, body, 1.4f);
			Senses(go, body.CollisionBodyPartsHead[0], nose);
		}

		/// <summary>
		/// Akecheta, the level-1 teacher: a human (friendly fire), quest AI (no tree), the willow ring
		/// for his right hand and the clips his quest work plays.
		/// </summary>
		static GameObject Akecheta(Vector3 position)
		{
			var go = CampScenes.Root("Akecheta");
			go.tag = "Humans";
			go.transform.position = position;
			Body(go, 1.7f, 0.35f);
			Clips(go, "IdleA", "Walk", "Run", "Die", "Injured", "ringthrow", "Cheer");
			foreach (var bone in new[] { "Bone_Lf_Hand_Att", "Bone_Rt_Hand_Att" })
			{
				var b = new GameObject(bone);
				b.transform.parent = go.transform;
				b.transform.localPosition = new Vector3(bone.StartsWith("Bone_Lf") ? -0.3f : 0.3f, 1.3f, 0.2f);
			}
			var npc = go.AddComponent<NpcCharacter>();
			npc.NpcType = Evolution.IndianHunter.NPC.Akecheta;
			npc.BehaviourTreeIdentifier = "";
			npc.Items = new[] { IH_ItemType.IH_LEVEL_01_WEIDENRING };
			npc.Prefabs = new[] { CampScenes.Load("Prefabs/Animals/Weidenring") };
			var body = go.AddComponent<AkechetaExtension>();
			HitZones(go, body, 1.7f);
			go.SetActive(true);
			return go;
		}

		/// <summary>The willow ring Akecheta throws: a body the throw pushes.</summary>
		static GameObject Ring()
		{
			var go = CampScenes.Root("Weidenring");
			go.AddComponent<Rigidbody>();
			// A trigger: a spear in flight through it scores (Weidenring.OnTriggerEnter).
			var ring = go.AddComponent<SphereCollider>();
			ring.radius = 0.3f;
			ring.isTrigger = true;
			return go;
		}

		/// <summary>The controller capsule, avoidance and legacy animation of a walking NPC.</summary>
		static void Body(GameObject go, float height, float radius)
		{
			var cc = go.AddComponent<CharacterController>();
			cc.height = height;
			cc.radius = radius;
			cc.center = new Vector3(0f, height / 2f, 0f);
			go.AddComponent<Animation>();
			go.AddComponent<AudioSource>();
			go.AddComponent<LocalAvoidance>();
		}

		static void Clips(GameObject go, params string[] clips)
		{
			var anim = go.GetComponent<Animation>();
			foreach (string clip in clips)
				anim.AddClip(new AnimationClip { name = clip, length = 1f }, clip);
		}

		/// <summary>
		/// Head, chest and the rest (legs and flanks): trigger colliders on the body-part layer whose
		/// detector hands a weapon's hit to the NPC.
		/// </summary>
		static void HitZones(GameObject go, NPCBaseWithBodyParts body, float height)
		{
			body.CollisionBodyPartsHead = new List<GameObject> { Part(go, "Head", new Vector3(0f, height * 0.85f, 0.9f), new Vector3(0.5f, 0.5f, 0.5f)) };
			body.CollisionBodyPartsChest = new List<GameObject> { Part(go, "Chest", new Vector3(0f, height * 0.6f, 0.3f), new Vector3(1f, 0.7f, 0.8f)) };
			body.CollisionBodyPartsRest = new List<GameObject> { Part(go, "Rest", new Vector3(0f, height * 0.3f, -0.4f), new Vector3(1f, 0.6f, 1.2f)) };
		}

		static GameObject Part(GameObject go, string name, Vector3 at, Vector3 size)
		{
			var part = new GameObject(name, typeof(BoxCollider), typeof(BodyPartHitDetector_new));
			part.layer = LayerMask.NameToLayer("NPCBodyPart");
			part.transform.parent = go.transform;
			part.transform.localPosition = at;
			var box = part.GetComponent<BoxCollider>();
			box.size = size;
			box.isTrigger = true;
			return part;
		}

		/// <summary>
		/// Sight from the head (its view runs along the head's up axis, turned to look ahead), hearing
		/// and smell, each with its perimeter (the view cone's mesh); the nose the smell ray hits.
		/// </summary>
		static void Senses(GameObject go, GameObject head, bool nose)
		{
			var look = new GameObject("HeadView");
			look.transform.parent = head.transform;
			look.transform.localPosition = Vector3.zero;
			look.transform.localRotation = Quaternion.Euler(90f, 0f, 0f);
			// The foe lists are the inspector's (empty) lists, filled when the senses start.
			var see = go.AddComponent<NPCSeeSense>();
			see.Foes = new List<GameObject>();
			see.NPCHead = look;
			see.ViewFrustumMesh = Perimeter(go, "ViewFrustum").AddComponent<MeshFilter>();
			var hear = go.AddComponent<NPCHearSense>();
			hear.Foes = new List<GameObject>();
			hear.HearingThreshold = 8f;
			hear.HearSensePerimeterVisual = Perimeter(go, "HearPerimeter");
			var smell = go.AddComponent<NPCSmellSense>();
			smell.Foes = new List<GameObject>();
			smell.SmellSensePerimeterVisual = Perimeter(go, "SmellPerimeter");
			if (nose)
			{
				var n = new GameObject("SmellSenseNoseCollider", typeof(BoxCollider));
				n.transform.parent = head.transform;
				n.transform.localPosition = Vector3.zero;
				n.GetComponent<BoxCollider>().size = new Vector3(2f, 3f, 2f);
				n.GetComponent<BoxCollider>().isTrigger = true;
			}
		}

		static GameObject Perimeter(GameObject go, string name)
		{
			var p = new GameObject(name, typeof(MeshRenderer));
			p.transform.parent = go.transform;
			p.transform.localPosition = Vector3.zero;
			return p;
		}
	}
}
