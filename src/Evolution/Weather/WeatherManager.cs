/*
 * Drives a random weather cycle. Every UpdateTimeInterval seconds, Update asks GenerateState to
 * draw a new state: precipitation from a two-state Markov model built in Awake, then amount, cloud
 * preset, temperature and wind. ChangeToNewState then blends to that state with parallel
 * coroutines for clouds, lighting and precipitation. The cloud coroutine and the precipitation
 * step each add one to transitionCounter, and WaitForTransitionCompletion promotes nextState to
 * curState once the count reaches two. While isInTransition is set, Update stops counting time and
 * SetWeatherStateTo does nothing; precipitation prefabs are instantiated, parented to the main
 * camera and destroyed once faded out.
 */
using System;
using System.Linq;

using UnityEngine;

namespace Evolution.Weather
{
    /// <summary>
    /// Unity adds the two required components if they are missing, but the dcm field must still be
    /// assigned, because Start, InitParticleSystem and every transition read it.
    /// </summary>
    [RequireComponent(typeof(DayNightCycleManager), typeof(DomeComponentManager))]
    public class WeatherManager : MonoBehaviour
    {
        [SerializeField]
        private bool updateWeatherState = true;
        /// <summary>
        /// Seconds counted in Update before a new state is drawn; the count must exceed this value,
        /// so with 300 the draw happens on the first frame after 300 seconds.
        /// </summary>
        [SerializeField]
        private float updateEverySeconds = 300;
        /// <summary>
        /// Whole blend length; each faded part runs over half of it, so 60 gives two 30-second
        /// phases.
        /// </summary>
        [SerializeField]
        private float transitionLengthInSeconds = 60;
        [SerializeField]
        private WeatherProfile weatherProfile = new WeatherProfile();
        [SerializeField]
        private WeatherParticleSystems particleSystems = new WeatherParticleSystems();
        /// <summary>
        /// Starting weather set in the inspector; Awake seeds the Markov model from its
        /// PrecipStatus and, when it is Wet, instantiates its particle system.
        /// </summary>
        [SerializeField]
        private WeatherState curState = new WeatherState();
        
        [SerializeField]
        private DomeComponentManager dcm;
        /// <summary>
        /// Two-state precipitation model with index 0 for Wet and 1 for Dry, matching the Precip
        /// enum order; it is built once in Awake from the profile, so later Climate changes do not
        /// reach it.
        /// </summary>
        private MarkovModel precipTransitions;
        /// <summary>
        /// Shallow copy of curState taken when a new state is drawn; the blends lerp from it and
        /// the night temperature reads its Temperature.
        /// </summary>
        private WeatherState prevState;
        private WeatherState nextState;
        private bool isInTransition;
        /// <summary>
        /// Counts the finished parts of the running transition; two means done, and
        /// OnTransitionComplete then resets it to zero.
        /// </summary>
        private int transitionCounter;
        /// <summary>
        /// Seconds accumulated by Update; reset to zero on each draw, including a failed one, and
        /// on a forced state.
        /// </summary>
        private float timeSinceLastGeneration;
        /// <summary>
        /// Sun intensity from the previous temperature draw, floored at 0.25 by
        /// GenerateTemperature.
        /// </summary>
        private float prevSunIntensity;
        private float curSunIntensity;
        /// <summary>
        /// Temperatures above this pick rain prefabs; this value and below pick snow.
        /// </summary>
        private const float TEMPERATURE_SNOW_THRESHOLD = 2;

        public DomeComponentManager DCM
        {
            get { return this.dcm; }
            set { this.dcm = value; }
        }

        /// <summary>
        /// When false, Update neither counts time nor draws states; a transition already running
        /// still finishes.
        /// </summary>
        public bool IsWeatherUpdated
        {
            get { return this.updateWeatherState; }
            set { this.updateWeatherState = value; }
        }

        /// <summary>
        /// Each coroutine reads this when it computes its wait and its rate, so a change only
        /// affects phases that start after it.
        /// </summary>
        public float TransitionDuration
        {
            get { return this.transitionLengthInSeconds; }
            set { this.transitionLengthInSeconds = value; }
        }

        public bool IsInTransition
        {
            get
            {
                return this.isInTransition; 
            }
        }

        public float UpdateTimeInterval
        {
            get 
            { 
                return this.updateEverySeconds; 
            }

            set 
            {
                this.updateEverySeconds = value;
            }
        }

