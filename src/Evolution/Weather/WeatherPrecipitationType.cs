namespace Evolution.Weather
{
	/// <summary>
	/// The name DayNightCycleManager compares WeatherState.PrecipStatus against.
	/// </summary>
	public static class WeatherPrecipitationType
	{
		/// <summary> No precipitation: the dry state. </summary>
		public const WeatherState.Precip None=WeatherState.Precip.Dry;
	}
}
