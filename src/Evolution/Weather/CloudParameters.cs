/*
 * Holds serializable cloud settings for a sky layer: coverage, sharpness, brightness and
 * turbidity, plus colour, height, drift direction and speed. Cover, Sharpness and Brightness are
 * clamped to 0–1 when set, while the other setters store their values unchanged. Choosing a Preset
 * overwrites cover, turbidity and, for most presets, colour in one step. Later edits to single
 * values leave the stored preset as it was.
 */
using UnityEngine;

namespace Evolution.Weather
{
    [System.Serializable]
    public class CloudParameters
    {
        [SerializeField]
        private float cover;
        [SerializeField]
        private float sharpness;
        [SerializeField]
        private float turbidity = 0;        
        public Color CloudColor
        {
            get { return color; }
            set { color = value; }
        }

        public float Cover
        {
            get { return cover;  }
            set
            {
                cover = Mathf.Clamp01(value);
            }
        }

        public float Sharpness
        {
            get { return sharpness; }
            set
            {
                sharpness = Mathf.Clamp01(value);
            }
        }

        public float Brightness
        {
            get
            {
                return brightness;
            }
            set
            {
                brightness = Mathf.Clamp01(value);
            }
        }

        public float Height
        {
            get
            {
                return height;                
            }
            set
            {
                height = value;
            }
        }

        public float AngleDirection
        {
            // The getter returns the angle in radians from Atan2, between -π and π, while the
            // setter takes degrees. Setting 90 yields direction (0, 1), and reading it back gives
            // about 1.571.
            get { return Mathf.Atan2(direction.y, direction.x); }
            set
            {
                // C# % keeps the sign, so -450 becomes -90. Cos and sin handle negative angles, so
                // the direction is still a unit vector.
                value = value % 360;
                direction.x = Mathf.Cos(Mathf.Deg2Rad*value);
                direction.y = Mathf.Sin(Mathf.Deg2Rad*value);
            }
        }

        public Vector2 Direction
        {
            get { return direction; }
            set { direction = value; }
        }

        public float Speed
        {
            get { return speed; }
            set { speed = value; }
        }

        public float Turbidity 
        { 
            get
            {
                return turbidity;
            }
            set
            {
                turbidity = value;
            }
        }
        
        [SerializeField]
        private Presets preset = Presets.Clear;
                
        /// <summary>
        /// Custom is -1 and Clear starts at 1, so Few, Broken and Overcast are 2, 3 and 4. A value
        /// of 0 is not a member and falls to the default case of the Preset setter.
        /// </summary>
        public enum Presets
        {
            Custom = -1,             
            Clear = 1,
            Few,
            Broken,
            Overcast
        }

        public Presets Preset
        {
            get { return preset; }
            set
            {                
                // The preset is stored before the switch, so even an undefined value that only
                // logs a warning is kept.
                preset = value;
                switch (value)
                {
                    case Presets.Clear:
                        // Clear leaves the colour untouched, so it keeps whatever a previous
                        // preset or edit set.
                        cover = 0;
                        turbidity = 0;                        
                        break;
                    case Presets.Few:
                        cover = 0.41f;
                        turbidity = 1;
                        color = new Color(1f, 1f, 1f);
                        turbidity = 0;
                        break;
                    case Presets.Broken:
                        cover = 0.59f;
                        color = new Color(0.95f, 0.95f, 0.95f);
                        turbidity = 0;
                        break;
                    case Presets.Overcast:
                        cover = 1f;
                        color = new Color(0.87f, 0.87f, 0.87f);
                        turbidity = 1;
                        break;
                    case Presets.Custom:
                        break;
                    default:
                        Debug.LogWarning("CLOUDPARAMETERS: Preset does not exist!");
                        break;
                }
            }
        }

        [SerializeField]
        private Color color = new Color(1f,1f,1f);
        [SerializeField]
        private float brightness = 1f;
        [SerializeField]
        private float height = 1f;
        [SerializeField]
        private Vector2 direction = Vector2.zero;
        [SerializeField]
        private float speed = 1f;  
    }
}