        /// <summary>
        /// Replacing the profile changes later amount, cloud, temperature and wind draws, but not
        /// the precipitation transition model built in Awake.
        /// </summary>
        public WeatherProfile Climate
        {
            get
            { 
                return this.weatherProfile;
            }

            set 
            {
                this.weatherProfile = value; 
            }
        }

        /// <summary>
        /// Setting this swaps the state directly, with no blend and no particle instance created.
        /// </summary>
        public WeatherState Current
        {
            get 
            { 
                return this.curState; 
            }

            set 
            {
                this.curState = value;
            }
        }

        /// <summary>
        /// Target of the running or last transition; null until the first draw or forced state.
        /// </summary>
        public WeatherState Next
        {
            get 
            { 
                return this.nextState; 
            }
        }

        public WeatherParticleSystems ParticleSystems
        {
            get { return this.particleSystems; }
            set { this.particleSystems = value; }
        }

        /// <summary>
        /// Initial probabilities are one-hot: {1, 0} when the inspector state is Wet and {0, 1}
        /// when it is Dry, and only a Wet start instantiates a particle system.
        /// </summary>
        private void Awake()
        {
            float[] initValues;

            if (this.curState.PrecipStatus == WeatherState.Precip.Dry)
            {
                initValues = new float[2] { 0, 1 };
            }
            else
            {
                initValues = new float[2] { 1, 0 };
                this.InitParticleSystem();
            }

            // The profile's two transition entries become a 2x2 matrix whose rows sum to one; see
            // CreateTransitionMatrix.
            this.precipTransitions = new MarkovModel(initValues, this.CreateTransitionMatrix(this.weatherProfile.GetTransitionProbabilityMatrix()));
        }

        private void Start()
        {
            // Seeds the sun intensity that the first temperature draw uses as its previous value;
            // dcm and its sun must be ready by Start.
            this.curSunIntensity = this.CalcRadiationIntensity();
        }

        private void Update()
        {
            if (this.IsWeatherUpdated && !this.isInTransition)
            {
                this.timeSinceLastGeneration += Time.deltaTime;

                // The && short-circuits, so GenerateState runs only after the interval passes; a
                // false result skips the transition, but the timer has already restarted.
                if (this.timeSinceLastGeneration > this.UpdateTimeInterval &&
                    this.GenerateState())
                {
                    this.ChangeToNewState();
                }
            }
        }

        /// <summary>
        /// Snapshots curState into prevState and fills a fresh nextState from random draws; returns
        /// false only when the precipitation draw yields neither Dry nor Wet.
        /// </summary>
        private bool GenerateState()
        {
            // Reset first so that even a failed draw waits a full interval before the next try.
            this.timeSinceLastGeneration = 0;

            this.prevState = this.curState.Copy();
            this.nextState = new WeatherState();

            CloudParameters cloudResult = new CloudParameters();

            WeatherState.Precip precipResult = this.GeneratePrecipitationStatus();

            switch(precipResult)
            {
                case WeatherState.Precip.Dry:
                    this.nextState.PrecipStatus = WeatherState.Precip.Dry;
                    break;

                case WeatherState.Precip.Wet:
                    this.nextState.PrecipStatus = WeatherState.Precip.Wet;
                    // Only Wet draws an amount; a Dry nextState keeps the default Light.
                    this.nextState.PrecipitationAmount = this.GetPrecipAmount();
                    break;

                default:
                    return false;
            }

            // The preset is assigned to a fresh CloudParameters, and its Cover, CloudColor and
            // Turbidity are then read back into nextState.
            cloudResult.Preset = GetCloudType(this.nextState.PrecipStatus, this.nextState.PrecipitationAmount);

            this.nextState.CloudCover = cloudResult.Cover;
            this.nextState.CloudColor = cloudResult.CloudColor;
            // This comes after PrecipStatus was set, because that setter writes turbidity as 1 or
            // 0; the preset's turbidity overrides it.
            this.nextState.Turbidity = cloudResult.Turbidity;
            // Temperature needs CloudCover first; the weights are 0.65 for sun intensity, 0.1 for
            // the uncovered sky by day and 0.5 at night.
            this.nextState.Temperature = this.GenerateTemperature(0.65f, 0.1f, 0.5f, this.nextState.CloudCover);

            if (this.nextState.PrecipStatus == WeatherState.Precip.Wet)
            {
                // The prefab depends on temperature, so this follows the temperature draw: above 2
                // gives rain, otherwise snow.
                this.nextState.ParticleSystem = this.GetParticleSystem(this.nextState.Temperature, this.nextState.PrecipitationAmount);
            }

            if (this.nextState.PrecipitationAmount == WeatherState.PrecipAmount.Storm)
            {
                // A storm skips the Gaussian draw and takes the profile's maximum wind.
                this.nextState.WindStrength = this.weatherProfile.MaxWindStrength;
            }
            else
            {
                // Normal draw around the profile mean, redrawn until it falls within the minimum
                // and maximum wind strength.
                this.nextState.WindStrength = this.RandomGaussian(
                    this.weatherProfile.WindStrengthMean,
                    this.weatherProfile.WindStrengthDeviation,
                    this.weatherProfile.MinWindStrength,
                    this.weatherProfile.MaxWindStrength);
            }

            return true;
        }

