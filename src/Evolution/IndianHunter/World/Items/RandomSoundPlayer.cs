/*
 * Plays the Clips in order, one at a time, after a random delay each, with random pitch, scaled by
 * the global effects volume. A RandomThunderPlayer on the same object runs its lights before every
 * clip, and a clip is skipped while any of the listed animations is playing. Start and Update keep
 * the AudioSource volume tied to StateManager.EffectsVolume, rescaling whenever that value
 * changes.
 */
using System.Collections;
using UnityEngine;

namespace Evolution.IndianHunter.World.Items
{
    [RequireComponent(typeof(AudioSource))]
    [AddComponentMenu("! EVO !/Sounds/RandomSoundPlayer")]
    public class RandomSoundPlayer : MonoBehaviour
    {
        public float MinimumDelay = 3;
        public float MaximumDelay = 10;
        public float Volume = 1;
        public float MinimumPitch = 0.9f;
        public float MaximumPitch = 1.0f;
        public AudioClip[] Clips;

        /// <summary>
        /// The AudioSource volume set in the scene, used as the base that the effects volume
        /// scales.
        /// </summary>
        private float _OriginalVolume;
        /// <summary>
        /// Starts at 0, so the first Update rescales whenever the effects volume is non-zero.
        /// </summary>
        private float _OldEffectsVolume;
        public string[] AnimationNames;

        //Start is called before the first frame update
        private void Awake()
        {
            // Started in Awake, so it runs before Start reads the base volume.
            StartCoroutine(PlaySounds());
        }

        private void Start()
        {
            _OriginalVolume = audio.volume;
            audio.volume = _OriginalVolume*StateManager.EffectsVolume;
        }

        private void Update()
        {
            if (_OldEffectsVolume != StateManager.EffectsVolume)
            {
                audio.volume = _OriginalVolume*StateManager.EffectsVolume;
                _OldEffectsVolume = StateManager.EffectsVolume;
            }
        }

        private IEnumerator PlaySounds()
        {
            var source = GetComponent<AudioSource>();
            var thunder = GetComponent<RandomThunderPlayer>();

            if (Clips != null && Clips.Length > 0)
            {
                while (true)
                {
                    // Cycles the clips in array order forever; the while never exits once clips
                    // exist.
                    for (var i = 0; i < Clips.Length; i++)
                    {
                        // Delay is drawn anew per clip; with defaults 3 and 10 it lies between 3
                        // and 10 seconds.
                        yield return new WaitForSeconds(Random.Range(MinimumDelay, MaximumDelay));

                        if (thunder != null)
                        {
                            // Waits for the thunder lights to finish before the sound plays.
                            yield return StartCoroutine(thunder.PlayLights());
                        }

                        // A skipped clip still waits its full length below, so the timing stays
                        // the same.
                        if (!_IsAnyAnimationPlaying())
                        {
                            source.clip = Clips[i];
                            source.pitch = Random.Range(MinimumPitch, MaximumPitch);
                            // Uses the Volume field, not the scene base volume that Update
                            // applies.
                            source.volume = Volume*StateManager.EffectsVolume;

                            if (source.enabled)
                                source.Play();
                        }

                        // Wait until sound is complete
                        yield return new WaitForSeconds(Clips[i].length);
                    }
                }
            }

            // Reached only when Clips is null or empty.
            Debug.Log("No Clips in Random Sound Player Defined!");
        }

        private bool _IsAnyAnimationPlaying()
        {
            if (AnimationNames != null)
            {
                foreach (var animName in AnimationNames)
                {
                    // Checks the Animation component on this object by clip name; any one playing
                    // counts.
                    if (animation.IsPlaying(animName))
                        return true;
                }
            }

            return false;
        }
    }
}
