/*
 * A serializable time zone, position and date, with each setter clamped to a valid range.
 */
using UnityEngine;
using System;

namespace Evolution.Weather
{
	[System.Serializable]
	public class Location 
	{
		[SerializeField]
		private int utc;
		[SerializeField]
		private float latitude;
		[SerializeField]
		private float longitude;
		[SerializeField]
		private int dayNumber=1;
		[SerializeField]
		private int day=1;
		[SerializeField]
		private int month=1;
		[SerializeField]
		private int year=2012;

		public int UTC{get{return utc;}set{utc = Mathf.Clamp(value,-12,12);}}
		/// <summary>
		/// The upper bound comes from the stored year and month, so set those first: in February
		/// 2013, 31 becomes 28.
		/// </summary>
		public int Day{get{return day;}set{day= Mathf.Clamp(value,1,DateTime.DaysInMonth(year,month));}}
		public int Month{get{return month;}set{month= Mathf.Clamp(value,1,12);}}
		public int Year{get{return year;}set{year= Mathf.Clamp(value,1,9999);}}
		/// <summary>
		/// Unlike the others, this is stored unclamped.
		/// </summary>
		public int DayNumberOfYear{get{return dayNumber;}set{dayNumber= value;}}
		public float Latitude{get{return latitude;}set{latitude = Mathf.Clamp(value,-90f,90f);}}
		public float Longitude{get{return longitude;}set{longitude = Mathf.Clamp(value,-180f,180f);}}

	}

}
