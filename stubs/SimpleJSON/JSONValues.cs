// Stand-in for SimpleJSON's JSONString, JSONNumber, JSONBool and JSONNull (a missing key answers a JSONNull too).
using System.Globalization;
using System.Text.Json;

namespace SimpleJSON
{
	public class JSONString : JSONNode
	{
		string data;
		public JSONString(string aData) { data = aData; }
		public override string Value { get { return data; } set { data = value; } }
		public override bool Equals(object obj)
		{
			if (obj is string) return data == (string)obj;
			var s = obj as JSONString;
			return s != null && s.data == data;
		}
		public override int GetHashCode() { return data.GetHashCode(); }
		internal override void Write(Utf8JsonWriter writer) { writer.WriteStringValue(data); }
	}

	public class JSONNumber : JSONNode
	{
		double data;
		public JSONNumber(double aData) { data = aData; }
		public override string Value { get { return data.ToString("R", CultureInfo.InvariantCulture); } set { double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out data); } }
		public override double AsDouble { get { return data; } }
		public override long AsLong { get { return (long)data; } }
		public override bool Equals(object obj)
		{
			if (obj is JSONNumber) return ((JSONNumber)obj).data == data;
			if (obj is double || obj is float || obj is int || obj is long) return System.Convert.ToDouble(obj) == data;
			return false;
		}
		public override int GetHashCode() { return data.GetHashCode(); }
		internal override void Write(Utf8JsonWriter writer) { writer.WriteNumberValue(data); }
	}

	public class JSONBool : JSONNode
	{
		bool data;
		public JSONBool(bool aData) { data = aData; }
		public override string Value { get { return data ? "true" : "false"; } set { bool.TryParse(value, out data); } }
		public override bool AsBool { get { return data; } }
		public override bool Equals(object obj)
		{
			if (obj is bool) return (bool)obj == data;
			var b = obj as JSONBool;
			return b != null && b.data == data;
		}
		public override int GetHashCode() { return data.GetHashCode(); }
		internal override void Write(Utf8JsonWriter writer) { writer.WriteBooleanValue(data); }
	}

	public class JSONNull : JSONNode
	{
		public override bool AsBool { get { return false; } }
		public override JSONArray AsArray { get { return new JSONArray(); } }
		public override JSONObject AsObject { get { return new JSONObject(); } }
		public override bool Equals(object obj) { return obj == null || obj is JSONNull; }
		public override int GetHashCode() { return 0; }
		internal override void Write(Utf8JsonWriter writer) { writer.WriteNullValue(); }
	}
}
