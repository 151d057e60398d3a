/*
 * Removes a unique item from the scene at start when the player's inventory already holds one of
 * the same type, so the pickup cannot be collected twice.
 */
using System.Linq;
using Evolution.IndianHunter.Components;
using UnityEngine;


namespace Evolution.IndianHunter.World
{

    [AddComponentMenu("! EVO !/Items/TypeInfo-Item")]
	public class ItemTypeInfo : MonoBehaviour
    {
		public bool IsUnique;
		public bool RandomSpawnChance; // not used in this mono - only referenced as property
		public IH_ItemType ItemType; // Debug-Property - is also getting set in "prototype ItemCreation"


        public void Start()
        {
            if (IsUnique)
            {
                // Counts slots holding the library entry for ItemType with a count above zero; an
                // emptied slot does not count.
                var itemsFoundCount =
                    EvoApplication.PlayerCharacter.Inventory.Count(
                        slot => slot.Item == ItemLibrary.GetItem(ItemType) && slot.Count > 0);
                Debug.Log("Found " + itemsFoundCount + " Items of Type " + ItemType);

                if (itemsFoundCount > 0)
                {
                    Destroy(gameObject);
                }
            }


        }


	}
}
