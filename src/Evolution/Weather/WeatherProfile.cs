/*
 * Serializable climate settings that WeatherManager reads: two precipitation transition entries,
 * probabilities for amounts and cloud presets, a temperature range and a wind distribution. The
 * temperature and wind-mean setters clamp against the current bounds, so set the bounds first.
 */
using System;

using UnityEngine;

namespace Evolution.Weather
{
    [Serializable]
    public class WeatherProfile
    {
        /// <summary>
        /// Entry r becomes the first column of row r in the Markov matrix; both entries are zero by
        /// default.
        /// </summary>
        [SerializeField]
        private float[] pPrecipTransitions = new float[2];

        /// <summary>
        /// One weight per amount in PrecipAmount order; each entry is compared against its own
        /// uniform draw, so the weights need not sum to one.
        /// </summary>
        [SerializeField]
        private float[] pPrecipProbability = new float[] { 0.25f, 0.25f, 0.25f, 0.25f };

        /// <summary>
        /// One weight per cloud preset; a zero entry cannot be chosen unless every entry is zero.
        /// </summary>
        [SerializeField]
        private float[] pCloudCover = new float[] { 0.25f, 0.25f, 0.25f, 0.25f };

        [SerializeField]
        private float minTemperature = 10;

        [SerializeField]
        private float maxTemperature = 20;

        [SerializeField]
        private float maxWindStrength = 2;

        [SerializeField]
        private float minWindStrength = 0;

        [SerializeField]
        private float windStrengthDeviation = 0.05f;

        [SerializeField]
        private float windStrengthMean = 1;

        public float MinTemperature
        {
            get 
            { 
                return this.minTemperature; 
            }

            set
            {
                // Capped at the current maximum: raising the minimum to 30 while the maximum is 20
                // stores 20, so raise the maximum first.
                this.minTemperature = Mathf.Min(value, this.maxTemperature);
            }
        }

        public float MaxTemperature
        {
            get 
            { 
                return this.maxTemperature; 
            }
            
            set 
            {
                this.maxTemperature = Mathf.Max(value, this.minTemperature);
            }
        }

        public float MaxWindStrength
        {
            get 
            {
                return this.maxWindStrength; 
            }

            set 
            {
                this.maxWindStrength = value;
            }
        }

        public float MinWindStrength
        {
            get 
            { 
                return this.minWindStrength; 
            }
            
            set 
            {
                this.minWindStrength = value;
            }
        }

        public float WindStrengthDeviation
        {
            get 
            { 
                return this.windStrengthDeviation; 
            }
            
            set 
            {
                this.windStrengthDeviation = Mathf.Clamp(value, 0, this.maxWindStrength);
            }
        }

        public float WindStrengthMean
        {
            get 
            {
                return this.windStrengthMean; 
            }

            set 
            {
                // Kept within the wind range because RandomGaussian rejects a mean outside it;
                // changing the minimum or maximum later does not clamp it again.
                this.windStrengthMean = Mathf.Clamp(value, this.minWindStrength, this.MaxWindStrength);
            }
        }

        /// <summary>
        /// Returns the stored array itself, so edits to that array change the profile.
        /// </summary>
        public float[] GetTransitionProbabilityMatrix()
        {
            return pPrecipTransitions;
        }

        public void SetTransitionProbabilityMatrix(float[] matrix)
        {
            this.pPrecipTransitions = matrix;
        }

        public float[] GetPrecipitationProbabilityMatrix()
        {
            return pPrecipProbability;
        }

        public void SetPrecipitationProbabilityMatrix(float[] matrix)
        {
            this.pPrecipProbability = matrix;
        }

        public float[] GetCloudProbabilityMatrix()
        {
            return pCloudCover;
        }

        public void SetCloudMatrix(float[] matrix)
        {
            pCloudCover = matrix;
        }
    }
}