        private void DebugWeather(WeatherState state, CloudParameters clouds)
        {
            Debug.Log("Precip Type: " + this.nextState.PrecipStatus.ToString());

            if (this.nextState.PrecipStatus == WeatherState.Precip.Wet)
            {
                Debug.Log("Precip Type: " + this.nextState.PrecipitationAmount.ToString());
            }

            Debug.Log("Cloud Preset: " + clouds.Preset.ToString());

            Debug.Log("Temperature: " + this.nextState.Temperature);

            Debug.Log("Wind Strength:" + this.nextState.WindStrength);
        }

        /// <summary>
        /// states[0] is taken as the chance of Wet: a uniform rand at or below it gives Wet, and
        /// above it gives Dry. With states {0.3, 0.7}, rand 0.5 gives Dry and rand 0.2 gives Wet. A
        /// null Evaluate result yields (Precip)(-1), which GenerateState treats as a failure.
        /// </summary>
        private WeatherState.Precip GeneratePrecipitationStatus()
        {
            float[] states = this.precipTransitions.Evaluate();
            float rand = UnityEngine.Random.Range(0f, 1f);

            if (states != null)
            {
                if (rand - states[0] > 0)
                    return WeatherState.Precip.Dry;
                else
                    return WeatherState.Precip.Wet;
            }
            else
            {
                return (WeatherState.Precip) (-1);
            }
        }

        /// <summary>
        /// Dry draws one preset from the profile's cloud probabilities; Wet always returns
        /// Overcast.
        /// </summary>
        private CloudParameters.Presets GetCloudType(WeatherState.Precip precip, WeatherState.PrecipAmount amount)
        {
            //// 0 - Isolated Clouds
            //// 1 - Scattered Clouds
            //// 2 - Broken Clouds
            //// 3 - Overcast 
            //// 4 - Sky Cover (Fair)
            //// 5 - Sky Cover (Overcast)

            if(precip == WeatherState.Precip.Dry)
            {
                float[] cloudSelection = this.weatherProfile.GetCloudProbabilityMatrix();
                float[] cloudResults = new float[cloudSelection.Length];

                for (int i = 0; i < cloudResults.Length; i++)
                {
                    // A zero probability gets a vote of 1, which can only win if every entry is
                    // zero; a positive p votes rand minus p, which is always below 1.
                    if (cloudSelection[i] == 0)
                    {
                        cloudResults[i] = 1;
                    }
                    else
                    {
                        cloudResults[i] = UnityEngine.Random.Range(0f, 1f) - cloudSelection[i];
                    }
                }

                // The lowest vote wins and ties go to the first index; the index plus one is cast
                // to the preset. For p {0.5, 0, 0.2, 0.3} and rands 0.6, 0.1 and 0.9 on the
                // nonzero entries, the votes are {0.1, 1, -0.1, 0.6}, so index 2 gives preset
                // value 3.
                return (CloudParameters.Presets) Array.IndexOf(cloudResults, cloudResults.Min()) + 1;
            }
            else
            {
                return CloudParameters.Presets.Overcast;
            }
        }

        /// <summary>
        /// Uses the same lowest-vote draw over the profile's precipitation probabilities, but casts
        /// the index with no offset, so 0 is Light and 3 is Storm, and zero entries are not
        /// excluded. With four 0.25 entries and rands 0.9, 0.3, 0.6 and 0.1, the votes are {0.65,
        /// 0.05, 0.35, -0.15}, and Storm wins.
        /// </summary>
        private WeatherState.PrecipAmount GetPrecipAmount()
        {
            ////0 - Light
            ////1 - Moderate
            ////2 - Heavy
            ////3 - Storm

            float[] amountSelection = this.weatherProfile.GetPrecipitationProbabilityMatrix();
            float[] votes = new float[amountSelection.Length];

            for (int i = 0; i < votes.Length; i++)
            {
                votes[i] = UnityEngine.Random.Range(0f, 1f) - amountSelection[i];
            }

            return (WeatherState.PrecipAmount) Array.IndexOf(votes, votes.Min());
        }

