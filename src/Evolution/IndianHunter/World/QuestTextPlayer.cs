using UnityEngine;

namespace Evolution.IndianHunter.World
{
    /// <summary>
    /// Plays the spoken text of quest and info pages, one clip at a time, at the effects volume.
    /// </summary>
    public class QuestTextPlayer : MonoBehaviour
    {
        private static QuestTextPlayer _Instance;

        /// <summary>
        /// Created on first use on an object of its own that survives scene loads.
        /// </summary>
        public static QuestTextPlayer Instance
        {
            get
            {
                if (_Instance == null)
                {
                    var obj = new GameObject("QuestTextPlayer", typeof(AudioSource), typeof(QuestTextPlayer));
                    DontDestroyOnLoad(obj);
                    _Instance = obj.GetComponent<QuestTextPlayer>();
                }

                return _Instance;
            }
        }

        /// <summary>
        /// Stops the clip playing and plays this one; volume is scaled by the effects volume.
        /// </summary>
        public void PlaySound(AudioClip clip, float volume)
        {
            audio.Stop();
            audio.clip = clip;
            audio.loop = false;
            audio.volume = volume * StateManager.EffectsVolume;
            audio.Play();
        }

        public void Stop()
        {
            audio.Stop();
        }
    }
}
