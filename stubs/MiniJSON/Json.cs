// Stand-in for MiniJSON's Json: Deserialize to Dictionary<string, object>/List<object>/long/double/string/bool/null, Serialize back; handed on to System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;

namespace MiniJSON
{
	public static class Json
	{
		public static object Deserialize(string json)
		{
			if (json == null) return null;
			try {
				using (var doc = JsonDocument.Parse(json))
					return From(doc.RootElement);
			} catch (JsonException) {
				return null;
			}
		}

		static object From(JsonElement e)
		{
			switch (e.ValueKind) {
			case JsonValueKind.Object:
				var dict = new Dictionary<string, object>();
				foreach (var p in e.EnumerateObject()) dict[p.Name] = From(p.Value);
				return dict;
			case JsonValueKind.Array:
				var list = new List<object>();
				foreach (var item in e.EnumerateArray()) list.Add(From(item));
				return list;
			case JsonValueKind.String: return e.GetString();
			case JsonValueKind.Number: long l; return e.TryGetInt64(out l) ? (object)l : e.GetDouble();
			case JsonValueKind.True: return true;
			case JsonValueKind.False: return false;
			default: return null;
			}
		}

		public static string Serialize(object obj)
		{
			var stream = new MemoryStream();
			using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
				Write(writer, obj);
			return Encoding.UTF8.GetString(stream.ToArray());
		}

		static void Write(Utf8JsonWriter w, object value)
		{
			if (value == null) w.WriteNullValue();
			else if (value is string || value is char) w.WriteStringValue(value.ToString());
			else if (value is bool) w.WriteBooleanValue((bool)value);
			else if (value is IDictionary) {
				w.WriteStartObject();
				foreach (DictionaryEntry e in (IDictionary)value) {
					w.WritePropertyName(e.Key.ToString());
					Write(w, e.Value);
				}
				w.WriteEndObject();
			} else if (value is IList) {
				w.WriteStartArray();
				foreach (object item in (IList)value) Write(w, item);
				w.WriteEndArray();
			} else if (value is float) w.WriteNumberValue((float)value);
			else if (value is double || value is decimal) w.WriteNumberValue(Convert.ToDouble(value, CultureInfo.InvariantCulture));
			else if (value.GetType().IsPrimitive) w.WriteNumberValue(Convert.ToInt64(value, CultureInfo.InvariantCulture));
			else w.WriteStringValue(value.ToString());
		}
	}
}
