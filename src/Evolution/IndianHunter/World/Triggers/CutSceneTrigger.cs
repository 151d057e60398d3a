    /*
     * Calls StartEndSequenceInLevel12 on the first PlayerRideCharacter whose collider enters this
     * trigger. The flag is set only after a rider is found and is never reset, so other colliders
     * don't use up the trigger and later riders do nothing.
     */
    using Evolution.IndianHunter.Character.Player;

using UnityEngine;

namespace Evolution.IndianHunter.World.Triggers
{
    [AddComponentMenu("! EVO !/Triggers/CutSceneTrigger")]
    internal class CutSceneTrigger : MonoBehaviour
    {
        private bool _CutSceneStarted = false;

        void OnTriggerEnter(Collider other)
        {
            if (!this._CutSceneStarted)
            {
                PlayerRideCharacter pilot = other.GetComponent<PlayerRideCharacter>();
                if (pilot != null)
                {
                    pilot.StartEndSequenceInLevel12();
                    this._CutSceneStarted = true;
                }
            }
        }
    }
}
