using Evolution.IndianHunter.GUI.Converter;
using Evolution.IndianHunter.Types;
using Lanvovio.Mobile;
using Lanvovio.Mobile.UI.Converter;
using System;
using System.Collections.Generic;

namespace Evolution.IndianHunter.GUI.Utilities
{
    /// <summary>
    /// Per-level feather point limits and music. Instances register themselves in a static table
    /// when their Level is set.
    /// </summary>
    public class LevelSettings : Component
    {
        public static LevelSettings Empty {get; private set;}

        static private Dictionary<LevelID, LevelSettings> _LevelSettings;

        /// <summary>
        /// Gets the SoundSetting for the Level
        /// </summary>
        /// <value>The sound setting.</value>
        [XmlTypeConverter(typeof (SoundSettingConverter))]
        public SoundSetting SoundSetting { get; set; }

        /// <summary>
        /// FeatherPoints that are needed to gain the first feather
        /// </summary>
        public int OneFeatherLimit { get; set; }

        /// <summary>
        /// FeatherPoints that are needed to gain the second feather
        /// </summary>
        public int TwoFeatherLimit { get; set; }

        /// <summary>
        /// FeatherPoints that are needed to gain the third feather
        /// </summary>
        public int ThreeFeatherLimit { get; set; }

        /// <summary>
        /// FeatherPoints that are needed to gain the fourth feather
        /// </summary>
        public int FourFeatherLimit { get; set; }

        /// <summary>
        /// FeatherPoints that are needed to gain the fifth feather
        /// </summary>
        public int FiveFeatherLimit { get; set; }

        /// <summary>
        /// Gets or sets the Level.
        /// </summary>
        /// <value>The Level.</value>
        [XmlTypeConverter(typeof(LevelIDConverter))]
        public LevelID? Level
        {
            get { return _LevelID; }

            set
            {
                // The shared Empty fallback is never registered, and a null value is ignored.
                if (this != Empty && value != null)
                {
                    // A second assignment throws, so each instance stays bound to one level. A
                    // later instance for the same level replaces the earlier entry in the table.
                    if (_LevelID != null)
                    {
                        throw new InvalidOperationException("Level can only be set once");
                    }
                    _LevelID = value;
                    _LevelSettings[(LevelID) value] = this;
                }
            }
        }

        private LevelID? _LevelID = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="Evolution.IndianHunter.GUI.Utilities.LevelSettings"/> class.
        /// </summary>
        /// <param name="name">Name.</param>
        public LevelSettings(string name = null)
            : base(name)
        {
        }

        static LevelSettings()
        {
            // The static table is created before Empty, because constructing Empty must not depend
            // on it.
            _LevelSettings = new Dictionary<LevelID, LevelSettings>(13);

            // The FeatherPoint limits
            Empty = new LevelSettings {OneFeatherLimit = 100, TwoFeatherLimit = 200, ThreeFeatherLimit = 300, FourFeatherLimit = 400, FiveFeatherLimit = 500};
        }

        /// <summary>
        /// Get the LevelSettings for the specified Level.
        /// </summary>
        /// <param name="level">The Level</param>
        public static LevelSettings GetSettings(Level level)
        {
            if (level == null)
            {
                throw new ArgumentNullException("level");
            }
            LevelSettings settings;
            // An unregistered level falls back to the shared Empty settings rather than null.
            if (!_LevelSettings.TryGetValue(level.LevelID, out settings))
            {
                settings = Empty;
            }
            return settings;
        }
    }

    /// <summary>
    /// Sound setting code container.
    /// </summary>
    public sealed class SoundSetting : Component
    {
        private static Dictionary<string, SoundSetting> _SoundSettings = 
            new Dictionary<string, SoundSetting>(13);

        /// <summary>
        /// Gets or sets the maximum delay before the next song begins.
        /// </summary>
        /// <value>The maximum delay.</value>
        public float MaximumDelay { get; set; }

        /// <summary>
        /// Gets or sets the minimum delay before the new song begins.
        /// </summary>
        /// <value>The minimum delay.</value>
        public float MinimumDelay { get; set; }

        /// <summary>
        /// Gets or sets the intro.
        /// </summary>
        /// <value>The intro.</value>
        public string Intro { get; set; }

        /// <summary>
        /// Gets or sets the intro volume.
        /// </summary>
        /// <value>The intro volume.</value>
        public float IntroVolume { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="Evolution.IndianHunter.GUI.Utilities.SoundSetting"/> class.
        /// </summary>
        /// <param name="name">Name.</param>
        public SoundSetting(string name = null)
            : base(name)
        {
            MinimumDelay = 0.5f;
            MaximumDelay = 2f;
            IntroVolume = 1f;

            // Each instance registers under its component name (Name: the given name or, without
            // one, the automatic ID). A later one with the same name replaces the earlier entry.
            _SoundSettings[Name] = this;
        }

        /// <summary>
        /// Accepts the child.
        /// </summary>
        /// <returns>The child.</returns>
        /// <param name="child">Child.</param>
        public override bool AcceptsChild(object child)
        {
            // Only SoundTrack children may be nested in XML.
            return child is SoundTrack;
        }

        /// <summary>
        /// Play this instance.
        /// </summary>
        public void Play()
        {
            MusicPlayer.Instance.Play(this);
        }

        /// <summary>
        /// Get the SoundSetting with the specified name.
        /// </summary>
        /// <returns>The settings.</returns>
        /// <param name="name">Name.</param>
        public static SoundSetting GetSettings(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException("level");
            }
            SoundSetting setting;
            // An unknown name returns null rather than throwing.
            if (!_SoundSettings.TryGetValue(name, out setting))
            {
                setting = null;
            }
            return setting;
        }
    }

    /// <summary>
    /// Sound track.
    /// </summary>
    public class SoundTrack
    {
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the volume.
        /// </summary>
        /// <value>The volume.</value>
        public float Volume
        {
            get { return _Volume; }
            // Negative volumes are clamped to 0.
            set { _Volume = UnityEngine.Mathf.Max(0, value); }
        }

        private float _Volume = 1f;
    }
}
