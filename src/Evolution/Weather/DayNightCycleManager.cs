using UnityEngine;
using System;

namespace Evolution.Weather
{
	[RequireComponent(typeof(DomeComponentManager))]
	public class DayNightCycleManager : MonoBehaviour
	{
		#region Variables
		/// <summary>
		/// Sun elevation thresholds in degrees that split the cycle into night, a dawn/dusk band
		/// from 5 to 25, and full day. The 20-degree width of that band is hard-coded as the
		/// divisor of t in the blend code below.
		/// </summary>
		private const float ELEVATION_FULLDAYLIGHT = 25f;
		private const float ELEVATION_SUNRISE_SUNSET = 5f;
		private const float ELEVATION_FULL_NIGHT = -15f;

		[SerializeField]
		private float dayNightCycleInMinutes=10;
		[SerializeField]
		private float dayNightCycleInSeconds=300;
		[SerializeField]
		private float currentTimeInSeconds;
		[SerializeField]
		private bool updateCycle=true;
		[SerializeField]
		private double normalizedTime;
		[SerializeField]
		private DomeComponentManager dcm;
		[SerializeField]
		private Location location;
		[SerializeField]
		private float localtime;
		[SerializeField]
		private bool useRealTime;
		[SerializeField]
		private bool pauseTime;
		[SerializeField]
		private float maxTime=-1;
		[SerializeField]
		private float fogDensity=0.002f;
		[SerializeField]
		private float sunHaloStrength;
		[SerializeField]
		private DayNightCycleColor sky;
		[SerializeField]
		private DayNightCycleColor horizon;
		[SerializeField]
		private DayNightCycleColor ambColor;
		[SerializeField]
		private DayNightCycleColor ambColorPrecip;
		[SerializeField]
		private DayNightCycleColor fogColor;
		[SerializeField]
		private DayNightCycleColor fogColorPrecip;
		private float startTime;
		public bool overrideAmbientLight;

	/// <summary> Get or set the Dome Component Manager of the day night cycle. </summary>
		public DomeComponentManager DCM{get{return dcm;}set{dcm=value;}}
		/// <summary> Get or set the location of the day night cycle. </summary>
		public Location Location{get{return location;}set{location=value;}}
		/// <summary> Get/Set whether or not to update the day night cycle. </summary>
		public bool UpdateCycle{get{return updateCycle;}set{updateCycle=value;}}
		/// <summary> Get or set the application timescale. </summary>
		/// <remarks> This will also assign the global timescale (Time.timeScale) </remarks>
		public float Timescale{get{return Time.timeScale;}set{Time.timeScale=value;}}
		/// <summary> Get or set the length of a day and night. </summary>
		/// <remarks> The length of the day and night is in minutes. </remarks>
		public float DayNightCycleInMinutes{get{return dayNightCycleInMinutes;}set{dayNightCycleInMinutes = Mathf.Clamp(value,1f,Int32.MaxValue);dayNightCycleInSeconds=dayNightCycleInMinutes*60f;}}
		/// <summary> Get or set the current time of day. </summary>
		/// <remarks> The time will always be in relation to a 24 hour clock. 0 is midnight, 12 is noon and 24 is midnight again. </remarks>
		public float CurrentTimeFloat{get{return localtime;}set{localtime=Mathf.Clamp(value,0f,24f);currentTimeInSeconds=(localtime/24f)*dayNightCycleInSeconds;normalizedTime=currentTimeInSeconds/dayNightCycleInSeconds;}}
		/// <summary> Get or set the current normalized time of day. </summary>
		/// <remarks> The time is 0.0 thru 1.0. This is dependent on the set day and night cyle time. e.g. a 10 minute cycle of day and night then 0.5 would be 5 minutes into the cycle</remarks>
		public double CurrentTimeNormalized{get{return normalizedTime;}}
/// <summary> Get or set the sky color. </summary>
		public DayNightCycleColor SkyColor{get{return sky;}set{sky=value;}}
		/// <summary> Get or set the color of the horizon. </summary>
		public DayNightCycleColor HorizonColor{get{return horizon;}set{horizon=value;}}
		