        /// <summary>
        /// Same draw returned as a 1-based index, so Light is 1 and Storm is 4.
        /// </summary>
        private int GeneratePrecipAmount()
        {
            ////0 - Light
            ////1 - Moderate
            ////2 - Heavy
            ////3 - Storm

            float[] amountSelection = this.weatherProfile.GetPrecipitationProbabilityMatrix();
            float[] votes = new float[amountSelection.Length];

            for (int i = 0; i < votes.Length; i++)
            {
                votes[i] = UnityEngine.Random.Range(0f, 1f) - amountSelection[i];
            }

            return Array.IndexOf(votes, votes.Min()) + 1;
        }

        /// <summary>
        /// Same draw over the cloud probabilities returned as a 1-based index, without
        /// GetCloudType's rule for zero entries.
        /// </summary>
        private int GenerateCloudType()
        {
            ////0 - Isolated Clouds
            ////1 - Scattered Clouds
            ////2 - Broken Clouds
            ////3 - Overcast 
            ////4 - Sky Cover (Fair)
            ////5 - Sky Cover (Overcast)
            float[] cloudSelection = this.weatherProfile.GetCloudProbabilityMatrix();
            float[] cloudResults = new float[cloudSelection.Length];

            for (int i = 0; i < cloudResults.Length; i++)
            {
                cloudResults[i] = UnityEngine.Random.Range(0f, 1f) - cloudSelection[i];
            }

            return Array.IndexOf(cloudResults, cloudResults.Min()) + 1;
        }

        /// <summary>
        /// Current sun elevation divided by the noon elevation at the day-night location: 1 at
        /// noon, 0 at the horizon and negative below it.
        /// </summary>
        private float CalcRadiationIntensity()
        {
            float angleOfNoon = this.dcm.sun.GetNoonElevationAngle(this.dcm.dayNightCycleManager.Location);
            return this.dcm.sun.Elevation / angleOfNoon;
        }

        /// <summary>
        /// Cloud cover is used directly as the hindrance fraction.
        /// </summary>
        private float CalcCloudHindrance(float cloudCover)
        {
            return cloudCover / 1f;
        }

        /// <summary>
        /// By day, temperature scales from tMin toward tMax by the previous and current sun
        /// intensities, then is pulled back toward tMin by the cloud cover plus a weighted share of
        /// the clear sky. At night, the previous state's temperature decays toward tMin in the same
        /// way. The night branch reads prevState, so prevState must be set first, as GenerateState
        /// does.
        /// </summary>
        public float GenerateTemperature(float wI, float wHDay, float wHNight, float cloudCover)
        {
            // curSunIntensity is only refreshed in daylight, so at night this keeps the last
            // daytime value.
            this.prevSunIntensity = Mathf.Max(this.curSunIntensity, 0.25f); // Seeds initial temperature for weather generation

            // Temperature Range
            float tMin = this.weatherProfile.MinTemperature;
            float tMax = this.weatherProfile.MaxTemperature;
            
            // Cloud Hindrance
            float cLight = this.CalcCloudHindrance(cloudCover);
            float cDark = 1 - cLight;
            
            float temperature = 0;

            ////Time is within daylight hours
            if (this.dcm.sun.Elevation > 0)
            {
                this.curSunIntensity = this.CalcRadiationIntensity();

                // For tMin 10, tMax 20, wI 0.65 and both intensities 0.5, this is 10 + 0.65 * 1 *
                // 10 = 16.5.
                float radFactor = tMin + wI * (this.prevSunIntensity + this.curSunIntensity) * (tMax - tMin);

                // Uses light from sun and accounts for cloud hindrance
                cDark *= wHDay;
                float cloudFactor = (cLight + cDark) * (radFactor - tMin);
                
                // Continuing with cover 0.2: hindrance is 0.2 + 0.8 * 0.1 = 0.28, cloudFactor is
                // 0.28 * 6.5 = 1.82, and the temperature is 14.68.
                temperature = radFactor - cloudFactor;
            }

            ////Time is within night hours
            else
            {
                cDark *= wHNight;
                // With cover 0.2, wHNight 0.5 and a previous temperature of 15, the factor is 0.2
                // + 0.4 = 0.6, giving 10 + 0.6 * 5 = 13.
                temperature = tMin + (cLight + cDark) * (this.prevState.Temperature - tMin);
            }

            return temperature;
        }

