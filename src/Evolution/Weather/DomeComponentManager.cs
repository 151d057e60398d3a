/*
 * Holds the scene references to the day-night cycle, weather, clouds, sun and moon.
 */
using UnityEngine;


namespace Evolution.Weather
{
	public class DomeComponentManager : MonoBehaviour
	{
		public DayNightCycleManager dayNightCycleManager;
		public WeatherManager weatherManager;
		public Clouds clouds;
		public Sun sun;
		public Moon moon;

	}
}