		/// <summary> Get or set the ambient color. </summary>
		public DayNightCycleColor AmbientColor{get{return ambColor;}set{ambColor=value;}}		
		/// <summary> Get or set the ambient color during precipitation. </summary>
		public DayNightCycleColor AmbientColorPrecip{set{ambColorPrecip=value;}}
		/// <summary> Get or set the fog color. </summary>
		public DayNightCycleColor FogColor{get{return fogColor;}set{fogColor=value;}}	
		/// <summary> Get or set the fog color during precipitation. </summary>
		public DayNightCycleColor FogColorPrecip{set{fogColorPrecip=value;}}
		/// <summary> Get or set the fog density. </summary>
		public float FogDensity{get{return fogDensity;}set{fogDensity=value;}}	
/// <summary> Get or set the set sun halo strength. </summary>
/// <remarks>Set the value between 0 and 1.</remarks>
		public float SunHaloStrength{get{return sunHaloStrength;}set{sunHaloStrength=Mathf.Clamp01(value);}}
/// <summary> Get or set whether the time is paused. </summary>
/// <remarks>If the time is paused and the Max Time is set the cycle will stop updating the day night cycle after it has reached the set max time.</remarks>
		public bool PauseTime{get{return pauseTime;}set{pauseTime=value;}}
		/// <summary> Get or set the maximum time of day. </summary>
		/// <remarks>If the time is paused and the Max Time is set the cycle will stop updating the day night cycle after it has reached the set max time.</remarks>
		public float MaxTime{get{return maxTime;}set{maxTime=value;}}

		/// <summary>
		/// Raised only from the TimeOfDay setter, and only when the value actually changes, so
		/// handlers see each transition once.
		/// </summary>
		public event Action<TimeOfDay> OnTimeOfDayChanged;
		TimeOfDay m_timeOfDay;
		public TimeOfDay TimeOfDay
		{
			get { 
				return m_timeOfDay;
				
			}
			set {
				if( value == m_timeOfDay )
					return;
				
				m_timeOfDay = value;
				
				if( OnTimeOfDayChanged != null )
					OnTimeOfDayChanged( m_timeOfDay );
			}
		}

		#endregion
		
		#region MonoBehaviour Functions
		private void Awake()
		{
			// Seeds the stored phase without raising the event, so subscribers get no call for the
			// phase the scene starts in.
			m_timeOfDay = FindTimeOfDay();
		}

		private void Start()
		{
			// startTime stays 0 unless time is paused, so the max-time window is then measured
			// from midnight.
			if(pauseTime)
				startTime=localtime;
			Debug.Log("The current time is: " + localtime.ToString());
			// Hours from the start to maxTime, wrapping past midnight. For example, start 20 and
			// max 4 give 24-(20-4)=8 hours. With the default maxTime of -1 and start 0, this gives
			// 25 hours.
			if(maxTime>startTime)
				maxTimeFromStart=maxTime-startTime;
			else
				maxTimeFromStart=24f-(startTime-maxTime);
		 	// Converts hours to cycle seconds. For example, 8 hours of a 300 s cycle is
		 	// (8/24)*300=100 s.
		 	maxTimeFromStartInSeconds=(maxTimeFromStart/24f)*dayNightCycleInSeconds;
		}

		private void Update() 
		{	
			if(!updateCycle)
				return;
			UpdateTime();
			// The sun has to move before UpdateAtmosphere, because the blends read the sun's new
			// elevation and direction.
			dcm.sun.UpdatePosition(localtime);
			UpdateAtmosphere();
			// With pauseTime set, the cycle stops for good once the max-time window has run out.
			// Only setting UpdateCycle turns it back on.
			if(pauseTime)
			{
				if(HasTimeExceededMaxTime())
					updateCycle=false;

			}
		}

		#endregion
		#region Added Member Functions
		/// <summary>
		/// Advances the clock by deltaTime scaled by timeScale once more, so it runs at timeScale
		/// squared relative to real time. It wraps once per call, so a single step longer than a
		/// whole cycle leaves the time past the end.
		/// </summary>
		public void UpdateTime()
		{
			currentTimeInSeconds+=Time.deltaTime*Time.timeScale;
			if (currentTimeInSeconds>dayNightCycleInSeconds)
					currentTimeInSeconds-=dayNightCycleInSeconds;
			normalizedTime=currentTimeInSeconds/dayNightCycleInSeconds;	
			// Maps the cycle fraction to a 24-hour clock. For example, 150 s of a 300 s cycle
			// gives 12.
			localtime=((float)normalizedTime)*24f;
		}
		private float curTimeFromStart;
		private float maxTimeFromStart;
		private float maxTimeFromStartInSeconds;