        /// <summary>
        /// Draws a Box-Muller normal sample scaled to mean and stdDev, repeating until it lies
        /// within [min, max]; a mean outside the range logs an error and returns 0. With the
        /// default profile (mean 1, deviation 0.05, range 0 to 2), a sample is rejected only when
        /// it lies 20 deviations out.
        /// </summary>
        private float RandomGaussian(float mean, float stdDev, float min, float max)
        {
            if (mean < min || mean > max)
            {
                Debug.LogError("Mean must be inside range!");
                return 0;
            }

            System.Random rand; //reuse this if you are generating many
            float u1, u2, randNormal, result;
            
            do
            {
                rand = new System.Random();
                u1 = (float) rand.NextDouble(); //these are uniform(0,1) random doubles
                u2 = (float) rand.NextDouble();
                randNormal = Mathf.Sqrt(-2.0f * Mathf.Log(u1)) * Mathf.Sin(2.0f * Mathf.PI * u2); //random normal(0,1)
                result = mean + stdDev * randNormal;
            }

            while (!(min <= result && result <= max));

            return result;
        }

        /// <summary>
        /// Forces a transition at once, skipping the timer and the random draw. While a transition
        /// runs the call is ignored, as Update waits for it to end.
        /// </summary>
        public void SetWeatherStateTo(
            WeatherState.Precip precip, 
            WeatherState.PrecipAmount precipAmount, 
            float cloudCover, 
            float temperature, 
            float windStrength)
        {
            if (this.isInTransition)
            {
                return;
            }

            // Restarting the timer gives the forced state a full interval before the next random
            // draw.
            this.timeSinceLastGeneration = 0;

            this.prevState = this.curState.Copy();
            this.nextState = new WeatherState();

            // The PrecipStatus setter sets turbidity to 1 for Wet and 0 for Dry, and the cloud
            // color stays the default white.
            this.nextState.PrecipStatus = precip;

            if (precip == WeatherState.Precip.Wet)
            {
                this.nextState.PrecipitationAmount = precipAmount;
                // Uses the caller's temperature to choose rain or snow; a Dry state keeps no
                // particle system and the amount Light.
                this.nextState.ParticleSystem = this.GetParticleSystem(temperature, precipAmount);
            }

            this.nextState.CloudCover = cloudCover;
            this.nextState.Temperature = temperature;
            this.nextState.WindStrength = windStrength;

            this.ChangeToNewState();
        }

        /// <summary>
        /// Starts the blend from prevState to nextState. The guard compares references, so two
        /// separately built states never count as equal; when it returns early, isInTransition
        /// stays unset.
        /// </summary>
        private void ChangeToNewState()
        {
            if (this.prevState == this.nextState || this.prevState == null ||
                this.nextState == null)
            {
                return;
            }

            this.isInTransition = true;
            WeatherParticleSystem nextWPS = null;

            if (this.nextState.PrecipStatus == WeatherState.Precip.Wet)
            {
                // Replaces the prefab reference in nextState with a scene instance, which a later
                // Wet-to-Dry or Wet-to-Wet blend destroys; the instance stays inactive until the
                // precipitation coroutine enables it halfway through.
                this.nextState.ParticleSystem = (GameObject) Instantiate(this.nextState.ParticleSystem);
                nextWPS = this.nextState.ParticleSystem.GetComponent<WeatherParticleSystem>();
                this.AttachParticleSystemToMainCam(this.nextState.ParticleSystem);
                nextWPS.gameObject.SetActive(false);
                nextWPS.dcm = this.dcm;
                // Hands the new system's ambient and fog colors to the day-night manager.
                this.dcm.dayNightCycleManager.AmbientColorPrecip = nextWPS.ambColor;
                this.dcm.dayNightCycleManager.FogColorPrecip = nextWPS.fogColor;
            }

            // Clouds and lighting always blend, but only the cloud coroutine counts toward
            // completion.
            this.StartCoroutine(this.StartCloudTransition());
            this.StartCoroutine(this.StartLightingTransition(nextWPS));

            switch (this.curState.PrecipStatus)
            {
                case WeatherState.Precip.Dry:
                    if (this.nextState.PrecipStatus == WeatherState.Precip.Dry)
                    { 
                        // Dry to Dry has no precipitation to blend, so its share of the count is
                        // added at once.
                        this.transitionCounter++;
                    }
                    else
                    {
                        this.StartCoroutine(this.StartDryWetTransition(nextWPS));
                    }

                    break;

                case WeatherState.Precip.Wet:
                    if (this.nextState.PrecipStatus == WeatherState.Precip.Dry)
                    {
                        this.StartCoroutine(this.StartWetDryTransition());
                    }
                    else
                    {
                        this.StartCoroutine(this.StartWetWetTransition(nextWPS));
                    }

                    break;
            }

            // Polls every frame until both counted parts are done.
            this.StartCoroutine(this.WaitForTransitionCompletion());
        }

