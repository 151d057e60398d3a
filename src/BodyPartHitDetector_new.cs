using UnityEngine;
using Evolution.IndianHunter;
using Evolution.IndianHunter.Character.Player;
using Evolution.IndianHunter.Character.NPC;
using Evolution.IndianHunter.AI;
using Evolution.IndianHunter.Character;
using Evolution.IndianHunter.World.Items;
using Evolution.IndianHunter.World.Weapons;

/// <summary>
/// Trigger on a body-part collider. When a weapon enters, the hit is passed to the animal or fish
/// that owns this part. Hits on humans are refused.
/// </summary>
public class BodyPartHitDetector_new : MonoBehaviour
{
	WeaponBase _HitWeapon;
	float _LastTimeHit = 0.0f;
	
	
	/// <summary>
	/// Climbs one parent per call until it finds an NPCBaseWithBodyParts or FishAI, or reaches a
	/// root with neither.
	/// </summary>
	void _TellParentThatWeWereHit (GameObject theParent, GameObject theHitBodyPart, GameObject theCollider, Vector3 thePoint, Vector3 direction)
	{
		if (theParent != null && IsAllowedToHunt(theParent))	
		{
			//npc
			NPCBaseWithBodyParts otherAnimal = theParent.GetComponent<NPCBaseWithBodyParts>();
			//fish
			FishAI otherFish = theParent.GetComponent<FishAI>();

			if (otherAnimal != null)
			{
				// Horses never get WeWereHit. Their AI is shut down so they flee instead.
				if(theParent.tag == "Horses")
				{
					//Disable all ai stuff, not very nice but we can kind of reuse the old scripts
					MonoBehaviour[] monos = theParent.GetComponents<MonoBehaviour>();
					// Every behaviour is switched off first, so LocalAvoidance, re-enabled below,
					// is the one left running.
					foreach(MonoBehaviour  m in monos)
					{
						m.enabled = false;
					}
					//Make the horse run away in fear
					StateManager.SetFriendlyFire(theParent);
					
					//Change state to move
					(theParent.GetComponent<NpcCharacter>()).State = CharacterState.Move;

					//Destroy looping sounds
					Destroy(theParent.GetComponent<RandomSoundPlayer>());

					//Destroy animator
					Destroy(theParent.GetComponent<NPCAnimationController>());


					//Enable local avoidance so it runs away from things
					theParent.GetComponent<LocalAvoidance>().enabled = true;
					theParent.GetComponent<LocalAvoidance>().responability = 0;
					//Disable the collider so it doesn't get hit again
					GetComponent<Collider>().enabled = false;

					if (theParent.GetComponent<NPCSmellSense>())
					{
						theParent.GetComponent<NPCSmellSense>().DestroyVisuals();
						Destroy(theParent.GetComponent<NPCSmellSense>());
					}

					if (theParent.GetComponent<NPCHearSense>()) 
					{
						theParent.GetComponent<NPCHearSense>().DestroyVisuals();
						Destroy(theParent.GetComponent<NPCHearSense>());
					}
					if (theParent.GetComponent<NPCSeeSense>()) 
					{
						theParent.GetComponent<NPCSeeSense>().DestroyVisuals();
						Destroy(theParent.GetComponent<NPCSeeSense>());
					}

					Destroy(theParent.GetComponentInChildren<CapsuleCollider>());
					Destroy(theParent.GetComponent<MonoBehaviour>()); //Disable AI Aspects
				}
				else
				{
					otherAnimal.WeWereHit(theHitBodyPart, theCollider, thePoint, direction); 
				}

				RealeseWeaponComponentsAndResetCamera();
			}
			else if (otherFish != null)
			{
				otherFish.WeWereHit(theHitBodyPart, theCollider, thePoint, direction); 

				RealeseWeaponComponentsAndResetCamera();
			}
			else if (theParent.transform.parent != null)
			{
				//sometimes the parent is a mesh with colliders on it or just the wrong object was found
				//going down one layer to find the gameobject
				_TellParentThatWeWereHit(theParent.transform.parent.gameObject, theHitBodyPart, theCollider, thePoint, direction);
			}
			else
			{
				Debug.LogWarning("this:: " + theParent.name + " at :: " + theParent.transform.position + " has colliders with BodyPartHitDetectors but is neither a NPCBaseWithBodyPart nor a FishAI type?!");
			}
		}//is allowed to hunt
		else if (!IsAllowedToHunt(theParent))
		{
			RealeseWeaponComponentsAndResetCamera(false);
			// theCollider is the weapon's GameObject, as passed from OnTriggerEnter.
			Destroy(theCollider); //destroy fireballdeath script
		}
	}//_TellParentThatWeWereHit
	
	/// <summary>
	/// Needs _HitWeapon, which _WasWeaponThatHitMe sets earlier in the same trigger event.
	/// </summary>
	void RealeseWeaponComponentsAndResetCamera(bool isAllowedToHunt = true)
	{
		// A scripted Projectile carries no WeaponBase; its OnNPCHit does its own clean-up.
		if (_HitWeapon == null)
			return;

		_HitWeapon.DestroyWeaponComponents(true);
		if(isAllowedToHunt)
		{
			_HitWeapon.ResetCameraAndShowThrowDistance();
		}
		else
		{
			StateManager.CurrentPlayerCharacter.Camera.GetComponent<CameraController>().setThrowCameraTarget(null, 0);
		}
	}

	bool IsAllowedToHunt(GameObject theParent) {
		if(theParent.tag == "Humans")
		{
			// Friendly fire and the log happen at most once per second per detector. Hits within
			// that second still return false.
			if((Time.time - _LastTimeHit) > 1) //1 sec not hit
			{
				Debug.Log("BodyPartHitDetector::IsAllowedToHunt>> " + theParent.name + " is a Human and not allowed to hunt!");
				StateManager.SetFriendlyFire(theParent);
				_LastTimeHit = Time.time;
			}
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Side effect: stores the weapon in _HitWeapon, and the release calls later depend on it.
	/// </summary>
	bool _WasWeaponThatHitMe(GameObject gameObject)
	{
		bool rv = false;
		//does this object have a WeaponBase type?
		_HitWeapon = gameObject.GetComponent<WeaponBase>();
		if (gameObject != null && _HitWeapon != null)
		{
			//yes, it does. enable rv
			rv = true;
		}
		
		return rv;
	}


	/// <summary>
	/// For a scripted Projectile, which raycasts instead of entering this trigger: the owner is told
	/// as for a thrown weapon (direction = the projectile's forward), then the projectile sticks to
	/// this part and reports the hit.
	/// </summary>
	public void Hit(GameObject projectile)
	{
		_WasWeaponThatHitMe(projectile);
		_TellParentThatWeWereHit(this.gameObject, this.gameObject, projectile, projectile.transform.position, projectile.transform.forward);
		projectile.GetComponent<Projectile>().OnNPCHit(this.gameObject);
	}

	void OnTriggerEnter(Collider theCollider)
	{
		if (_WasWeaponThatHitMe(theCollider.gameObject))
		{
			Debug.Log("BodyPartHitDetector::OnTriggerEnter>> " + this.gameObject.name + " was hit by " + theCollider.gameObject.name);
			// The hit point is the weapon's position on entry and the direction is its velocity,
			// so the weapon needs a rigidbody.
			_TellParentThatWeWereHit(this.gameObject, this.gameObject, theCollider.gameObject, theCollider.gameObject.transform.position, theCollider.gameObject.rigidbody.velocity);
		}
	}
}
