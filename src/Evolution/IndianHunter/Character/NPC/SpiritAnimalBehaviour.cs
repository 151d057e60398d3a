/*
 * Guides the player toward the nearest active quest with a spirit animal that stays hidden far
 * below the world until needed. Start gathers every quest in the quest tree that has a location
 * and hides the animal. Guide picks the closest location object of an active quest, places the
 * animal in front of the player and asks the NPC for a path. The seeker's path callback then
 * either shows the animal and lets it run until it is near the target or its lifetime ends, or
 * hides it again. In both cases it reports the outcome to HandleGuideSuccessfull subscribers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Evolution;
using Evolution.Common;
using Evolution.Quests;
using Pathfinding;


namespace Evolution.IndianHunter.Character.NPC
{
    [RequireComponent(typeof(AudioSource))]
	public class SpiritAnimalBehaviour : MonoBehaviour
	{
		public AudioClip SpawnSound;
		public AudioClip RunSound;
		
		/// <summary>
		/// Distance to the target at which the run ends, and seconds the run may last. With 5 and
		/// 8, the animal vanishes on whichever comes first.
		/// </summary>
		public float DespawnDistance = 5;
		public float LifeTime = 8;
		
		bool PathIsValid = true;
		
		CharacterBase player;
		NpcCharacter character;
		QuestManager questManager;
		
		GameObject activeWaypoint;
		
		List<Quest> VisibleQuests;
		Vector3 target;
		
		
		#region Events
		
		/// <summary>
		/// Raised from HandlePathCallback with true when a path was found and false on a path
		/// error.
		/// </summary>
		private System.Action<bool> _GuideSuccessfull;
		public event System.Action<bool> HandleGuideSuccessfull
		{
		    add { _GuideSuccessfull += value; }
		    remove { _GuideSuccessfull -= value; }
		}
		#endregion
		
		bool GuidedSuccessfull;
		
		Vector3 nearestVertex;
		AudioSource source;
		
		void Awake()
		{
			
		}
	
		void Start()
		{
			player = EvoApplication.PlayerCharacter as CharacterBase;
			character = GetComponent<NpcCharacter>();
			questManager = player.Quests;
			
			source = GetComponent<AudioSource>();
			// Every path this seeker reports goes through HandlePathCallback, not just the ones
			// Guide asks for.
			character._Seeker.pathCallback += HandlePathCallback;
					
			VisibleQuests = new List<Quest>();
			
			
			foreach (Quest item in questManager) 
			{
				if(item.Info.Location != null){
					VisibleQuests.Add(item);
				}
				GetChildren(item);
			}
			
			// Lets the animal pass through the player.
			Physics.IgnoreCollision(collider, player.transform.collider);		
			// The animal starts out hidden until Guide is called.
			Despawn();
		}
		
		/// <summary>
		/// Walks the whole subtree depth-first; a child is visited even when its parent has no
		/// location.
		/// </summary>
		private void GetChildren(Quest quest)
		{
			foreach (Quest item in quest.Childs)
			{
				if(item.Info.Location != null)
				{
					VisibleQuests.Add(item);
				}
				GetChildren(item);
			}
		}
		
		/// <summary>
		/// Scans the active quests one by one. Null location objects are logged and skipped, on
		/// equal distances the first one found is kept, and it returns null when nothing qualifies.
		/// </summary>
		private GameObject GetClosestActiveQuest()
		{
			float closestDistance = float.MaxValue;
			GameObject closesQuestObject = null;
			foreach (Quest item in VisibleQuests)
			{
				if(item.State == QuestState.Active)
				{
					foreach (GameObject obj in item.Info.LocationObject)
					{
						if(obj == null)
						{
							Debug.Log("Havent found Locationobject in Quest " + item.Info.Name);
						}
						else if(Vector3.Distance(player.transform.position, obj.transform.position) < closestDistance)
						{
							closesQuestObject = obj;
							closestDistance = Vector3.Distance(player.transform.position, obj.transform.position);
						}
					}
				}
			}
			if(closesQuestObject == null)
			{
				Debug.Log("No Active Quest Found");
			}
			return closesQuestObject;
		}
		
		public void Guide()
		{
			if(HasQuestToGuide())
			{
				GuidedSuccessfull = false;
				if(GetClosestActiveQuest() != null)
				{
					Despawn();
					
					// Each GetClosestActiveQuest call scans the list again; HasQuestToGuide has
					// already set target the same way.
					target = GetClosestActiveQuest().transform.position;
					PathIsValid = true;
					
					// The animal is placed now but stays hidden and blocked until the path
					// callback shows it.
					SpawnInvis();
					character.SetDestination(target, 1f, 0.9f);
					character.movementBlocked = true;
				}
			}
		}
		
		void SpawnInvis()
		{
			transform.position = player.transform.position + player.transform.forward;
			// Puts the animal on the ground below, so a hit at y 3 gives 3.2.
			transform.position = (new Vector3(transform.position.x, GetTerrainHeightForPosition(transform.position), transform.position.z));
			transform.rotation = player.transform.rotation;
		}
	
		public bool HasQuestToGuide()
		{			
			if(GetClosestActiveQuest() != null)
			{				
				target = GetClosestActiveQuest().transform.position;
			}
			else
			{
				return false;
			}
			
			return true;
		}
		
		void HandlePathCallback (Path path)
		{
			bool success = false;
			if (!path.error)
			{
			    success = true;
				// Spawn is empty, so the animal is actually shown in CheckDespawnConditions.
				Spawn();
				StartCoroutine(CheckDespawnConditions());
			}
			else
			{
				Despawn();
				success = false;
			}
			
			if (_GuideSuccessfull != null)
			{
				_GuideSuccessfull(success);
			}
			
		}
		
		IEnumerator CheckDespawnConditions()
		{	
			transform.position = player.transform.position + player.transform.forward;
			// Adds another 0.2, so a ground hit at y 3 puts the animal at 3.4.
			transform.position = new Vector3(transform.position.x, (GetTerrainHeightForPosition(transform.position) + 0.2f), transform.position.z);
			transform.rotation = player.transform.rotation;
			GetComponent<CharacterController>().enabled = true;
			foreach (SkinnedMeshRenderer item in GetComponentsInChildren<SkinnedMeshRenderer>()) 
			{
					item.enabled = true;
			}
			
			// With legacy Animation, the call-spirit pose plays only when the player is standing
			// still. Without it, the Animator trigger fires regardless of speed.
			if(player.animation != null)
			{
				if(player.MovementSpeed == 0)
				{
					player.animation.Play("Spirit_call");
				}
			}
			else
			{
				Animator animator = player.GetComponent<Animator>();
				if(animator != null)
				{
					animator.SetTrigger("CallSpirit");
				}
			}
			
			source.PlayOneShot(SpawnSound);
			GameObject effect = GameObject.Find("anml_spirit_enter_effect");
			effect.animation.Play();
			animation.Play("Spirit_Enter");
			
			// Movement stays blocked for the length of the enter clip.
			yield return new WaitForSeconds(animation.GetClip("Spirit_Enter").length);
			effect.animation.Stop();
			
			source.clip = RunSound;
			source.Play();
			
			character.movementBlocked = false;
			// LifeTime counts from here, after the enter animation.
			float jumpTimer = Time.time;
			
			while((Vector3.Distance(target, transform.position) > DespawnDistance && (Time.time - jumpTimer) < LifeTime))
			{
				yield return new WaitForSeconds(0.1f);
			}
			Despawn();			
		}
	
		private void Despawn()
		{
			// Also stops a running despawn check, so a new Guide begins with no leftover timer.
			StopAllCoroutines();
			// The old path goes too, so the next guide does not count it as arrived at once.
			character.ResetCurrentPath();
			character.Speed = 0;
			source.Stop();
	        GetComponent<CharacterController>().enabled = false;
			foreach (SkinnedMeshRenderer item in GetComponentsInChildren<SkinnedMeshRenderer>()) {
					item.enabled = false;
			}
			
			// The object stays active and is only moved far out of view.
			transform.position = new Vector3(-10000, -10000, -10000);
		}
		
		void Spawn()
		{
		}
		
		float GetTerrainHeightForPosition(Vector3 point)
		{
			RaycastHit hit;
			// Casts at most 15 units down, against the T4MObj layer only. A hit returns 0.2 above
			// the ground, and a miss returns the input height unchanged.
			int layermask = 1 << LayerMask.NameToLayer("T4MObj");
			if (Physics.Raycast(point, Vector3.down, out hit, 15.0f, layermask))
			{
			    float y = hit.point.y;
				return (y + 0.2f);
			}
			return point.y;
		}
	}
}