        /// <summary>
        /// Toward a Dry state, clouds wait half the transition and blend in the second half; toward
        /// Wet, they blend in the first half, before the rain appears. Progress i rises by
        /// deltaTime times timeScale over half the duration, and Lerp clamps the final step past 1.
        /// Each frame sets the cloud cover and color and the _turbidity value on this object's
        /// renderer material.
        /// </summary>
        private System.Collections.IEnumerator StartCloudTransition()
        {
            if (this.nextState.PrecipStatus == WeatherState.Precip.Dry)
            {
                yield return new WaitForSeconds(this.transitionLengthInSeconds * 0.5f);
            }

            float i = 0;
            float rate = 1 / (this.transitionLengthInSeconds * 0.5f);

            while (i <= 1)
            {
                i += rate * Time.deltaTime * Time.timeScale;

                this.dcm.clouds.Parameters.Cover = Mathf.Lerp(this.prevState.CloudCover, this.nextState.CloudCover, i);
                this.dcm.clouds.Parameters.CloudColor = Color.Lerp(this.prevState.CloudColor, this.nextState.CloudColor, i);
                
                this.renderer.material.SetFloat("_turbidity", Mathf.Lerp(this.prevState.Turbidity, this.nextState.Turbidity, i));

                yield return null;
            }

            this.transitionCounter++;

            yield return 0;
        }

        private System.Collections.IEnumerator WaitForTransitionCompletion()
        {
            while (this.transitionCounter < 2)
            {
                yield return null;
            }

            this.OnTransitionComplete();
        }

        /// <summary>
        /// nextState, which holds the instantiated particle system, becomes curState, so the next
        /// Wet-to-Dry blend finds and destroys that instance; turning overrideAmbientLight off
        /// hands the lighting back to the day-night manager.
        /// </summary>
        private void OnTransitionComplete()
        {
            ////Assumption: Previous and next states are NOT the same at this point

            this.curState = this.nextState;

            this.isInTransition = false;
            this.transitionCounter = 0;
            this.dcm.dayNightCycleManager.overrideAmbientLight = false;
        }

        /// <summary>
        /// Waits half the transition, enables the new system, then raises emission from 0 and audio
        /// from its minimum to their maxima over the second half.
        /// </summary>
        private System.Collections.IEnumerator StartDryWetTransition(WeatherParticleSystem nextWPS)
        {
            yield return new WaitForSeconds(this.transitionLengthInSeconds * 0.5f);

            nextWPS.gameObject.SetActive(true);

            float i = 0;
            float rate = 1 / (this.transitionLengthInSeconds * 0.5f);

            while (i <= 1)
            {
                i += rate * Time.deltaTime * Time.timeScale;

                nextWPS.Emitter.emissionRate = Mathf.Lerp(0, nextWPS.maxEmissionRate, i);
                if(this.nextState.ParticleSystem.audio)
                {
                    this.nextState.ParticleSystem.audio.volume = Mathf.Lerp(nextWPS.minAudioVolume, nextWPS.maxAudioVolume, i);
                }
                
                yield return null;
            }

            this.transitionCounter++;

            yield return 0;
        }
        
        /// <summary>
        /// Fades the current system's emission and audio to zero over the first half, then destroys
        /// that instance; curState must hold a scene instance with a WeatherParticleSystem.
        /// </summary>
        private System.Collections.IEnumerator StartWetDryTransition()
        {
            float i = 0;
            float rate = 1 / (this.transitionLengthInSeconds * 0.5f);
            WeatherParticleSystem curWPS = this.curState.ParticleSystem.GetComponent<WeatherParticleSystem>();

            while (i <= 1)
            {
                i += rate * Time.deltaTime * Time.timeScale;

                curWPS.Emitter.emissionRate = Mathf.Lerp(curWPS.maxEmissionRate, 0, i);

                if (curWPS.audio)
                {
                    curWPS.audio.volume = Mathf.Lerp(curWPS.maxAudioVolume, 0, i);
                }

                yield return null;
            }

            Destroy(this.curState.ParticleSystem);
            this.transitionCounter++;

            yield return 0;
        }

