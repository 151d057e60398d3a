/*
 * Shows the player's current noise as a vertical bar whose fill texture switches between quiet,
 * mid and loud. Subscription runs in two steps: on a player change it drops the old character's
 * handlers and waits for the new character's CharacterInitialized, and only then attaches to that
 * character's NoiseSystem, whose NoiseChanged drives the bar.
 */
using Evolution.IndianHunter.Character;
using Lanvovio.Mobile;
using Lanvovio.Mobile.UI;
using Lanvovio.Mobile.UI.Converter;
using UnityEngine;

namespace Evolution.IndianHunter.GUI.Controls
{
    public class SneakBar : ProgressBar
    {
        [XmlTypeConverter(typeof(TextureConverter))]
        public Texture ProgressLoud
        {
            get { return _ProgressLoud; }
            set { if (value != _ProgressLoud) { _ProgressLoud = value; } }
        }
        private Texture _ProgressLoud;

        [XmlTypeConverter(typeof(TextureConverter))]
        public Texture ProgressQuiet
        {
            get { return _ProgressQuiet; }
            set { if (value != _ProgressQuiet) { _ProgressQuiet = value; } }
        }
        private Texture _ProgressQuiet;

        [XmlTypeConverter(typeof(TextureConverter))]
        public Texture ProgressMid
        {
            get { return _ProgressMid; }
            set { if (value != _ProgressMid) { _ProgressMid = value; } }
        }
        private Texture _ProgressMid;

        public int LoudThreshold { get; set; }
        public int QuietThreshold { get; set; }

        public SneakBar(string name) : base(name)
        {
            EvoApplication.PlayerCharacterChanged += PlayerCharacterChanged;
            this.Vertical = true;
        }

        public void PlayerCharacterChanged(ICharacter oldChar)
        {
            if (oldChar != null)
            {
                ((CharacterBase)oldChar).CharacterInitialized -= HandleCharacterInitialized;
                // The NoiseSystem is fetched again from the old character's game object because
                // that is where HandleCharacterInitialized subscribed.
                NoiseSystem noiseSystem = ((CharacterBase)oldChar).gameObject.GetComponent<NoiseSystem>();
                if (noiseSystem != null)
                {
                    noiseSystem.NoiseChanged -= NoiseChanged;
                }
            }

            if (EvoApplication.PlayerCharacter != null)
            {
                ((CharacterBase)EvoApplication.PlayerCharacter).CharacterInitialized +=
                    HandleCharacterInitialized;
            }
        }

        public void HandleCharacterInitialized()
        {
            ((CharacterBase)EvoApplication.PlayerCharacter).gameObject.GetComponent<NoiseSystem>().NoiseChanged += NoiseChanged;
        }

        public void NoiseChanged(NoiseSystem system, float noise)
        {
            // Both comparisons are strict, so a noise exactly on either threshold shows the mid
            // texture; with LoudThreshold 15 and QuietThreshold 5, noise 15 is mid and 15.5 is
            // loud.
            if (noise > LoudThreshold)
            {
                ProgressBarFull = ProgressLoud;
            }
            else if (noise < QuietThreshold)
            {
                ProgressBarFull = ProgressQuiet;
            }
            else
            {
                ProgressBarFull = ProgressMid;
            }

            // Noise is scaled by a fixed 20, so noise 10 fills half the bar and 20 fills it.
            progress = noise / 20;
        }
    }
}
