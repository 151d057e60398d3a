/*
 * Drives a button that sends the spawned spirit animal to guide the player and then locks itself
 * for a countdown. Start spawns the animal prefab, and a click finds that instance by its clone
 * name and calls Guide. The animal's success callback starts a coroutine that counts Cooldown down
 * and switches Active, OnCooldown and ButtonActive together.
 */
using UnityEngine;
using System.Collections;
using Evolution.IndianHunter.Character.NPC;
using Evolution.IndianHunter;
using Evolution.IndianHunter.World;
using Evolution.IndianHunter.World.Items;
using System;
using Pathfinding.Serialization.JsonFx;

using Evolution.IndianHunter.Types;
using System.Collections.Generic;
using Evolution.IndianHunter.Quests.Conditions;

public class SpiritAnimalViewController : Clickable {

	private const float ShortCooldown = 1;
	private bool _active = false;
	private SpiritAnimalBehaviour _animal;
	float _startTime = 0;
	private bool dontBreakMyHeart = true;

	private float LongCooldown = 3;	
	public bool OnCooldown = false;
	public bool ButtonActive = false;

	public float Cooldown = 0;


	public string CooldownString
	{
		get
		{
			// Rounds to whole seconds and hides zero, so 2.4 shows "2" and 0.4 shows nothing.
			return Mathf.RoundToInt(Cooldown)<=0?string.Empty:Mathf.RoundToInt(Cooldown).ToString();
		}
	}

	public bool Active {
		get{
			return _active;
		}
		set{
			_active = value;
			if(value){
				OnCooldown = false;
				ButtonActive = true;
			}
			else 
			{
				OnCooldown = true;
				ButtonActive = false;
			}
				
		}
	}
		

	public string PrefabPath = "Prefabs/SpiritAnimal";

	

	void OnDestroy () 
	{
	}
	
	void Awake()
	{
		
		// The long cooldown length comes from the cached CatCast attribute; a failed guide uses
		// the fixed one-second ShortCooldown.
		LongCooldown = (float)AttributeManager.Instance.GetCachedAttributeValue(ItemAttributeType.CatCast);

		Active = true;
		Cooldown = 0;
	}
	void Start ()
	{
		
		if(StateManager.LevelStates.Level.LevelID == LevelID.LIBRARY_ALT)
		{
			this.gameObject.SetActive(false);
		}
			var animal = Resources.Load<GameObject>(PrefabPath);
			if (animal == null) {
				
				Debug.LogError ("Could not find spirit animal prefab at path: " + PrefabPath);
				return;
				
			}
			
			Instantiate (animal);
	}
	
	public void HandleTargetClicked()
	{
		if(!OnCooldown)
		{
			GameObject animal = GameObject.Find ("SpiritAnimal(Clone)");
				
			//animal has not been spawned
			if (animal== null) {
				Debug.Log ("Unable to find spirit animal");
				return;	
			}
			
			
			_animal = animal.GetComponent<SpiritAnimalBehaviour> ();
			// Unsubscribing first stops repeated clicks from adding the same handler twice, so one
			// guide starts one cooldown.
			_animal.HandleGuideSuccessfull -= HandleGuided;
			_animal.HandleGuideSuccessfull += HandleGuided;
			
			_animal.Guide ();
		}
		else
		{
			REFACTOR_LEGACY_TODO.PlayFeedbackSound (FeedbackSound.ButtonOnCooldown);
		}

		// The _clicked action runs on every click, whether or not the button was on cooldown.
		Action c = _clicked;
		if (c!=null)
						c ();
	}

	void HandleGuided(bool hasGuidedSucessfully)
	{
		//Start Cooldown
		StartCoroutine(hasGuidedSucessfully ? StartCoolDown(LongCooldown) : StartCoolDown(ShortCooldown));

	}
	
	IEnumerator StartCoolDown(float cooldown)
	{
		Active = false;
		Cooldown = cooldown;
		
		_startTime = Time.time;
		
		// Updates about every 0.01 s; clearing dontBreakMyHeart ends the wait early.
		while (Time.time - _startTime < cooldown && dontBreakMyHeart) {
			Cooldown = cooldown - (Time.time - _startTime);
			yield return new WaitForSeconds (0.01f);
		}
		Cooldown = 0;
		Active = true;
		// A cooldown that was cut short ends without a sound, and the flag is set back to true so
		// the next cooldown runs in full.
		if(dontBreakMyHeart)
			REFACTOR_LEGACY_TODO.PlayFeedbackSound(FeedbackSound.ButtonOffCooldown);
		dontBreakMyHeart = true;
	}

	void ResetButton()
	{

		dontBreakMyHeart = false;


	}
}