        /// <summary>
        /// Waits half the transition, then cross-fades: the new system rises from its minimum to
        /// its maximum emission while the old one falls to zero, after which the old instance is
        /// destroyed.
        /// </summary>
        private System.Collections.IEnumerator StartWetWetTransition(WeatherParticleSystem nextWPS)
        {
            yield return new WaitForSeconds(this.transitionLengthInSeconds * 0.5f);

            nextWPS.gameObject.SetActive(true);
            WeatherParticleSystem curWPS = this.curState.ParticleSystem.GetComponent<WeatherParticleSystem>();

            float i = 0;
            float rate = 1 / (this.transitionLengthInSeconds * 0.5f);

            while (i <= 1)
            {
                i += rate * Time.deltaTime * Time.timeScale;

                nextWPS.Emitter.emissionRate = Mathf.Lerp(nextWPS.minEmissionRate, nextWPS.maxEmissionRate, i);
                if (nextWPS.audio)
                {
                    nextWPS.audio.volume = Mathf.Lerp(nextWPS.minAudioVolume, nextWPS.maxAudioVolume, i);
                }

                curWPS.Emitter.emissionRate = Mathf.Lerp(curWPS.maxEmissionRate, 0, i);
                if (curWPS.audio)
                {
                    curWPS.audio.volume = Mathf.Lerp(curWPS.maxAudioVolume, 0, i);
                }
                
                yield return null;
            }

            Destroy(this.curState.ParticleSystem);
            this.transitionCounter++;

            yield return 0;
        }

        /// <summary>
        /// Blends ambient light, fog color and fog density toward their values at the sun elevation
        /// expected at the end of the transition. Wet targets come from the new particle system and
        /// Dry targets from the day-night manager's base colors and density; Dry first waits half
        /// the transition, like the clouds. The start values are read from RenderSettings only once
        /// blending begins, and overrideAmbientLight stays on until OnTransitionComplete. This
        /// coroutine does not add to transitionCounter.
        /// </summary>
        private System.Collections.IEnumerator StartLightingTransition(WeatherParticleSystem nextWPS)
        {
            // We calculate the elevation of the sun at time lengthSeconds after the current time
            float time = this.dcm.dayNightCycleManager.GetTimeAfterSeconds(this.transitionLengthInSeconds);
            float elevation = this.dcm.sun.GetElevationAtTime(time);
            Color nextAmbColor;
            Color nextFogColor;
            float nextFogDensity;

            // Lighting calculations ahead of time
            if (this.nextState.PrecipStatus == WeatherState.Precip.Wet)
            {
                nextAmbColor = this.dcm.dayNightCycleManager.GetColorAtElevation(elevation, nextWPS.ambColor);
                nextFogColor = this.dcm.dayNightCycleManager.GetColorAtElevation(elevation, nextWPS.fogColor);
                nextFogDensity = nextWPS.fogDensity;
            }
            else
            {
                nextAmbColor = this.dcm.dayNightCycleManager.GetColorAtElevation(elevation, this.dcm.dayNightCycleManager.AmbientColor);
                nextFogColor = this.dcm.dayNightCycleManager.GetColorAtElevation(elevation, this.dcm.dayNightCycleManager.FogColor);
                nextFogDensity = this.dcm.dayNightCycleManager.FogDensity;

                yield return new WaitForSeconds(this.transitionLengthInSeconds * 0.5f);
            }
            
            float i = 0;
            float rate = 1 / (this.transitionLengthInSeconds * 0.5f);

            this.dcm.dayNightCycleManager.overrideAmbientLight = true;
            Color curAmbColor = RenderSettings.ambientLight;
            Color curFogColor = RenderSettings.fogColor;
            float curFogDensity = RenderSettings.fogDensity;

            while (i <= 1)
            {
                i += rate * Time.deltaTime * Time.timeScale;

                RenderSettings.ambientLight = Color.Lerp(curAmbColor, nextAmbColor, i);
                RenderSettings.fogColor = Color.Lerp(curFogColor, nextFogColor, i);
                RenderSettings.fogDensity = Mathf.Lerp(curFogDensity, nextFogDensity, i);
                
                yield return null;
            }

            yield return 0;
        }

