/*
 * When a PlayerCharacter's collider enters, adds Points to the level's track points and plays the
 * pickup sound for spear, tomahawk and arrow items. It then adds one of the item to the inventory
 * and destroys the object. _PickedUp stops a second entry from counting twice.
 */
using Evolution.Common;
using Evolution.IndianHunter.Character.Player;
using Evolution.IndianHunter.Types;

using UnityEngine;

namespace Evolution.IndianHunter.World
{
	[RequireComponent(typeof(ItemTypeInfo))]
	[AddComponentMenu("! EVO !/Items/WalkbyPickup-Item")]
	public class WalkByPickupItem : MonoBehaviour
	{
		public int Points;

		private void Pickup()
		{
			if(Points != 0)
				StateManager.LevelStates.TrackPoints += Points;

			// The inventory credited belongs to EvoApplication's player, not to the collider that
			// entered.
			PlayerCharacter player = EvoApplication.PlayerCharacter as PlayerCharacter;

			if (this.gameObject.GetComponent<ItemTypeInfo>().ItemType == IH_ItemType.WEAPON_Spear_0 ||
				this.gameObject.GetComponent<ItemTypeInfo>().ItemType == IH_ItemType.WEAPON_Tomahawk ||
				this.gameObject.GetComponent<ItemTypeInfo>().ItemType == IH_ItemType.WEAPON_Arrow)
				REFACTOR_LEGACY_TODO.PlayFeedbackSound(FeedbackSound.ItemPickedUp);

			// Whatever slot CreateSlot returns for this item type gets its Count raised by one.
			player.Inventory.CreateSlot(ItemLibrary.GetItem(this.gameObject.GetComponent<ItemTypeInfo>().ItemType), false).Count += 1;

			Destroy(this.gameObject);
		}

		bool _PickedUp = false;

		void OnTriggerEnter(Collider other)
		{
			if (!this._PickedUp && other.collider.GetComponent<PlayerCharacter>() != null)
			{
				Pickup();
				this._PickedUp = true;
			}
		}
	}
}
