/*
 * Holds a character's equipment slots and attaches items to them. Awake builds the slots with
 * EquipmentWearable.All, Init rebuilds them and attaches the defaults, and the setters attach user
 * items by name or from equipment strings.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Evolution.Equipment;
using Evolution.Components;

namespace Evolution.IndianHunter.Character.Player
{
public class ChallengePlayerController : MonoBehaviour {

	public CharacterEquipmentSlots EquipmentSlots;

	public bool initialized = false;
	public bool initialized2 = false;

	void Awake () 
	{  
		EquipmentSlots = new CharacterEquipmentSlots(transform, EquipmentWearable.All);
	}
	
	public void Init()
	{
		// Replaces the slots made in Awake instead of reusing them, so items attached earlier are
		// no longer held in EquipmentSlots.
		EquipmentSlots=new CharacterEquipmentSlots(transform, EquipmentWearable.All);
		EquipmentSlots.AttachAllDefaultItems();
	}
	
	public void SetEquip(List<string> items)
	{
		EquipmentSlots.AttachUserAndDefaultItems(items);
	}
	
	public void SetEquipment(string[] equipmentString)
	{
		List<EquipmentItem> items = new List<EquipmentItem>();

		foreach (string x in equipmentString)
		{
			items.Add(new EquipmentItem(x));
		}
        EquipmentSlots.AttachAllItems(items);
	}
}
}
