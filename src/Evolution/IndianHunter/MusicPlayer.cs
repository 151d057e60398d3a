using System.Collections;
using System.Linq;
using Evolution.IndianHunter.GUI.Utilities;
using UnityEngine;

namespace Evolution.IndianHunter
{
    /// <summary>
    /// Plays the music of a SoundSetting: its intro once, then its tracks in turn, with a random
    /// pause between MinimumDelay and MaximumDelay after each. Clips are looked up by name in
    /// IHData; the volume follows StateManager.MusicVolume.
    /// </summary>
    public class MusicPlayer : MonoBehaviour
    {
        private static MusicPlayer _Instance;

        private float _ClipVolume;

        /// <summary>
        /// Created on first use on an object of its own that survives scene loads.
        /// </summary>
        public static MusicPlayer Instance
        {
            get
            {
                if (_Instance == null)
                {
                    var obj = new GameObject("MusicPlayer", typeof(AudioSource), typeof(MusicPlayer));
                    DontDestroyOnLoad(obj);
                    _Instance = obj.GetComponent<MusicPlayer>();
                }

                return _Instance;
            }
        }

        /// <summary>
        /// Stops the current music and starts the setting from its intro.
        /// </summary>
        public void Play(SoundSetting setting)
        {
            StopAllCoroutines();
            StartCoroutine(PlaySetting(setting, 0));
        }

        /// <summary>
        /// Plays the SoundSetting of that name, e.g. "IH:Sound:Map", beginning its tracks at
        /// startTrack; an unknown name keeps the current music.
        /// </summary>
        public void playTitle(string soundName, int startTrack = 0)
        {
            SoundSetting setting = SoundSetting.GetSettings(soundName);
            if (setting == null)
            {
                Debug.LogWarning("MusicPlayer: no sound setting named " + soundName);
                return;
            }

            StopAllCoroutines();
            StartCoroutine(PlaySetting(setting, startTrack));
        }

        private void Update()
        {
            audio.volume = _ClipVolume * StateManager.MusicVolume;
        }

        private IEnumerator PlaySetting(SoundSetting setting, int track)
        {
            AudioClip clip;
            audio.Stop();

            if (setting.Intro != null && IHData.Instance.GetSound(setting.Intro, out clip))
            {
                yield return StartCoroutine(PlayClip(clip, setting.IntroVolume));
            }

            SoundTrack[] tracks = setting.Children.OfType<SoundTrack>().ToArray();
            while (tracks.Length > 0)
            {
                SoundTrack soundTrack = tracks[track % tracks.Length];
                if (IHData.Instance.GetSound(soundTrack.Name, out clip))
                {
                    yield return StartCoroutine(PlayClip(clip, soundTrack.Volume));
                }

                track++;
                yield return new WaitForSeconds(Random.Range(setting.MinimumDelay, setting.MaximumDelay));
            }
        }

        private IEnumerator PlayClip(AudioClip clip, float volume)
        {
            _ClipVolume = volume;
            audio.clip = clip;
            audio.loop = false;
            audio.volume = volume * StateManager.MusicVolume;
            audio.Play();

            yield return new WaitForSeconds(clip.length);
        }
    }
}
