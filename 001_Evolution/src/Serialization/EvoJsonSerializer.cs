using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Evolution.Serialization
{
	/// <summary>
	/// JSON of the web-service types: public fields and properties, arrays, dictionaries, enums as
	/// numbers. Bad JSON deserializes to null.
	/// </summary>
	public static class EvoJsonSerializer
	{
		private static readonly JsonSerializerOptions _Options = new JsonSerializerOptions
		{
			IncludeFields = true,
			NumberHandling = JsonNumberHandling.AllowReadingFromString,
			ReferenceHandler = ReferenceHandler.IgnoreCycles
		};

		public static string Serialize(object value)
		{
			return JsonSerializer.Serialize(value, value == null ? typeof(object) : value.GetType(), _Options);
		}

		public static object Deserialize(string json, Type type)
		{
			try
			{
				return JsonSerializer.Deserialize(json, type, _Options);
			}
			catch (Exception e)
			{
				UnityEngine.Debug.LogWarning("EvoJsonSerializer: " + e.Message);
				return null;
			}
		}
	}
}
