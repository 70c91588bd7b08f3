// Stand-in for SimpleJSON's JSONString, JSONNumber, JSONBool and JSONNull (a missing key answers a JSONNull too).
using System.Globalization;
using System.Text.Json;

namespace SimpleJSON
{
	/// <summary>
	/// JSONNull.AsArray gives a fresh empty array, so a loop over a missing list runs zero times.
	/// </summary>
	public class JSONString : JSONNode
	{
		readonly string data;
		public JSONString(string aData) { data = aData; }
		public override string Value { get { return data; } }
		public override bool Equals(object obj) { return obj is string && data == (string)obj; }
		public override int GetHashCode() { return data.GetHashCode(); }
		internal override void Write(Utf8JsonWriter writer) { writer.WriteStringValue(data); }
	}

	public class JSONNumber : JSONNode
	{
		readonly double data;
		public JSONNumber(double aData) { data = aData; }
		public override string Value { get { return data.ToString("R", CultureInfo.InvariantCulture); } }
		public override double AsDouble { get { return data; } }
		internal override void Write(Utf8JsonWriter writer) { writer.WriteNumberValue(data); }
	}

	public class JSONBool : JSONNode
	{
		readonly bool data;
		public JSONBool(bool aData) { data = aData; }
		public override string Value { get { return data ? "true" : "false"; } }
		internal override void Write(Utf8JsonWriter writer) { writer.WriteBooleanValue(data); }
	}

	public class JSONNull : JSONNode
	{
		public override JSONArray AsArray { get { return new JSONArray(); } }
		internal override void Write(Utf8JsonWriter writer) { writer.WriteNullValue(); }
	}
}
