/*
 * Lets a world item be picked up by clicking or tapping it. A mouse release, a raycast hit and
 * OnClick all go through the same pickup routine, which acts only while the raycast listener is
 * active and the player is near. A pickup adds the item's points, increments one inventory slot
 * chosen by its pickup type, grants each listed resource and destroys the item. On Awake the item
 * turns on its outline material and makes its box collider a trigger.
 */
using System;
using System.Collections.Generic;
using Evolution.IndianHunter.GUI;
using Evolution.IndianHunter.GUI.Controls;
using Evolution.IndianHunter.Types;
using Evolution.IndianHunter.World.Resources;
using Lanvovio;
using Lanvovio.Mobile;
using UnityEngine;

namespace Evolution.IndianHunter.World
{
	[AddComponentMenu("! EVO !/Items/Pickup-Item")]
	public class PickupItem : MonoBehaviour, IRaycastReceiver
	{
		public int Points;
		public PickupType Type;
		public List<ResourceGain> Resources;

		private void Pickup()
		{
			// While the listener is inactive, every pickup path does nothing.
			if(RaycastListener.Instance.Active)
			{
                var player = EvoApplication.PlayerCharacter as Character.Player.PlayerCharacter;
				// Only within 3.5 world units of the player does the item score, go into inventory,
				// grant resources and get destroyed; a click from farther leaves it in place.
				if(Vector3.Distance (transform.position, player.transform.position) < 3.5f)
				{
					if(Points != 0)
					{
						StateManager.LevelStates.MiscPoints += Points;
					}
                    REFACTOR_LEGACY_TODO.PlayFeedbackSound(FeedbackSound.ItemPickedUp);
					// GlobalInventory items go to the shared inventory, NoInventory items to no
					// inventory, and every other type to the player's own inventory. Both
					// inventory lookups need an ItemTypeInfo on this object.
					if (Type == PickupType.GlobalInventory)
					{
                        Character.CharacterBase.GlobalInventory.CreateSlot(ItemLibrary.GetItem(gameObject.GetComponent<ItemTypeInfo>().ItemType)).Count++;    
					}
					else if (Type != PickupType.NoInventory)
					{
						player.Inventory.CreateSlot(ItemLibrary.GetItem(gameObject.GetComponent<ItemTypeInfo>().ItemType)).Count++;
					}
					// A null or empty list grants nothing.
					if (this.Resources != null && this.Resources.Count > 0)
					{
						foreach(ResourceGain resource in this.Resources)
						{
							ResourceManager.Instance.AddResource(resource.Type, resource.Amount);
						}
					}
					// Destroying the object ends the pickup, so each item grants its points, inventory
					// and resources only once.
					Destroy(gameObject);
				}
			}
		}

		private void OnMouseUp()
		{
			Pickup();
		}

		void IRaycastReceiver.ProcessRaycastHit(RaycastHit hit)
		{
			Pickup();
		}

        public void OnClick()
        {
            Pickup();
        }

        private void ActivateTriggerOnCollider()
        {
            // Only a BoxCollider is made a trigger; other collider types are left as they are.
            var meshCollider = gameObject.GetComponent<BoxCollider>();
			if(meshCollider != null)
			{
				meshCollider.isTrigger = true;
			}
        }

		private void Awake()
		{
			var outlineRenderer = gameObject.GetComponentInChildren<PickupOutlineItemRenderer>();
			if (outlineRenderer != null)
			{
				outlineRenderer.ActivateOutlineMaterial();
			}
			
			ActivateTriggerOnCollider();
		}

		private void Start()
		{
			var itemInfo = gameObject.GetComponent<ItemTypeInfo>();
			var item = ItemLibrary.GetItem(itemInfo.ItemType);
		}
	}
}
