// Stand-in for SimpleJSON's JSONArray: children in order.
using System.Collections.Generic;
using System.Text.Json;

namespace SimpleJSON
{
	public class JSONArray : JSONNode
	{
		readonly List<JSONNode> list = new List<JSONNode>();

		public override int Count { get { return list.Count; } }
		public override IEnumerable<JSONNode> Children { get { return list; } }
		public void Add(JSONNode item) { list.Add(item); }

		internal override void Write(Utf8JsonWriter writer)
		{
			writer.WriteStartArray();
			foreach (var item in list) item.Write(writer);
			writer.WriteEndArray();
		}
	}
}