		/// <summary>
		/// Adds the frame's time as a side effect, so it must be called once per frame only.
		/// </summary>
		bool HasTimeExceededMaxTime()
		{
			curTimeFromStart+=Time.deltaTime*Time.timeScale;
			return curTimeFromStart>maxTimeFromStartInSeconds;
		}

		/// <summary>
		/// Picks the blend by sun elevation. In edit mode it writes sharedMaterial so no material
		/// instance is created. In play mode it uses renderer.material and also updates TimeOfDay.
		/// </summary>
		public void UpdateAtmosphere()
		{
			float t=0;
			Vector3 sunDir = transform.InverseTransformDirection(dcm.sun.transform.forward);

			if(!Application.isPlaying)
			{
				renderer.sharedMaterial.SetVector("_sunDirection", new Vector4(sunDir.x,sunDir.y,sunDir.z, 0f));
				if(dcm.sun.Elevation<=ELEVATION_SUNRISE_SUNSET)							// Night
				{
					// Night blend factor. At elevation 5 t is 0, and at -15 t is (15-5)/(15-5)=1.
					// Between them, for example at 0, it gives (0-5)/10=-0.5, which Lerp clamps to
					// 0.
					t=(Mathf.Abs(dcm.sun.Elevation)-Mathf.Abs(ELEVATION_SUNRISE_SUNSET))/(Mathf.Abs(ELEVATION_FULL_NIGHT)-Mathf.Abs(ELEVATION_SUNRISE_SUNSET));

					renderer.sharedMaterial.SetColor("_skyColor", Color.Lerp(sky.DawnDusk,sky.Night,t));
					renderer.sharedMaterial.SetColor("_horizonColor", Color.Lerp(horizon.DawnDusk,horizon.Night,t));

					renderer.sharedMaterial.SetFloat("_starsBlend", Mathf.Lerp(.0f, 1f, t)); 
					dcm.clouds.Parameters.Brightness=Mathf.Lerp(.5f, .44f, t); 
					dcm.moon.light.intensity =Mathf.Lerp(0f,1f-dcm.clouds.Parameters.Cover, t);	         
					dcm.moon.Transparency=Mathf.Lerp(0f,1f, t);
	
					// Lerps from the current intensity each frame, so the fade also depends on
					// frame rate, not just on t.
					dcm.sun.gameObject.light.intensity=Mathf.Lerp(
						dcm.sun.gameObject.light.intensity,0f,t);
					renderer.sharedMaterial.SetFloat("_sunHaloRadius",Mathf.Lerp(sunHaloStrength,0f,t));
					if(dcm.sun.light.intensity<=0)
					{
						dcm.sun.renderer.enabled=false;
						dcm.sun.light.enabled=false;
					}
					else
					{
						dcm.sun.renderer.enabled=true;
						dcm.sun.light.enabled=true;
					}
					if(dcm.moon.light.intensity<=0)
					{
						dcm.moon.renderer.enabled=false;
						dcm.moon.light.enabled=false;
					}
					else
					{
						dcm.moon.renderer.enabled=true;
						dcm.moon.light.enabled=true;
					}
					if(!overrideAmbientLight){
						if(dcm.weatherManager.Current.PrecipStatus!=WeatherPrecipitationType.None)
						{

							RenderSettings.ambientLight=Color.Lerp(ambColorPrecip.DawnDusk,ambColorPrecip.Night,t);
							RenderSettings.fogColor = Color.Lerp(fogColorPrecip.DawnDusk,fogColorPrecip.Night,t);
						}
						else
						{
							RenderSettings.ambientLight=Color.Lerp(ambColor.DawnDusk,ambColor.Night,t);
							RenderSettings.fogColor = Color.Lerp(fogColor.DawnDusk,fogColor.Night,t);

						}
					}
				}
				else if(dcm.sun.Elevation>=ELEVATION_SUNRISE_SUNSET && dcm.sun.Elevation<=ELEVATION_FULLDAYLIGHT)      // Sunrise
				{
					// For example, elevation 15 gives (15-5)/20=0.5, halfway from DawnDusk to Day.
					t=(dcm.sun.Elevation-ELEVATION_SUNRISE_SUNSET)/20f;
					renderer.sharedMaterial.SetColor("_skyColor", Color.Lerp(sky.DawnDusk,sky.Day,t));
					renderer.sharedMaterial.SetColor("_horizonColor", Color.Lerp(horizon.DawnDusk,horizon.Day,t));
					dcm.clouds.Parameters.Brightness=Mathf.Lerp(.5f, 1f, t); 
					dcm.sun.gameObject.renderer.enabled=true;
					dcm.sun.gameObject.light.enabled=true;
					dcm.moon.gameObject.renderer.enabled=false;
					dcm.moon.gameObject.light.enabled=false;
					dcm.moon.Transparency=0f;
	
					// The daytime target intensity is reduced by cloud cover and clamped to 0..1.
					dcm.sun.gameObject.light.intensity=Mathf.Lerp(dcm.sun.gameObject.light.intensity, Mathf.Clamp01(dcm.sun.MaxIntensity-dcm.clouds.Parameters.Cover), t);
					if(!overrideAmbientLight){
						if(dcm.weatherManager.Current.PrecipStatus!=WeatherPrecipitationType.None)
						{
							RenderSettings.ambientLight=Color.Lerp(ambColorPrecip.DawnDusk,ambColorPrecip.Day,t);
							RenderSettings.fogColor = Color.Lerp(fogColorPrecip.DawnDusk,fogColorPrecip.Day,t);
						}
						else
						{
							RenderSettings.ambientLight=Color.Lerp(ambColor.DawnDusk,ambColor.Day,t);
							RenderSettings.fogColor = Color.Lerp(fogColor.DawnDusk,fogColor.Day,t);

						}
					}
				}
				else if( dcm.sun.Elevation>=ELEVATION_FULLDAYLIGHT)		                                         // daylight
				{
					renderer.sharedMaterial.SetColor("_skyColor", sky.Day);
					renderer.sharedMaterial.SetColor("_horizonColor", horizon.Day);
					dcm.clouds.Parameters.Brightness=1.0f; 
					renderer.sharedMaterial.SetFloat("_sunHaloRadius",sunHaloStrength);
					dcm.moon.Transparency=0f;
	
					dcm.sun.gameObject.light.intensity=Mathf.Clamp01(dcm.sun.MaxIntensity-dcm.clouds.Parameters.Cover);
					if(!overrideAmbientLight)
					{
						if(dcm.weatherManager.Current.PrecipStatus!=WeatherPrecipitationType.None)
						{
							RenderSettings.ambientLight=ambColorPrecip.Day;
							RenderSettings.fogColor = fogColorPrecip.Day;
						}
						else
						{
							RenderSettings.ambientLight=ambColor.Day;
							RenderSettings.fogColor = fogColor.Day;
						}
					}
		
				}
			}
			else
			{
				renderer.material.SetVector("_sunDirection", new Vector4(sunDir.x,sunDir.y,sunDir.z, 0f));
				Color cloudColor=dcm.clouds.Parameters.CloudColor;
				// The turbidity colour is the cloud colour scaled by brightness and tinted per
				// channel. Brightness is the value left from the previous frame, because it is set
				// further down.
				renderer.material.SetColor("_turbidityColor",new Color(cloudColor.r*dcm.clouds.Parameters.Brightness*dcm.clouds.Tint.r,
                                                               cloudColor.g*dcm.clouds.Parameters.Brightness*dcm.clouds.Tint.g,
                                                               cloudColor.b*dcm.clouds.Parameters.Brightness*dcm.clouds.Tint.b));
				// Exactly 5 degrees matches this branch first, so the sunrise branch covers only
				// (5, 25].
				if(dcm.sun.Elevation<=ELEVATION_SUNRISE_SUNSET)							// Night
				{
					TimeOfDay = TimeOfDay.Night; 
					t=(Mathf.Abs(dcm.sun.Elevation)-Mathf.Abs(ELEVATION_SUNRISE_SUNSET))/(Mathf.Abs(ELEVATION_FULL_NIGHT)-Mathf.Abs(ELEVATION_SUNRISE_SUNSET));

					renderer.material.SetColor("_skyColor", Color.Lerp(sky.DawnDusk,sky.Night,t));
					renderer.material.SetColor("_horizonColor", Color.Lerp(horizon.DawnDusk,horizon.Night,t));
					renderer.material.SetFloat("_starsBlend", Mathf.Lerp(.0f, 1f, t)); 
					dcm.clouds.Parameters.Brightness=Mathf.Lerp(.5f, .44f, t); 
					dcm.moon.light.intensity =Mathf.Lerp(0f,1f-dcm.clouds.Parameters.Cover, t);	         
					dcm.moon.Transparency=Mathf.Lerp(0f,1f, t);
	
					dcm.sun.gameObject.light.intensity=Mathf.Lerp(
						dcm.sun.gameObject.light.intensity,0f,t);
					renderer.material.SetFloat("_sunHaloRadius",Mathf.Lerp(sunHaloStrength,0f,t));
					if(dcm.sun.light.intensity<=0)
					{
						dcm.sun.renderer.enabled=false;
						dcm.sun.light.enabled=false;
					}
					else
					{
						dcm.sun.renderer.enabled=true;
						dcm.sun.light.enabled=true;
					}
					if(dcm.moon.light.intensity<=0)
					{
						dcm.moon.renderer.enabled=false;
						dcm.moon.light.enabled=false;
					}
					else
					{
						dcm.moon.renderer.enabled=true;
						dcm.moon.light.enabled=true;
					}
					if(!overrideAmbientLight){
						if(dcm.weatherManager.Current.PrecipStatus!=WeatherPrecipitationType.None)
						{

							RenderSettings.ambientLight=Color.Lerp(ambColorPrecip.DawnDusk,ambColorPrecip.Night,t);
							RenderSettings.fogColor = Color.Lerp(fogColorPrecip.DawnDusk,fogColorPrecip.Night,t);
						}
						else
						{
							RenderSettings.ambientLight=Color.Lerp(ambColor.DawnDusk,ambColor.Night,t);
							RenderSettings.fogColor = Color.Lerp(fogColor.DawnDusk,fogColor.Night,t);

						}
					}
				}
				else if( dcm.sun.Elevation>=ELEVATION_SUNRISE_SUNSET && dcm.sun.Elevation<=ELEVATION_FULLDAYLIGHT)     // Sunrise
				{
					TimeOfDay = TimeOfDay.DuskDawn;
					t=(dcm.sun.Elevation-ELEVATION_SUNRISE_SUNSET)/20f;
					renderer.material.SetColor("_skyColor", Color.Lerp(sky.DawnDusk,sky.Day,t));
					renderer.material.SetColor("_horizonColor", Color.Lerp(horizon.DawnDusk,horizon.Day,t));
					dcm.clouds.Parameters.Brightness=Mathf.Lerp(.5f, 1f, t); 
					dcm.sun.gameObject.renderer.enabled=true;
					dcm.sun.gameObject.light.enabled=true;
					dcm.moon.gameObject.renderer.enabled=false;
					dcm.moon.gameObject.light.enabled=false;
					dcm.moon.Transparency=0f;
	
					dcm.sun.gameObject.light.intensity=Mathf.Lerp(dcm.sun.gameObject.light.intensity, Mathf.Clamp01(dcm.sun.MaxIntensity-dcm.clouds.Parameters.Cover), t);
					if(!overrideAmbientLight){
						if(dcm.weatherManager.Current.PrecipStatus!=WeatherPrecipitationType.None)
						{
							RenderSettings.ambientLight=Color.Lerp(ambColorPrecip.DawnDusk,ambColorPrecip.Day,t);
							RenderSettings.fogColor = Color.Lerp(fogColorPrecip.DawnDusk,fogColorPrecip.Day,t);
						}
						else
						{
							RenderSettings.ambientLight=Color.Lerp(ambColor.DawnDusk,ambColor.Day,t);
							RenderSettings.fogColor = Color.Lerp(fogColor.DawnDusk,fogColor.Day,t);

						}
					}
				}
				else if( dcm.sun.Elevation>=ELEVATION_FULLDAYLIGHT)		                                         // daylight
				{
					TimeOfDay = TimeOfDay.Day;
					renderer.material.SetColor("_skyColor", sky.Day);
					renderer.material.SetColor("_horizonColor", horizon.Day);
					dcm.clouds.Parameters.Brightness=1.0f; 
					renderer.material.SetFloat("_sunHaloRadius",sunHaloStrength);
					dcm.sun.gameObject.renderer.enabled=true;
					dcm.sun.gameObject.light.enabled=true;
					dcm.moon.gameObject.renderer.enabled=false;
					dcm.moon.gameObject.light.enabled=false;
					dcm.moon.Transparency=0f;
					dcm.sun.gameObject.light.intensity=Mathf.Clamp01(dcm.sun.MaxIntensity-dcm.clouds.Parameters.Cover);
					if(!overrideAmbientLight)
					{
						if(dcm.weatherManager.Current.PrecipStatus!=WeatherPrecipitationType.None)
						{
							RenderSettings.ambientLight=ambColorPrecip.Day;
							RenderSettings.fogColor = fogColorPrecip.Day;
						}
						else
						{
							RenderSettings.ambientLight=ambColor.Day;
							RenderSettings.fogColor = fogColor.Day;

						}
					}
		
				}
			}
		}
		private float ConvertTimeIntoInGameTime(float time)
		{
			// 0.416666 is about 1/24, so hours map to cycle seconds. For example, 12 h of a 300 s
			// cycle gives about 150 s.
			return ((time)*(0.416666f))*dayNightCycleInSeconds;
		}
		/// <summary>
		/// Uses the same elevation bands and blend factors as UpdateAtmosphere, without touching
		/// any scene state.
		/// </summary>
		public Color GetColorAtElevation(float elevation, DayNightCycleColor color)
		{
			float t = 0;
			Color retColor = Color.white;

			if(elevation<=ELEVATION_SUNRISE_SUNSET)	
			{
				t=(Mathf.Abs(elevation)-Mathf.Abs(ELEVATION_SUNRISE_SUNSET))/(Mathf.Abs(ELEVATION_FULL_NIGHT)-Mathf.Abs(ELEVATION_SUNRISE_SUNSET));
				retColor = Color.Lerp(color.DawnDusk,color.Night,t);			
			}
			else if(elevation>=ELEVATION_SUNRISE_SUNSET && elevation<=ELEVATION_FULLDAYLIGHT)      // Sunrise
			{
				t=(elevation-ELEVATION_SUNRISE_SUNSET)/20f;
				retColor = Color.Lerp(color.DawnDusk,color.Day,t);			
			}
			else if(elevation>=ELEVATION_FULLDAYLIGHT)		                                         // daylight
			{
				retColor = color.Day;	
			}

			return retColor;
		}

