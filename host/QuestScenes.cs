using Evolution;
using Evolution.IndianHunter;
using Evolution.IndianHunter.Character.NPC;
using Evolution.IndianHunter.World;
using Evolution.IndianHunter.World.Items;
using Evolution.Quests;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// What a story level's file holds for its quest (QuestLibrary): the trigger zones its steps
	/// name, level 1's practice target, the tracks, pickups and info items along the way, and the
	/// spirit animal that guides to the quest's places.
	/// </summary>
	public static class QuestScenes
	{
		public static void Register()
		{
			LevelScenes.Built += Build;
			EngineHost.RegisterPrefab("Prefabs/SpiritAnimal", SpiritAnimal);
			EngineHost.RegisterPrefab("Prefabs/InfoBox", () =>
			{
				var box = CampScenes.Root("InfoBox");
				box.AddComponent<BoxCollider>().size = new Vector3(1f, 1f, 0.1f);
				box.AddComponent<MeshRenderer>().material = new Material { name = "InfoBox" };
				return box;
			});
		}

		static void Build(Level level)
		{
			// The info box every InfoItem floats (a prefab field of the scene's IHData).
			if (IHData.Instance.InfoPrefab == null)
				IHData.Instance.InfoPrefab = (GameObject)Resources.Load("Prefabs/InfoBox", typeof(GameObject));
			var effect = new GameObject("anml_spirit_enter_effect", typeof(Animation));
			effect.animation.clip = new AnimationClip { name = "spirit_enter_effect", length = 1f };

			// The items lie under one holder, apart from what the player throws and drops.
			var items = new GameObject("Items").transform;
			string quest = "IH_" + level.LevelID.ToString().ToUpper();
			if (level == Level.Level_01)
			{
				Zone(quest + "_RANGE", new Vector3(0f, 1.5f, 12f));
				Darthboard(new Vector3(0f, 1.5f, 25f));
				Info(IH_ItemType.IH_LEVEL_01_SHOOTTARGET, new Vector3(3f, 0f, 22f), items);
				// Akecheta's place beside the range (outside its zone) and where he throws the ring to.
				new GameObject("IH_LEVEL_01_RING_PLACE").transform.position = new Vector3(6f, 0f, 16f);
				new GameObject("IH_LEVEL_01_RING_TARGET").transform.position = new Vector3(6f, 0f, 30f);
			}
			else
			{
				Zone(quest + "_TRACKS", new Vector3(0f, 1.5f, 12f));
				Zone(quest + "_END", new Vector3(0f, 1.5f, -15f));
				// Tracks on the way (track points), a spare trail to pick up (misc points).
				Pickup<WalkByPickupItem>("Tracks", IH_ItemType.IH_LEVEL_03_BISON_TRACK, new Vector3(0f, 0.5f, 6f), items).Points = 20;
				Pickup<PickupItem>("Trail", IH_ItemType.TRAIL, new Vector3(-2f, 0.3f, 3f), items).Points = 25;
				// Levels 5 and 7: the parts the waterbag and the bow are built from, on the way.
				if (level == Level.Level_05 || level == Level.Level_07)
				{
					var parts = ItemLibrary.GetItem(level == Level.Level_05 ? IH_ItemType.ITEM_WATERBAG : IH_ItemType.IH_LEVEL_07_BOW).BuildItemResources;
					for (int i = 0; i < parts.Count; i++)
						Pickup<WalkByPickupItem>("Part" + i, ItemLibrary.GetType(parts[i].Item).Value, new Vector3(0f, 0.5f, -2f - i), items);
				}
			}

			// In a scene file the places stand before the player wakes and its quests look them up;
			// here they come after, so they are looked up again.
			var player = (Evolution.IndianHunter.Character.CharacterBase)EvoApplication.PlayerCharacter;
			foreach (Quest q in player.Quests) Locate(q);
		}

		static void Locate(Quest quest)
		{
			if (quest.Info.Location != null)
				for (int i = 0; i < quest.Info.Location.Length; i++)
					quest.Info.LocationObject[i] = GameObject.Find(quest.Info.Location[i]);
			foreach (Quest child in quest.Childs) Locate(child);
		}

		/// <summary>A trigger zone above the ground that sends its name on TRIGGERS when entered.</summary>
		static GameObject Zone(string name, Vector3 position)
		{
			var zone = new GameObject(name, typeof(BoxCollider));
			zone.transform.position = position;
			var box = zone.GetComponent<BoxCollider>();
			box.isTrigger = true;
			box.size = new Vector3(8f, 2f, 4f);
			zone.AddComponent<TriggerActionSender>();
			return zone;
		}

		/// <summary>Level 1's target, an obstacle a throw sticks in: it scores while the quest's LEVEL_01_TARGET is on.</summary>
		static void Darthboard(Vector3 position)
		{
			var board = new GameObject("Darthboard", typeof(BoxCollider)) { layer = LayerMask.NameToLayer("Obstacle") };
			board.SetActive(false);
			board.transform.position = position;
			board.GetComponent<BoxCollider>().size = new Vector3(1.2f, 1.2f, 0.2f);
			var target = new GameObject("Target", typeof(MeshRenderer));
			target.renderer.sharedMaterial = new Material { name = "Darthboard", shader = Shader.Find("Diffuse") };
			target.transform.parent = board.transform;
			target.transform.localPosition = Vector3.zero;
			var darthboard = board.AddComponent<Darthboard>();
			darthboard.ActionName = "LEVEL_01_TARGET";
			darthboard.Target = target;
			board.SetActive(true);
		}

		static T Pickup<T>(string name, IH_ItemType type, Vector3 position, Transform holder) where T : Component
		{
			var item = new GameObject(name, typeof(SphereCollider));
			item.SetActive(false);
			item.transform.parent = holder;
			item.transform.position = position;
			var sphere = item.GetComponent<SphereCollider>();
			sphere.isTrigger = true;
			sphere.radius = 0.5f;
			item.AddComponent<ItemTypeInfo>().ItemType = type;
			var pickup = item.AddComponent<T>();
			item.SetActive(true);
			return pickup;
		}

		static void Info(IH_ItemType type, Vector3 position, Transform holder)
		{
			var item = new GameObject(type.ToString());
			item.SetActive(false);
			item.transform.parent = holder;
			item.transform.position = position;
			item.AddComponent<ItemTypeInfo>().ItemType = type;
			item.AddComponent<InfoItem>();
			item.SetActive(true);
		}

		/// <summary>The spirit animal: an NPC (quest AI, nothing to do) with its sounds and enter clip.</summary>
		static GameObject SpiritAnimal()
		{
			var animal = CampScenes.Root("SpiritAnimal");
			var cc = animal.AddComponent<CharacterController>();
			cc.height = 1f;
			cc.radius = 0.4f;
			cc.center = new Vector3(0f, 0.5f, 0f);
			var clip = new AnimationClip { name = "Spirit_Enter", length = 1f };
			animal.AddComponent<Animation>().AddClip(clip, clip.name);
			var npc = animal.AddComponent<NpcCharacter>();
			npc.NpcType = Evolution.IndianHunter.NPC.Animal;
			npc.BehaviourTreeIdentifier = "";
			npc.Items = new IH_ItemType[0];
			npc.Prefabs = new GameObject[0];
			animal.AddComponent<LocalAvoidance>();
			var guide = animal.AddComponent<SpiritAnimalBehaviour>();
			guide.SpawnSound = new AudioClip { name = "SpiritSpawn" };
			guide.RunSound = new AudioClip { name = "SpiritRun" };
			new GameObject("Body", typeof(SkinnedMeshRenderer)).transform.parent = animal.transform;
			return animal;
		}
	}
}
