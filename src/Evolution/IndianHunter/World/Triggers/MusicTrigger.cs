/*
 * The first time a player character or a PlayerRideCharacter enters the collider, starts a
 * MusicController track using this trigger's loop, index and start-next settings.
 */
using Evolution.IndianHunter.Character;
using Evolution.IndianHunter.Character.Player;
using Evolution.IndianHunter.World;
using UnityEngine;

namespace Evolution.IndianHunter.World.Triggers
{
    [AddComponentMenu("! EVO !/Triggers/MusicTrigger")]
    public class MusicTrigger : MonoBehaviour
    {
        public GameObject MusicControllerObject;
        public bool LoopMusic;
        public bool StartNextOnEnd;
        public int MusicTrackIndex;

        /// <summary>
        /// Set only after PlayMusic is reached, so an entry with no controller object or component
        /// leaves the trigger armed for the next entry.
        /// </summary>
        private bool _IsUsed = false;

        void OnTriggerEnter(Collider other)
        {
            if(!_IsUsed)
            {
                PlayerRideCharacter c_RideR = other.GetComponent<PlayerRideCharacter>();
                ICharacter c = other.GetComponent<PlayerCharacter>();
                // Either component on the entering collider's object qualifies.
                if(c != null || c_RideR != null)
                {
                    if(MusicControllerObject != null)
                    {
                        MusicController musCon = MusicControllerObject.GetComponent<MusicController>();
                        if(musCon != null)
                        {
                            musCon.PlayMusic(LoopMusic, MusicTrackIndex, StartNextOnEnd);
                            _IsUsed = true;
                        }
                    }
                   
                }
            }
        }
    }
}