		/// <summary>
		/// Gets the time after seconds.
		/// </summary>
		/// <returns>The time after seconds.</returns>
		/// <param name="seconds">Seconds.</param>
		public float GetTimeAfterSeconds(float seconds)
		{
			if(!updateCycle)
				return localtime;
			if(pauseTime)
			{
				if(((curTimeFromStart+seconds)>maxTimeFromStartInSeconds)){
					return maxTime;
				}
			}
			float newTime=currentTimeInSeconds+seconds;
			// Wraps only once, so asking for more than one cycle ahead returns a value above 24.
			if(newTime>dayNightCycleInSeconds)
				newTime-=dayNightCycleInSeconds;
			float dt=newTime/dayNightCycleInSeconds;			
			return dt*24f;
		}

		public float ConvertRealTimeIntoGameTime()
		{
			float midnight,sixteenHour;
			midnight=DateTime.Now.Hour;
			// Minutes times 1/60 gives the fraction of an hour. For example, 14:30 gives 14.5.
			sixteenHour=(DateTime.Now.Minute*0.016666667f);

			return (midnight+sixteenHour);
 		}

		/// <summary>
		/// Classifies the phase by the same thresholds as UpdateAtmosphere, so the initial value
		/// matches what the first update sets.
		/// </summary>
		public TimeOfDay FindTimeOfDay()
		{
			if(dcm.sun.Elevation<=ELEVATION_SUNRISE_SUNSET)
			{
				return TimeOfDay.Night;
			}
			else if(dcm.sun.Elevation>=ELEVATION_SUNRISE_SUNSET && dcm.sun.Elevation<=ELEVATION_FULLDAYLIGHT)
			{
				return TimeOfDay.DuskDawn;
			}
			else if(dcm.sun.Elevation>=ELEVATION_FULLDAYLIGHT)
			{
				return TimeOfDay.Day;
			}

			return TimeOfDay.Day;
		}
		#endregion
	}
}