        /// <summary>
        /// Returns the assigned prefab for the amount: rain above TEMPERATURE_SNOW_THRESHOLD and
        /// snow at or below it, so exactly 2 degrees gives snow. An unassigned slot or an undefined
        /// amount returns null.
        /// </summary>
        public GameObject GetParticleSystem(float temp, WeatherState.PrecipAmount amount)
        {
            if(temp > TEMPERATURE_SNOW_THRESHOLD) // Rain
            {
                switch(amount)
                {
                    case WeatherState.PrecipAmount.Light:
                        return this.particleSystems.LightRain;

                    case WeatherState.PrecipAmount.Moderate:
                        return this.particleSystems.ModerateRain;

                    case WeatherState.PrecipAmount.Heavy:
                        return this.particleSystems.HeavyRain;

                    case WeatherState.PrecipAmount.Storm:
                        return this.particleSystems.Thunderstorm;
                }
            }

            else // Snow
            {
                switch(amount)
                {
                    case WeatherState.PrecipAmount.Light:
                        return this.particleSystems.LightSnow;

                    case WeatherState.PrecipAmount.Moderate:
                        return this.particleSystems.ModerateSnow;

                    case WeatherState.PrecipAmount.Heavy:
                        return this.particleSystems.HeavySnow;

                    case WeatherState.PrecipAmount.Storm:
                        return this.particleSystems.Blizzard;
                }
            }

            return null;
        }
        
        private void AttachParticleSystemToMainCam(GameObject ps)
        {
            // Parenting to the camera carries the precipitation along with the view; Camera.main
            // needs a camera tagged MainCamera.
            ps.transform.parent = Camera.main.transform;
        }
        
        /// <summary>
        /// Builds a 2x2 matrix in which row r is {elements[r], 1 - elements[r]}, so each row sums
        /// to one and only the first two elements are read. For {0.7, 0.4} the result is {{0.7,
        /// 0.3}, {0.4, 0.6}}, and the profile default {0, 0} gives {{0, 1}, {0, 1}}.
        /// </summary>
        private float[,] CreateTransitionMatrix(float[] elements)
        {
            int srcIndex = 0; // Assumption: n(elements) == n(states)^2
            float[,] tiledMatrix = new float[2, 2];

            for (int r = 0; r < 2; r++)
            {
                for (int c = 0; c < 2; c++)
                {
                    if (c > 0)
                    {
                        tiledMatrix[r, c] = 1 - elements[srcIndex]; // Rows must sum to one
                    }
                    else
                    {
                        tiledMatrix[r, c] = elements[srcIndex];
                    }
                }

                srcIndex++;
            }

            return tiledMatrix;
        }

        /// <summary>
        /// Sets up a Wet starting state from Awake, with no blend. It picks the prefab by the
        /// inspector temperature and amount, takes the current cloud cover, instantiates the system
        /// and parents it to the camera, then applies its fog density, colors and full turbidity at
        /// once. A missing prefab logs an error and leaves the state with no system.
        /// </summary>
        private void InitParticleSystem()
        {
            if (this.curState.PrecipStatus == WeatherState.Precip.Wet)
            {
                this.curState.ParticleSystem = this.GetParticleSystem(this.curState.Temperature, this.curState.PrecipitationAmount);
                this.curState.CloudCover = this.dcm.clouds.Parameters.Cover;
                this.curState.Turbidity = 1;

                if (this.curState.ParticleSystem != null)
                {
                    this.curState.ParticleSystem = (GameObject) Instantiate(this.curState.ParticleSystem);

                    WeatherParticleSystem WPS = this.curState.ParticleSystem.GetComponent<WeatherParticleSystem>();

                    WPS.dcm = this.dcm;
                    RenderSettings.fogDensity = WPS.fogDensity;
                    WPS.Emitter.IsAlive();
                    this.AttachParticleSystemToMainCam(this.curState.ParticleSystem);
                    this.dcm.dayNightCycleManager.AmbientColorPrecip = WPS.ambColor;
                    this.dcm.dayNightCycleManager.FogColorPrecip = WPS.fogColor;
                    renderer.material.SetFloat("_turbidity", 1);
                }
                else
                {
                    Debug.LogError("Weather particle system could not be initialized. Perhaps the particle system is missing?");
                }
            }
        }
    }
}
