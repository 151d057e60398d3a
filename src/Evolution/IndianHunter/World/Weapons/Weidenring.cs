/*
 * Ring pushed by an impulse that awards hunt points once. When its trigger touches a moving
 * collider whose item type maps to a weapon other than the level-one ring, while the ring itself
 * is moving, it adds 150 points and ignores all later contacts.
 */
using Evolution.Components.Character;
using Evolution.Components.Character.Items;
using UnityEngine;

namespace Evolution.IndianHunter.World.Weapons
{

    /// <summary>
    /// Wird für die Flugphase des Pfeiles benutzt. Die Pfeilspitze an sich ist für die Zielerfassung verantwortlich.
    /// </summary>
    [AddComponentMenu("! EVO !/Items/Weapons/Weidenring")]
    public class Weidenring : MonoBehaviour
    {
        /// <summary>
        /// Impulse scale: Push with a unit direction applies an impulse of 10, which on a body of
        /// mass 2 gives a velocity change of 5.
        /// </summary>
        public const float Speed = 10f;

        /// <summary>
        /// Set on the first scoring contact and never cleared, so one ring scores at most 150
        /// points.
        /// </summary>
        private bool _AlreadyHit;

        private void FixedUpdate()
        {

        }

        /// <summary>
        /// stösst den Pfeil in Fluglage (muss in der Flugphase aufgerufen werden)
        /// </summary>
        /// <param name="direction"></param>
        public void Push(Vector3 direction)
        {
            rigidbody.AddForce(direction * Speed, ForceMode.Impulse);
        }

        void OnTriggerEnter(Collider other)
        {
            if(!_AlreadyHit)
            {

                Vector3 speed = transform.gameObject.transform.rigidbody.velocity;
                if(speed.magnitude > 0)
                {
                    // Contacts without an ItemTypeInfo never score.
                    var itemType = other.collider.GetComponent<ItemTypeInfo>();

                    if(itemType != null)
                    {
                        Vector3 otherSpeed = other.collider.rigidbody.velocity;
                        if(otherSpeed.magnitude > 0 && !_AlreadyHit)
                        {
                            if((ItemLibrary.GetItem(itemType.ItemType) as WeaponInfo) != null && itemType.ItemType != IH_ItemType.IH_LEVEL_01_WEIDENRING)
                            {
                                _AlreadyHit = true;
                                
                                StateManager.LevelStates.HuntPoints += 150;
                            }
                        }
                    }
                }
            }
        }
    }
}
