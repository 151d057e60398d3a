/*
 * Plays one looping sound for a group of animals, chosen by which animation the observed animals
 * are playing, and keeps the audio source at the centre of the group. Each frame the source moves
 * to the average position of its siblings. Every tenth frame the observed animals are polled for a
 * name from AnimationNames. When the chosen name changes, the current sound fades out over several
 * frames, then the clip and volume at that name's index start looping. AudioClips, AnimationNames
 * and AudioVolumes are read as parallel arrays by index.
 */
using UnityEngine;

namespace Evolution.IndianHunter.Character.NPC
{
    [RequireComponent(typeof(AudioSource))]
    public class AnimalGroupSoundController : MonoBehaviour
    {

        public AudioClip[] AudioClips;
        public string[] AnimationNames;
        public float[] AudioVolumes;
        public Transform[] ObjectsToObserve;


        private AudioSource AudioPlayer;
        /// <summary>
        /// Name whose clip is playing or about to play. An empty string means no listed animation
        /// was found.
        /// </summary>
        private string currentAnimationName = "";
        private Transform group;
        private bool fadeOut = false;
        /// <summary>
        /// Volume in hundredths during a fade. It starts from the current volume and drops by 5 per
        /// frame.
        /// </summary>
        private int fadeOutCounter = 100;
        /// <summary>
        /// Cycles from 0 to 9; the group sound is re-evaluated whenever it is 0.
        /// </summary>
        int updateDateCounter;

        public void Awake()
        {
        }

        public void Start()
        {
            AudioPlayer = GetComponent<AudioSource>();
            // The parent is treated as the group, and all its other children are averaged for the
            // sound position.
            this.group = this.transform.parent;
        }


        public void Update()
        {
            this.SetSoundPosition();

            if (updateDateCounter % 10 == 0)
            {
                this.GetNewSoundForGroup();
            }

            if (this.fadeOut) this.HandleFadeOutSound();
            this.updateDateCounter++;

            if (this.updateDateCounter >= 10) this.updateDateCounter = 0;

        }

        public void OnDestroy()
        {
        }




        /// <summary>
        /// Only the first three entries of ObjectsToObserve vote, and later entries are ignored.
        /// The first entry's animation is the default, and the second keeps it if it plays the same
        /// one. When the first two differ, the third decides: the second's animation wins if the
        /// third plays it; otherwise the third's own listed animation wins if it plays neither. For
        /// example, A, B, B gives B; A, B, C gives C; and A, B, A keeps A.
        /// </summary>
        private void GetNewSoundForGroup()
        {
            string animationName = "";
            string tempAnimationName = "";
            string tempAnimationName2 = "";
            int i = 0;
            foreach (Transform child in ObjectsToObserve)
            {
                if (i == 0)
                {
                    animationName = GetPlayingAnimName(child);
                }
                if (i == 1)
                {
                    if (!child.animation.IsPlaying(animationName))
                    {
                        tempAnimationName = GetPlayingAnimName(child);
                    }
                    else
                    {
                        tempAnimationName = animationName;
                    }
                }
                if (i == 2)
                {
                    if (animationName != tempAnimationName)
                    {

                        if (child.animation.IsPlaying(tempAnimationName))
                        {
                            animationName = tempAnimationName;
                        }
                        else
                        {
                            if (!child.animation.IsPlaying(animationName))
                            {
                                tempAnimationName2 = this.GetPlayingAnimName(child);
                                if (tempAnimationName2 != "") animationName = tempAnimationName2;
                            }
                        }
                    }
                }

                i++;
            }

            // A change restarts the fade from the current volume even while an earlier fade is
            // still running, and currentAnimationName is updated at once.
            if (animationName != currentAnimationName)
            {
                currentAnimationName = animationName;
                fadeOutCounter = (int)(audio.volume * 100);
                fadeOut = true;
            }
        }

        private void SetSoundPosition()
        {
            Vector3 avg = new Vector3(0f, 0f, 0f);
            int i = 0;
            foreach (Transform child in this.group)
            {
                if (child != this.transform)
                {
                    avg = avg + child.position;
                    i++;
                }
            }

            // Mean of the sibling positions; for example, siblings at x = 0 and x = 4 put the
            // source at x = 2.
            this.transform.position = new Vector3(avg.x / i, avg.y / i, avg.z / i);
        }

        /// <summary>
        /// Returns the first name in AnimationNames that the child is playing, so list order sets
        /// the priority when several play. Returns an empty string if none plays.
        /// </summary>
        private string GetPlayingAnimName(Transform child)
        {
            foreach (var name in this.AnimationNames)
            {
                if (child.animation.IsPlaying(name)) return name;
            }
            return "";
        }

        /// <summary>
        /// Example: a volume of 0.8 gives a counter of 80, which reaches 0 after 16 calls and
        /// triggers the switch. Until then the volume is set to counter / 100.
        /// </summary>
        private void HandleFadeOutSound()
        {
            fadeOutCounter = fadeOutCounter - 5;
            if (fadeOutCounter <= 0)
            {
                int i = 0;
                foreach (string s in AnimationNames)
                {
                    if (s == currentAnimationName) break;
                    i++;
                }

                // When no index is found, for example an empty name because nothing listed is
                // playing, the source stays stopped and silent.
                if (i >= this.AnimationNames.Length)
                {
                    i = 0;
                    this.fadeOut = false;
                    this.audio.Stop();
                }
                else
                {
                    this.fadeOut = false;
                    this.audio.Stop();
                    audio.clip = AudioClips[i];
                    audio.volume = AudioVolumes[i];
                    var audioIsEnabled = this.audio.enabled;
                    // Play is skipped while the AudioSource is disabled, but the clip, volume and
                    // loop flag are still set.
                    if (audioIsEnabled) audio.Play();
                    audio.loop = true;
                }
            }
            else audio.volume = fadeOutCounter * 0.01f;
        }
    }
}
