/*
 * Sets up the player's character for equipment editing and lets the user spin it around its
 * vertical axis. Awake picks the wearable type from the player's clan, builds the slot tracker on
 * this transform and equips the saved user items plus defaults. Init instead builds a tracker with
 * EquipmentWearable.All and defaults only. Update turns horizontal touch or mouse drags on the
 * left half of the screen into a rotation.
 */
namespace Evolution.IndianHunter.Character.Player
{
	using System;
	using System.Linq;
	using System.Collections.Generic;

	using UnityEngine;

	using Evolution.Equipment;
	using Evolution.IndianHunter.Web;

	public class PlayerEquipmentEditor : MonoBehaviour
	{
		
		
	
		// _Charakter
		public CharacterEquipmentSlots EquipmentSlots;

		// UI
		public Dictionary<string, EquipmentSlot> Categories = new Dictionary<string, EquipmentSlot>()
		{
			{"Kopf", EquipmentSlot.Head},
			{"Oberkörper", EquipmentSlot.Body},
			{"Schürze", EquipmentSlot.Pinny},
			{"Hose", EquipmentSlot.Pants},
			{"Schuhe", EquipmentSlot.Shoes}
		};

		public Transform UICategoryContainer;
		public Transform UICategoryPrefab;
		public Transform UIItemContainer;
		public Transform UIItemPrefab;
		
		private EquipmentDebugGUI gui;
		private float lastX;
		public float rotationSpeed = 30.0f;

        /// <summary>
        /// Drag distance in pixels since the press. A value of 0 means no drag yet; the first moved
        /// frame sets it to 1, and each later frame adds the horizontal movement. Rotation starts
        /// only once it reaches 20, so short taps do not turn the character.
        /// </summary>
        public float moveSincPress;
	
		
		// Use this for initialization
		public void Start()
		{
			
		}
		
		// Use this for initialization
		public void Awake() 
		{
			EquipmentWearable wearable;
			Clan clan = IHWebserviceManager.Instance.Clan;
			switch (clan)
			{
				case Clan.Lakota:
					wearable = EquipmentWearable.Lakota;
					break;
				case Clan.Pawnee:
					wearable = EquipmentWearable.Pawnee;
					break;
				case Clan.Comanche:
					wearable = EquipmentWearable.Comanche;
					break;
				// Unknown clans fall back to Lakota with a warning.
				default:
					Debug.LogWarning("No clan found for Equipment Wearable, use Lakato as default");
					wearable = EquipmentWearable.Lakota;
					break;
			}

			EquipmentSlots = new CharacterEquipmentSlots(transform, wearable);

            List<string> attachedItems = IHWebserviceManager.Instance.AttachedEquipmentItems;
            EquipmentSlots.AttachUserAndDefaultItems(attachedItems);
		}

		public void Init()
		{
		    // Replaces any tracker built in Awake with a new one that attaches only the default
		    // items.
		    EquipmentSlots = new CharacterEquipmentSlots(transform, EquipmentWearable.All);
            EquipmentSlots.AttachAllDefaultItems();
		}
		
		public void ShowCategory(EquipmentSlot category)
		{
			// Destroy old cells
			foreach (var child in UIItemContainer)
			{
				Destroy(((Transform)child).gameObject);
			}
		}
		
		// Update is called once per frame
		public void Update()
		{
		    // check if first touch
            if (Input.touchCount == 1)
            {
                var touch = Input.GetTouch(0);
                if (touch.phase == TouchPhase.Began)
                {
                     lastX = Input.GetTouch(0).position.x;
                }
            }

            // Drag and Rotate
            if (Input.touchCount == 1)
            {
                var touch = Input.GetTouch(0);
                if (touch.phase == TouchPhase.Moved)
                {
                    // On the first moved frame lastX is reset to the current position, so that
                    // frame yields zero rotation.
                    if (moveSincPress == 0)
                    {
                        lastX = Input.GetTouch(0).position.x;
                        moveSincPress = 1;
                    }

                    // Rotation per frame is pixels moved times deltaTime times rotationSpeed.
                    // Example: a 10 pixel drag to the left at deltaTime 0.02 and speed 30 gives
                    // axisX 10 and a 6 degree turn about the y axis.
                    float axisX = lastX - Input.GetTouch(0).position.x;
                    moveSincPress += Math.Abs(axisX); // calculate distance since touch press

	                if (moveSincPress >= 20)
	                {
	                    var tempT = Input.GetTouch(0);
	                    if (tempT.position.x < Screen.width/2)
	                    {
	                        transform.Rotate(0, axisX*Time.deltaTime*rotationSpeed, 0);
	                    }
	                }

	                lastX = Input.GetTouch(0).position.x;
	                // Returning here skips the mouse branch and the reset below for this frame.
	                return;
                }
            }

            // mouse drag
	        if (Input.GetMouseButton(0))
            {
                if (moveSincPress == 0)
                {
                    lastX = Input.mousePosition.x;
                    moveSincPress = 1;
                }

                float axisX = lastX - Input.mousePosition.x;
                moveSincPress += Math.Abs(axisX); // calculate distance since touch press

	            if (moveSincPress >= 20)
	            {
	                if (Input.mousePosition.x < Screen.width/2)
	                {
	                    transform.Rotate(0, axisX*Time.deltaTime*rotationSpeed, 0);
	                }
	            }

	            lastX = Input.mousePosition.x;
	            return;
            }

	        // Reached only when neither branch above returned, and the drag counter clears once no
	        // single touch remains.
	        if (Input.touchCount != 1)
	        {
	            moveSincPress = 0;
	        }
		}
	}

}
