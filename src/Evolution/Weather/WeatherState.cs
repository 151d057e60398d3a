/*
 * Serializable snapshot of one weather condition. WeatherManager builds one for each draw, blends
 * between them and copies the current one with Copy.
 */
using System;

using UnityEngine;

namespace Evolution.Weather
{
    [Serializable]
    public class WeatherState
    {
        [SerializeField]
        private Precip precip = Precip.Dry;

        /// <summary>
        /// Defaults to Light, the first value, which a Dry state keeps.
        /// </summary>
        [SerializeField]
        private PrecipAmount amount;

        [SerializeField]
        private float temperature;

        [SerializeField]
        private float windStrength;

        [SerializeField]
        private float windDirection;

        [SerializeField]
        private float cloudCover;

        [SerializeField]
        private float turbidity;

        [SerializeField]
        private Color cloudColor = new Color(1, 1, 1);

        /// <summary>
        /// Holds a prefab reference when first chosen, and a scene instance once Awake or a
        /// transition instantiates it.
        /// </summary>
        [SerializeField]
        private GameObject ps;

        /// <summary>
        /// Wet is 0 and Dry is 1; WeatherManager's Markov model index order relies on this.
        /// </summary>
        public enum Precip
        {
            Wet,
            Dry,
        }

        public enum PrecipAmount
        {
            Light,
            Moderate,
            Heavy,
            Storm,
        }

        /// <summary>
        /// MemberwiseClone makes a shallow copy: the particle GameObject reference is shared, while
        /// value fields such as the Color are copied.
        /// </summary>
        public WeatherState Copy()
        {
            return (WeatherState) this.MemberwiseClone();
        }

        public Precip PrecipStatus
        {
            get
            {
                return this.precip; 
            }
            
            set
            {
                this.precip = value;
                // Setting the status overwrites turbidity with 1 for Wet and 0 for Dry, so any
                // other turbidity must be assigned after it.
                this.turbidity = (value == Precip.Wet) ? 1 : 0;
            }
        }

        public PrecipAmount PrecipitationAmount
        {
            get
            {
                return this.amount; 
            }
            
            set
            {
                this.amount = value;
            }
        }

        public float CloudCover
        {
            get 
            { 
                return this.cloudCover; 
            }

            set 
            {
                this.cloudCover = value;
            }
        }

        public Color CloudColor
        {
            get 
            { 
                return this.cloudColor; 
            }

            set 
            {
                this.cloudColor = value;
            }
        }

        public float Temperature
        {
            get 
            {
                return this.temperature;
            }

            set 
            {
                this.temperature = value;
            }
        }

        public float WindStrength
        {
            get 
            {
                return this.windStrength;
            }

            set 
            {
                this.windStrength = value;
            }
        }

        public float WindDirection
        {
            get 
            {
                return this.windDirection;
            }

            set 
            {
                this.windDirection = value;
            }
        }

        public float Turbidity
        {
            get 
            {
                return this.turbidity;
            }

            set 
            {
                this.turbidity = value;
            }
        }

        public GameObject ParticleSystem
        {
            get 
            { 
                return this.ps; 
            }

            set 
            {
                this.ps = value;
            }
        }
    }
}
