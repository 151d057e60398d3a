// Stand-in for the JsonFx copy that the A* Pathfinding plug-in bundles (namespace
// Pathfinding.Serialization.JsonFx), with the members the game calls: writer settings from
// JsonDataWriter.CreateSettings, reader settings, type converters, JsonWriter.Write and
// JsonReader.Deserialize. The JSON work is done by System.Text.Json: public fields and settable
// properties, enums by name, and every type a converter claims goes through that converter's
// WriteJson/ReadJson dictionary, as in the plug-in.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Pathfinding.Serialization.JsonFx
{
	/// <summary>
	/// Converts one kind of value to and from a JSON object given as a dictionary of its members.
	/// </summary>
	public abstract class JsonConverter
	{
		public abstract bool CanConvert(Type t);

		public abstract Dictionary<string, object> WriteJson(Type type, object value);

		public abstract object ReadJson(Type type, Dictionary<string, object> value);

		/// <summary>
		/// A number read from JSON (int, long or double) as a float.
		/// </summary>
		public float CastFloat(object o)
		{
			if (o == null) return 0f;
			return Convert.ToSingle(o, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// A number read from JSON (int, long or double) as a double.
		/// </summary>
		public double CastDouble(object o)
		{
			if (o == null) return 0.0;
			return Convert.ToDouble(o, CultureInfo.InvariantCulture);
		}
	}

	public class JsonWriterSettings
	{
		internal readonly List<JsonConverter> Converters = new List<JsonConverter>();

		public bool PrettyPrint { get; set; }

		public void AddTypeConverter(JsonConverter converter)
		{
			Converters.Add(converter);
		}
	}

	public class JsonReaderSettings
	{
		internal readonly List<JsonConverter> Converters = new List<JsonConverter>();

		public void AddTypeConverter(JsonConverter converter)
		{
			Converters.Add(converter);
		}
	}

	public static class JsonDataWriter
	{
		public static JsonWriterSettings CreateSettings(bool prettyPrint)
		{
			return new JsonWriterSettings { PrettyPrint = prettyPrint };
		}
	}

	/// <summary>
	/// Writes values as JSON text to a TextWriter.
	/// </summary>
	public class JsonWriter
	{
		private readonly TextWriter _writer;
		private readonly JsonWriterSettings _settings;

		public JsonWriter(TextWriter output, JsonWriterSettings settings)
		{
			_writer = output;
			_settings = settings ?? new JsonWriterSettings();
		}

		/// <summary>
		/// Writes value and flushes, so the text is in the output when Write returns.
		/// </summary>
		public void Write(object value)
		{
			JsonSerializerOptions options = JsonFxOptions.Create(_settings.Converters, _settings.PrettyPrint);
			_writer.Write(JsonSerializer.Serialize(value, value == null ? typeof(object) : value.GetType(), options));
			_writer.Flush();
		}
	}

	/// <summary>
	/// Reads JSON text from a TextReader.
	/// </summary>
	public class JsonReader
	{
		private readonly TextReader _reader;
		private readonly JsonReaderSettings _settings;

		public JsonReader(TextReader input, JsonReaderSettings settings)
		{
			_reader = input;
			_settings = settings ?? new JsonReaderSettings();
		}

		/// <summary>
		/// Reads the rest of the input as one value of type type. Bad JSON throws a JsonException.
		/// </summary>
		public object Deserialize(Type type)
		{
			JsonSerializerOptions options = JsonFxOptions.Create(_settings.Converters, false);
			return JsonSerializer.Deserialize(_reader.ReadToEnd(), type, options);
		}
	}

	/// <summary>
	/// System.Text.Json options as JsonFx writes and reads: public fields and settable properties,
	/// enums by name, numbers
	/// also read from strings, and the JsonFx converters wrapped for System.Text.Json.
	/// </summary>
	internal static class JsonFxOptions
	{
		internal static JsonSerializerOptions Create(List<JsonConverter> converters, bool prettyPrint)
		{
			var options = new JsonSerializerOptions
			{
				IncludeFields = true,
				// JsonFx leaves out properties it cannot set again.
				IgnoreReadOnlyProperties = true,
				WriteIndented = prettyPrint,
				NumberHandling = JsonNumberHandling.AllowReadingFromString | JsonNumberHandling.AllowNamedFloatingPointLiterals,
				ReferenceHandler = ReferenceHandler.IgnoreCycles
			};
			// Added first, so a converter of the game wins over the built-in handling.
			if (converters.Count > 0)
			{
				options.Converters.Add(new ConverterFactory(converters));
			}
			options.Converters.Add(new JsonStringEnumConverter());
			return options;
		}

		/// <summary>
		/// Hands every type a JsonFx converter can convert to that converter (the first that can).
		/// </summary>
		private sealed class ConverterFactory : JsonConverterFactory
		{
			private readonly List<JsonConverter> _converters;

			internal ConverterFactory(List<JsonConverter> converters)
			{
				_converters = converters;
			}

			private JsonConverter Find(Type type)
			{
				foreach (JsonConverter converter in _converters)
				{
					if (converter.CanConvert(type)) return converter;
				}
				return null;
			}

			public override bool CanConvert(Type typeToConvert)
			{
				return Find(typeToConvert) != null;
			}

			public override System.Text.Json.Serialization.JsonConverter CreateConverter(Type typeToConvert, JsonSerializerOptions options)
			{
				Type adapter = typeof(Adapter<>).MakeGenericType(typeToConvert);
				return (System.Text.Json.Serialization.JsonConverter)Activator.CreateInstance(adapter, Find(typeToConvert));
			}
		}

		private sealed class Adapter<T> : JsonConverter<T>
		{
			private readonly JsonConverter _converter;

			public Adapter(JsonConverter converter)
			{
				_converter = converter;
			}

			public override T Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
			{
				using (JsonDocument document = JsonDocument.ParseValue(ref reader))
				{
					var values = ToObject(document.RootElement) as Dictionary<string, object>;
					if (values == null) throw new JsonException("JsonFx: a JSON object was expected for " + typeToConvert);
					return (T)_converter.ReadJson(typeToConvert, values);
				}
			}

			public override void Write(Utf8JsonWriter writer, T value, JsonSerializerOptions options)
			{
				Dictionary<string, object> values = _converter.WriteJson(typeof(T), value);
				writer.WriteStartObject();
				foreach (KeyValuePair<string, object> pair in values)
				{
					writer.WritePropertyName(pair.Key);
					JsonSerializer.Serialize(writer, pair.Value, pair.Value == null ? typeof(object) : pair.Value.GetType(), options);
				}
				writer.WriteEndObject();
			}
		}

		/// <summary>
		/// A JSON value as plain objects: objects become dictionaries, arrays object[], whole numbers
		/// int or long, other numbers double.
		/// </summary>
		private static object ToObject(JsonElement element)
		{
			switch (element.ValueKind)
			{
				case JsonValueKind.Object:
					var dictionary = new Dictionary<string, object>();
					foreach (JsonProperty property in element.EnumerateObject())
					{
						dictionary[property.Name] = ToObject(property.Value);
					}
					return dictionary;
				case JsonValueKind.Array:
					var list = new List<object>();
					foreach (JsonElement item in element.EnumerateArray())
					{
						list.Add(ToObject(item));
					}
					return list.ToArray();
				case JsonValueKind.String:
					return element.GetString();
				case JsonValueKind.Number:
					int i;
					if (element.TryGetInt32(out i)) return i;
					long l;
					if (element.TryGetInt64(out l)) return l;
					return element.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}
	}
}
