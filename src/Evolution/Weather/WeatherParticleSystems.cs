/*
 * Holds eight precipitation prefabs, light, moderate, heavy and storm for both rain and snow,
 * serialized for the inspector. WeatherManager.GetParticleSystem picks one by temperature and
 * amount and instantiates a copy, so instantiating does not replace the references stored here.
 */
using System;

using UnityEngine;

namespace Evolution.Weather
{
    [Serializable]
    public class WeatherParticleSystems
    {
        [SerializeField]
        private GameObject lightRain;

        [SerializeField]
        private GameObject modRain;

        [SerializeField]
        private GameObject heavyRain;

        [SerializeField]
        private GameObject thunderstorm;

        [SerializeField]
        private GameObject lightSnow;

        [SerializeField]
        private GameObject modSnow;

        [SerializeField]
        private GameObject heavySnow;

        [SerializeField]
        private GameObject blizzard;

        public GameObject LightRain
        {
            get { return this.lightRain; }
            set { this.lightRain = value; }
        }

        public GameObject ModerateRain
        {
            get { return this.modRain; }
            set { this.modRain = value; }
        }

        public GameObject HeavyRain
        {
            get { return this.heavyRain; }
            set { this.heavyRain = value; }
        }

        /// <summary>
        /// The rain slot for the Storm amount.
        /// </summary>
        public GameObject Thunderstorm
        {
            get { return this.thunderstorm; }
            set { this.thunderstorm = value; }
        }

        public GameObject LightSnow
        {
            get { return this.lightSnow; }
            set { this.lightSnow = value; }
        }

        public GameObject ModerateSnow
        {
            get { return this.modSnow; }
            set { this.modSnow = value; }
        }

        public GameObject HeavySnow
        {
            get { return this.heavySnow; }
            set { this.heavySnow = value; }
        }

        /// <summary>
        /// The snow slot for the Storm amount.
        /// </summary>
        public GameObject Blizzard
        {
            get { return this.blizzard; }
            set { this.blizzard = value; }
        }
    }
}
