// Stand-in for SimpleJSON's JSONObject: named children, written in the order they were added.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace SimpleJSON
{
	public class JSONObject : JSONNode
	{
		readonly Dictionary<string, JSONNode> dict = new Dictionary<string, JSONNode>();

		public override JSONNode this[string key] {
			get { JSONNode node; return key != null && dict.TryGetValue(key, out node) ? node : new JSONNull(); }
			set { Add(key, value); }
		}
		public override JSONNode this[int index] {
			get { return index < 0 || index >= dict.Count ? new JSONNull() : dict.Values.ElementAt(index); }
			set { if (index >= 0 && index < dict.Count) Add(dict.Keys.ElementAt(index), value); }
		}
		public override int Count { get { return dict.Count; } }
		public override IEnumerable<JSONNode> Children { get { return dict.Values.ToList(); } }
		public override IEnumerable<string> Keys { get { return dict.Keys.ToList(); } }

		public override void Add(string key, JSONNode item)
		{
			dict[key ?? System.Guid.NewGuid().ToString()] = item ?? new JSONNull();
		}

		internal override void Write(Utf8JsonWriter writer)
		{
			writer.WriteStartObject();
			foreach (var p in dict) {
				writer.WritePropertyName(p.Key);
				p.Value.Write(writer);
			}
			writer.WriteEndObject();
		}
	}
}
