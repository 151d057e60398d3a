/*
 * Destroys a set of scene objects the first time a PlayerRideCharacter enters the trigger,
 * optionally only while riding. With SameName set, an object is destroyed only when its name
 * contains the name of a direct child of the entering object.
 */
using Evolution.IndianHunter.Character.Player;
using UnityEngine;

namespace Evolution.IndianHunter.World.Triggers
{
    [AddComponentMenu("! EVO !/Triggers/RemoveObjectsTrigger")]
    internal class RemoveObjectsTrigger : MonoBehaviour
    {
        public bool MustRide;
        public bool SameName;
        public GameObject[] ObjectsToRemove;

        private bool _TriggerUsed = false;

        private void OnTriggerEnter(Collider other)
        {
            if(!_TriggerUsed)
            {
                PlayerRideCharacter c_Rider = other.GetComponent<PlayerRideCharacter>();
                if(c_Rider != null)
                {
                    bool FullFillesriding = true;
                    // Without MustRide, a rider that is not riding still fires the trigger.
                    if(MustRide && !c_Rider.IsRiding)
                    {
                        FullFillesriding = false;
                    }

                    if(FullFillesriding)
                    {
                        foreach(GameObject GO in ObjectsToRemove)
                        {
                            if(SameName)
                            {
                                // Iterating a Transform visits only direct children. Example: a
                                // child named Bow matches an object named BowRack.
                                foreach(Transform subObject in other.transform)
                                {
                                    if(GO.name.Contains(subObject.name))
                                    {
                                        // Destroy takes effect at the end of the frame, so GO.name
                                        // can still be read for the remaining children.
                                        Destroy(GO);
                                    }
                                }
                            }
                            else
                            {
                                Destroy(GO);
                            }
                        }


                        // Clearing the array and the flag make the trigger one-shot; objects not
                        // matched under SameName are never removed later.
                        ObjectsToRemove = null;

                        _TriggerUsed = true;
                    }

                }
                
            }

        }
    }
}
