/*
 * Prepares NPCs caught in a blast zone for body-part hits: when one with NPCBaseWithBodyParts
 * enters the trigger, its CharacterController stops detecting collisions and its body-part
 * colliders turn on, and both are recorded. ResetAndDestroy, called when the explosion animation
 * ends, turns those colliders off again, restores collision detection, and destroys the whole
 * object. It must be called for the switched NPCs to return to normal.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Switches the Hit-Colliders of nearby npc with bodyparts off after bomb explode, 
/// to set when itemanimation is on finish
/// </summary>
namespace Evolution.IndianHunter.World.Weapons
{
public class WeaponNPCColliderOnOffSwitcher : MonoBehaviour {
	
	/// <summary>
	/// Hold only the most recent NPC; the lists keep every one.
	/// </summary>
	private NPCBaseWithBodyParts _NPCWithBodyPartsInTrigger;
	private CharacterController _CharControllerInTrigger;
	/// <summary>
	/// An NPC that enters twice is listed twice, and reset simply applies the same switch again.
	/// </summary>
	private List<NPCBaseWithBodyParts> _TriggeredNPCs = new List<NPCBaseWithBodyParts>();
	private List<CharacterController> _TriggeredCharControllers = new List<CharacterController>();
	private  bool _init = false;
	
	
	void OnTriggerEnter(Collider other)
	{
		Debug.Log("WeaponNPCColliderOnOffSwitcher::OnTriggerEnter>> " + other.name + " entered the triggerzone");
		CheckHitObject(other);
	}
	
	
	void CheckHitObject( Collider other ) {
		
		_NPCWithBodyPartsInTrigger = other.gameObject.GetComponent<NPCBaseWithBodyParts>();
		if ( _NPCWithBodyPartsInTrigger != null ) {
			Debug.Log("WeaponNPCColliderOnOffSwitcher::CheckHitObject>> " +  other.name + " is a NPC with BodyParts" );	
			// Expects a CharacterController on the NPC object.
			_CharControllerInTrigger = other.gameObject.GetComponent<CharacterController>();
			_CharControllerInTrigger.detectCollisions = false;
			_NPCWithBodyPartsInTrigger.TurnOnColliders(true);
			_TriggeredNPCs.Add(_NPCWithBodyPartsInTrigger);
			_TriggeredCharControllers.Add(_CharControllerInTrigger);
		}
	
	}
	
	// check after bomb explode animation is over and reset
	public void ResetAndDestroy() {
		
		Debug.Log ( "WeaponNPCColliderOnOffSwitcher::ResetAndDestroy>> got called" );
		// Undoes CheckHitObject for every recorded NPC before the switcher is destroyed.
		foreach (NPCBaseWithBodyParts  npcHit in _TriggeredNPCs){
			Debug.Log ( "WeaponNPCColliderOnOffSwitcher::ResetAndDestroy>> switch hitcolliders off for" + 	npcHit.gameObject.name );
			npcHit.TurnOnColliders(false);
		}
		
		foreach (CharacterController charController  in _TriggeredCharControllers){
			Debug.Log ( "WeaponNPCColliderOnOffSwitcher::ResetAndDestroy>> switch detectCollisoin on for" + 	charController.gameObject.name );
			charController.detectCollisions = true;;
		}
		
		// Destroys the whole GameObject, trigger included, so no further NPCs are caught.
		Destroy(this.gameObject);
	
	}
	
}

}
