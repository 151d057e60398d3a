using UnityEngine;

namespace Evolution.Weather
{
	/// <summary>
	/// Settings of one precipitation prefab (rain or snow of one strength): its emitter, the
	/// emission and audio ranges WeatherManager blends through, and the ambient, fog colour and
	/// fog density that come with it. It holds data only; WeatherManager drives it.
	/// </summary>
	public class WeatherParticleSystem : MonoBehaviour
	{
		[SerializeField]
		private ParticleSystem emitter;

		public float minEmissionRate;
		public float maxEmissionRate;
		public float minAudioVolume;
		/// <summary>
		/// Writable at run time: the effects volume setting scales it.
		/// </summary>
		public float maxAudioVolume;
		public DayNightCycleColor ambColor=new DayNightCycleColor();
		public DayNightCycleColor fogColor=new DayNightCycleColor();
		public float fogDensity;
		/// <summary>
		/// Set by WeatherManager on the instance it creates; this component does not read it.
		/// </summary>
		public DomeComponentManager dcm;

		/// <summary>
		/// The particle system whose emission rate is blended; when none is set, the one on this
		/// object.
		/// </summary>
		public ParticleSystem Emitter
		{
			get
			{
				if(emitter==null)
					emitter=GetComponent<ParticleSystem>();
				return emitter;
			}
			set{emitter=value;}
		}
	}
}
