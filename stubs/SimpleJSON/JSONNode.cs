// Stand-in for SimpleJSON's JSONNode and JSON: a JSON value tree; reading and writing are handed on to System.Text.Json.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;

namespace SimpleJSON
{
	/// <summary>
	/// Reading and writing go through System.Text.Json, which accepts only strict JSON, unlike
	/// SimpleJSON's own forgiving parser; text it rejects becomes one string node holding the
	/// trimmed text.
	/// </summary>
	public abstract class JSONNode : IEnumerable<JSONNode>
	{
		public virtual JSONNode this[string key] { get { return new JSONNull(); } }
		public virtual string Value { get { return ""; } }
		public virtual int Count { get { return 0; } }
		public virtual IEnumerable<JSONNode> Children { get { yield break; } }

		public virtual double AsDouble {
			get { double v; return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0d; }
		}
		public int AsInt { get { return (int)AsDouble; } }
		public bool AsBool {
			get { bool v; return bool.TryParse(Value, out v) ? v : !string.IsNullOrEmpty(Value); }
		}
		public virtual JSONArray AsArray { get { return this as JSONArray; } }

		public IEnumerator<JSONNode> GetEnumerator() { return Children.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

		internal abstract void Write(Utf8JsonWriter writer);

		public override string ToString()
		{
			var stream = new MemoryStream();
			using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
				Write(writer);
			return Encoding.UTF8.GetString(stream.ToArray());
		}

		public static JSONNode Parse(string aJSON)
		{
			try {
				using (var doc = JsonDocument.Parse(aJSON))
					return From(doc.RootElement);
			} catch (JsonException) {
				return new JSONString(aJSON.Trim());
			}
		}

		static JSONNode From(JsonElement e)
		{
			switch (e.ValueKind) {
			case JsonValueKind.Object:
				var obj = new JSONObject();
				foreach (var p in e.EnumerateObject()) obj.Add(p.Name, From(p.Value));
				return obj;
			case JsonValueKind.Array:
				var arr = new JSONArray();
				foreach (var item in e.EnumerateArray()) arr.Add(From(item));
				return arr;
			case JsonValueKind.String: return new JSONString(e.GetString());
			case JsonValueKind.Number: return new JSONNumber(e.GetDouble());
			case JsonValueKind.True: return new JSONBool(true);
			case JsonValueKind.False: return new JSONBool(false);
			default: return new JSONNull();
			}
		}

		static bool IsNull(object o) { return o == null || o is JSONNull; }

		public static bool operator ==(JSONNode a, object b)
		{
			if (ReferenceEquals(a, b)) return true;
			if (IsNull(a) && IsNull(b)) return true;
			return !IsNull(a) && a.Equals(b);
		}
		public static bool operator !=(JSONNode a, object b) { return !(a == b); }
		public override bool Equals(object obj) { return ReferenceEquals(this, obj); }
		public override int GetHashCode() { return base.GetHashCode(); }

		public static implicit operator string(JSONNode d) { return d == null ? null : d.Value; }
		public static implicit operator int(JSONNode d) { return d == null ? 0 : d.AsInt; }
	}

	public static class JSON
	{
		public static JSONNode Parse(string aJSON) { return JSONNode.Parse(aJSON); }
	}
}
