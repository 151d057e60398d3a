/*
 * Links sound clips to animation clips by index across parallel arrays. At Start, each valid entry
 * that IHData.AddAnimEvent accepts becomes an AnimationEvent on its named clip; the event calls
 * PlayAudioClip with that index at the configured time.
 */
using System;
using UnityEngine;

namespace Evolution.IndianHunter.Character
{
    [RequireComponent(typeof(AudioSource))]
    public class SoundController : MonoBehaviour
    {
        /// <summary>
        /// Static, so it is shared by every instance; it is only ever incremented.
        /// </summary>
        private static int _OneShotPlays;
        public float[] AnimationEventTimes;
        public string[] AnimationNames;
        public AudioClip[] AudioClips;
        private AudioSource AudioPlayer;
        public string CharacterName = "";
        public bool[] AudioRandoms;
        public float[] AudioVolumes;

        /// <summary>
        /// Skips entries past the end of AnimationNames or AnimationEventTimes, and entries with a
        /// null clip, an empty name or a clip the Animation lacks. A time of 0, or one not below
        /// the clip length, is logged instead of added; for example, 1.2 on a 1.0 second clip
        /// fails.
        /// </summary>
        public void Start()
        {
            AudioPlayer = GetComponent<AudioSource>();
            if (AudioPlayer != null)
            {
                for (int index = 0; index < AudioClips.Length; index++)
                {
                    if (AnimationNames.Length > index &&
                        AnimationEventTimes.Length > index &&
                        AudioClips[index] != null &&
                        AnimationNames[index] != "" &&
                        animation[AnimationNames[index]] != null)
                    {
                        var animData = new AnimationEventData(CharacterName, AnimationNames[index], AnimationEventTimes[index]);
                        // When AddAnimEvent returns false, the entry is skipped without logging.
                        if (IHData.AddAnimEvent(animData))
                        {
                            if (AnimationEventTimes[index] != 0.0f && AnimationEventTimes[index] < animation.GetClip(AnimationNames[index]).length)
                            {
                                var animationEvent = new AnimationEvent();
                                animationEvent.time = AnimationEventTimes[index];
                                animationEvent.intParameter = index;
                                animationEvent.messageOptions = SendMessageOptions.DontRequireReceiver;
                                animationEvent.functionName = "PlayAudioClip";
                                animation.GetClip(AnimationNames[index]).AddEvent(animationEvent);
                            }
                            else
                                Debug.Log("ERROR: AnimationEvent " + AnimationNames[index] + " from " + CharacterName + " could not be added. Wrong time. Max Time: " + animation.GetClip(AnimationNames[index]).length);
                        }
                    }
                }
            }
        }

        public void OnDestroy()
        {
        }

        private void PlayNotOneShot(AudioClip theClip, float volume)
        {
            var player = gameObject.GetComponent<AudioSource>();
            if (player != null)
            {
                player.clip = theClip;
                player.volume = volume;
                player.Play();
            }
        }

        /// <summary>
        /// Pitch is randomized between 0.9 and 1.1 even when the clip is then skipped, and entries
        /// flagged in AudioRandoms play only when the random value is 0.6 or less. Volume is the
        /// entry's volume plus or minus 0.1, times the effects volume; for example, 0.5 gives 0.4
        /// to 0.6 before scaling.
        /// </summary>
        public void PlayAudioClip(int index)
        {
            if (AudioClips != null && AudioClips.Length > index && AudioClips[index] != null)
            {
                AudioPlayer.pitch = UnityEngine.Random.Range(0.9f, 1.1f);
                if (AudioRandoms[index] && UnityEngine.Random.value > 0.6)
                    return;

                if (AudioPlayer.enabled)
                    AudioPlayer.PlayOneShot(AudioClips[index], UnityEngine.Random.Range(AudioVolumes[index] - 0.1f, AudioVolumes[index] + 0.1f) * StateManager.EffectsVolume);

                _OneShotPlays++;
            }
        }
    }
}
