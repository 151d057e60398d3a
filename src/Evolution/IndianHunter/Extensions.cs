/*
 * Lets an int count of seconds be formatted as a time string by passing it on to
 * EvoApplication.GetTimeStringFromSeconds.
 */
namespace Evolution.IndianHunter
{
	using Evolution.Common;

	using UnityEngine;

	public static class Extensions
	{
		public static string GetTimeStringFromSeconds(this int seconds)
		{
			return EvoApplication.GetTimeStringFromSeconds(seconds);
		}
	}
}
