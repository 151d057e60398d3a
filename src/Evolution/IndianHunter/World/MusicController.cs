/*
 * Plays a MusicTracks clip on the attached AudioSource, first waiting for the current clip to
 * finish its pass. PlayMusic stores the delay, index and loop flag in fields. The _WaitForMusic
 * and _WaitForNextMusic coroutines read these fields when they fire. PlaySound then applies them
 * and records the new clip's length for the next delay.
 */
using UnityEngine;
using System.Collections;

namespace Evolution.IndianHunter.World
{
    public class MusicController : MonoBehaviour
    {

        public AudioClip[] MusicTracks;
        private float _TrackLength;

        private int _Index;
        private bool _Loop;
        private float _TimeToWait;

        public void PlayMusic(bool Loop, int Index, bool StartNext)
        {
            // An index at or beyond the array length does nothing.
            if(Index < MusicTracks.Length)
            {
                _TimeToWait = 0;
                if(audio.isPlaying)
                {
                    // Time left in the current pass: with a 60-second track at time 75, 75 % 60 =
                    // 15, so the wait is 45 seconds.
                    _TimeToWait = _TrackLength - (audio.time % _TrackLength);
                }

                // Stopping by name works because both coroutines are started by name; a pending
                // switch from an earlier call is dropped, so only the latest request plays.
                StopCoroutine("_WaitForMusic");
                StopCoroutine("_WaitForNextMusic");

                _Loop = Loop;
                _Index = Index;
                StartCoroutine("_WaitForMusic");
                // The following track, looped, starts one track length after the wait ends.
                if(StartNext && Loop == false && Index+1 < MusicTracks.Length)
                {
                    StartCoroutine("_WaitForNextMusic");
                }
            }
        }

        /// <summary>
        /// Only playback stops; a waiting coroutine is not stopped and still starts its track
        /// later.
        /// </summary>
        public void StopMusic()
        {
            if(audio != null && audio.clip != null)
            {
                audio.Stop();
            }
        }

     

        IEnumerator _WaitForMusic()
        {
            yield return new WaitForSeconds(_TimeToWait);
            PlaySound();
        }

        IEnumerator _WaitForNextMusic()
        {
            yield return new WaitForSeconds(_TimeToWait + MusicTracks[_Index].length);
            // The following track always loops, and _Index moves forward so PlaySound picks it.
            _Loop = true;
            _Index = _Index + 1;
            PlaySound();
        }

        private void PlaySound()
        {
            audio.clip = MusicTracks[_Index];
            audio.loop = _Loop;
            audio.volume = StateManager.MusicVolume;
            _TrackLength = audio.clip.length;
            audio.Play();
        }
    }
}
