using System;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace Evolution.Serialization
{
	/// <summary>
	/// JSON of the web-service types as Unity serializes them: public fields only (Vector3 as
	/// {x,y,z}, Quaternion as {x,y,z,w}), arrays, dictionaries, enums by name as the hand-written
	/// requests send them (numbers are read too). Bad JSON deserializes to null.
	/// </summary>
	public static class EvoJsonSerializer
	{
		private static readonly JsonSerializerOptions _Options = new JsonSerializerOptions
		{
			IncludeFields = true,
			NumberHandling = JsonNumberHandling.AllowReadingFromString,
			ReferenceHandler = ReferenceHandler.IgnoreCycles,
			Converters = { new JsonStringEnumConverter() },
			TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { FieldsOnly } }
		};

		private static void FieldsOnly(JsonTypeInfo info)
		{
			if (info.Kind != JsonTypeInfoKind.Object) return;
			for (int i = info.Properties.Count - 1; i >= 0; i--)
			{
				if (info.Properties[i].AttributeProvider is PropertyInfo) info.Properties.RemoveAt(i);
			}
		}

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
