// Stand-in for SimpleJSON's JSONArray: children by index.
using System.Collections.Generic;
using System.Text.Json;

namespace SimpleJSON
{
	public class JSONArray : JSONNode
	{
		readonly List<JSONNode> list = new List<JSONNode>();

		public override JSONNode this[int index] {
			get { return index < 0 || index >= list.Count ? new JSONNull() : list[index]; }
			set { if (index < 0 || index >= list.Count) list.Add(value ?? new JSONNull()); else list[index] = value ?? new JSONNull(); }
		}
		public override JSONNode this[string key] { get { return new JSONNull(); } set { Add(value); } }
		public override int Count { get { return list.Count; } }
		public override IEnumerable<JSONNode> Children { get { return list.ToArray(); } }
		public override void Add(string key, JSONNode item) { list.Add(item ?? new JSONNull()); }

		internal override void Write(Utf8JsonWriter writer)
		{
			writer.WriteStartArray();
			foreach (var item in list) item.Write(writer);
			writer.WriteEndArray();
		}
	}
}
