/*
 * Converts a custom tracker's meta between JSON and RawCustomTrackerMeta. Reading accepts either
 * an object or a string containing one, and writing always emits a plain object with six named
 * fields.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Miberio
{
	/// <summary>
	/// Reads a custom tracker's "extra" whether it comes as an object or as a string holding one;
	/// null or an empty string gives the defaults.
	/// </summary>
	public class RawCustomTrackerMetaConverter : JsonConverter
	{
		public override bool CanConvert(Type objectType)
		{
			return objectType == typeof(RawCustomTrackerMeta);
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			var meta = new RawCustomTrackerMeta();
			JToken token = JToken.Load(reader);
			if (token.Type == JTokenType.String)
			{
				string s = (string)token;
				if (string.IsNullOrWhiteSpace(s))
					return meta;
				// A non-empty string is parsed as JSON; if it holds something other than an
				// object, such as a number, the defaults are returned.
				token = JToken.Parse(s);
			}
			if (token.Type == JTokenType.Object)
			{
				// Populate fills the fresh instance from the object's properties, so fields
				// missing from the JSON keep their defaults.
				serializer.Populate(token.CreateReader(), meta);
			}
			return meta;
		}

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			var meta = (RawCustomTrackerMeta)value;
			writer.WriteStartObject();
			writer.WritePropertyName("units");
			writer.WriteValue(meta.units);
			writer.WritePropertyName("hidden");
			writer.WriteValue(meta.hidden);
			writer.WritePropertyName("decimal_places");
			writer.WriteValue(meta.decimal_places);
			writer.WritePropertyName("zones");
			serializer.Serialize(writer, meta.zones);
			writer.WritePropertyName("min");
			writer.WriteValue(meta.min);
			writer.WritePropertyName("max");
			writer.WriteValue(meta.max);
			writer.WriteEndObject();
		}
	}
}
