using System;
using UnityEngine;

namespace Evolution.Weather
{
	/// <summary>
	/// The sun on the sky dome. Its place comes from a solar-position model for the day night
	/// cycle's Location, and its forward axis points at the dome centre, along the sunlight.
	/// </summary>
	public class Sun : MonoBehaviour
	{
		#region Variables

		[SerializeField]
		private float maxIntensity=1f;
		[SerializeField]
		private float domeRadius=100f;
		[SerializeField]
		private DomeComponentManager dcm;
		[HideInInspector]
		[SerializeField]
		private float elevation;

		/// <summary>
		/// Used when no day night cycle location can be found: the equator at the Greenwich
		/// meridian, UTC, day 1.
		/// </summary>
		private static readonly Location defaultLocation=new Location();

		/// <summary> Degrees above the horizon at the last UpdatePosition, negative below it. </summary>
		public float Elevation{get{return elevation;}}
		/// <summary> Light intensity in full daylight before cloud cover is taken off. </summary>
		public float MaxIntensity{get{return maxIntensity;}set{maxIntensity=value;}}
		/// <summary> Distance of the sun from the dome centre; the moon sits at the same distance. </summary>
		public float DomeRadius{get{return domeRadius;}set{domeRadius=value;}}

		#endregion

		#region Added Member Functions
		/// <summary>
		/// Places the sun for a local clock time in hours (0 midnight, 12 noon, 24 midnight) and
		/// turns it to face the dome centre.
		/// </summary>
		public void UpdatePosition(float hours)
		{
			float azimuth;
			elevation=GetSolarPosition(GetLocation(),hours,out azimuth);
			// Polar is measured down from the dome's up axis, and azimuth clockwise from +z (north)
			// toward +x (east), as SphericalToCartesianLocal expects.
			transform.SphericalToCartesianLocal(domeRadius,Mathf.Deg2Rad*(90f-elevation),Mathf.Deg2Rad*azimuth);
			transform.LookAt(transform.parent!=null ? transform.parent.position : Vector3.zero);
		}

		/// <summary>
		/// Elevation in degrees at a local clock time of the same day, without moving the sun.
		/// </summary>
		public float GetElevationAtTime(float hours)
		{
			float azimuth;
			return GetSolarPosition(GetLocation(),hours,out azimuth);
		}

		/// <summary>
		/// The highest elevation of the location's day, at solar noon: 90 minus the angle between
		/// latitude and the sun's declination. Zero or less where the sun does not rise that day.
		/// A null location means the one UpdatePosition uses.
		/// </summary>
		public float GetNoonElevationAngle(Location location)
		{
			if(location==null)
				location=GetLocation();
			float declination=Declination(FractionalYear(location,12f));
			return 90f-Mathf.Abs(location.Latitude-Mathf.Rad2Deg*declination);
		}

		/// <summary>
		/// The day night cycle's location, reached through the dome this sun hangs under when no
		/// manager is set.
		/// </summary>
		private Location GetLocation()
		{
			if(dcm==null && transform.parent!=null)
				dcm=transform.parent.GetComponent<DomeComponentManager>();
			if(dcm!=null && dcm.dayNightCycleManager!=null && dcm.dayNightCycleManager.Location!=null)
				return dcm.dayNightCycleManager.Location;
			return defaultLocation;
		}

		/// <summary>
		/// Elevation and azimuth (clockwise from north) in degrees, from the NOAA fractional-year
		/// approximations of declination and equation of time.
		/// </summary>
		private static float GetSolarPosition(Location location,float hours,out float azimuth)
		{
			float year=FractionalYear(location,hours);
			float declination=Declination(year);
			// Equation of time in minutes: how far the true sun runs ahead of the mean sun.
			float equationOfTime=229.18f*(0.000075f+0.001868f*Mathf.Cos(year)-0.032077f*Mathf.Sin(year)
				-0.014615f*Mathf.Cos(2f*year)-0.040849f*Mathf.Sin(2f*year));
			// True solar time in minutes: 4 minutes per degree of longitude (east positive), less
			// 60 per hour of UTC offset. For example, 12:00 at UTC+1 and 0 degrees gives about 11:00.
			float solarMinutes=hours*60f+equationOfTime+4f*location.Longitude-60f*location.UTC;
			float hourAngle=Mathf.Deg2Rad*(solarMinutes/4f-180f);
			float latitude=Mathf.Deg2Rad*location.Latitude;

			float sinElevation=Mathf.Sin(latitude)*Mathf.Sin(declination)
				+Mathf.Cos(latitude)*Mathf.Cos(declination)*Mathf.Cos(hourAngle);
			// Atan2 gives the azimuth from south toward west; adding 180 turns it to north-based.
			azimuth=Mathf.Rad2Deg*Mathf.Atan2(Mathf.Sin(hourAngle),
				Mathf.Cos(hourAngle)*Mathf.Sin(latitude)-Mathf.Tan(declination)*Mathf.Cos(latitude))+180f;
			return Mathf.Rad2Deg*Mathf.Asin(Mathf.Clamp(sinElevation,-1f,1f));
		}

		/// <summary>
		/// The year as an angle in radians, 0 at noon UTC of day 1. DayNumberOfYear is used as
		/// stored; values outside the year wrap through the sines and cosines.
		/// </summary>
		private static float FractionalYear(Location location,float hours)
		{
			float daysInYear=DateTime.IsLeapYear(location.Year) ? 366f : 365f;
			return 2f*Mathf.PI/daysInYear*(location.DayNumberOfYear-1+(hours-location.UTC-12f)/24f);
		}

		/// <summary>
		/// Declination in radians, between about -23.45 and +23.45 degrees.
		/// </summary>
		private static float Declination(float year)
		{
			return 0.006918f-0.399912f*Mathf.Cos(year)+0.070257f*Mathf.Sin(year)
				-0.006758f*Mathf.Cos(2f*year)+0.000907f*Mathf.Sin(2f*year)
				-0.002697f*Mathf.Cos(3f*year)+0.00148f*Mathf.Sin(3f*year);
		}
		#endregion
	}
}
