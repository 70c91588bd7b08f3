// Stand-in for SimpleJSON's JSONObject: named children, written in the order they were added.
using System.Collections.Generic;
using System.Text.Json;

namespace SimpleJSON
{
	/// <summary>
	/// Add with a null key throws here, where SimpleJSON stores the item under a new Guid key.
	/// </summary>
	public class JSONObject : JSONNode
	{
		readonly Dictionary<string, JSONNode> dict = new Dictionary<string, JSONNode>();

		public override JSONNode this[string key] {
			get { JSONNode node; return key != null && dict.TryGetValue(key, out node) ? node : new JSONNull(); }
		}
		public override int Count { get { return dict.Count; } }
		public override IEnumerable<JSONNode> Children { get { return dict.Values; } }
		public void Add(string key, JSONNode item) { dict[key] = item; }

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
