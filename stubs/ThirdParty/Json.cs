// Stand-ins for the SimpleJSON and MiniJSON scripts; both hand the parsing to System.Text.Json.
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace SimpleJSON
{
	public class JSONNode
	{
		readonly JsonNode node;

		JSONNode(JsonNode node) { this.node = node; }

		static JSONNode Wrap(JsonNode node) { return node == null ? null : new JSONNode(node); }

		public static JSONNode Parse(string text) { return Wrap(JsonNode.Parse(text)); }

		// null when the key is absent.
		public JSONNode this[string key]
		{
			get { return node is JsonObject o && o.TryGetPropertyValue(key, out JsonNode v) ? Wrap(v) : null; }
		}

		public JSONNode this[int index]
		{
			get { return node is JsonArray a && index >= 0 && index < a.Count ? Wrap(a[index]) : null; }
		}

		public int Count
		{
			get { return node is JsonArray a ? a.Count : node is JsonObject o ? o.Count : 0; }
		}

		public static explicit operator string(JSONNode d)
		{
			if (d == null) return null;
			return d.node is JsonValue v && v.TryGetValue(out string s) ? s : d.node.ToJsonString();
		}

		public int AsInt
		{
			get { return int.TryParse((string)this, out int i) ? i : 0; }
		}
	}
}

namespace MiniJSON
{
	public static class Json
	{
		// Dictionary<string, object>, List<object>, string, long, double, bool or null.
		public static object Deserialize(string json)
		{
			// Only JsonException is caught, so a null json throws ArgumentNullException here,
			// whereas MiniJSON returns null for it.
			try {
				using (JsonDocument doc = JsonDocument.Parse(json)) return Convert(doc.RootElement);
			} catch (JsonException) {
				return null;
			}
		}

		static object Convert(JsonElement e)
		{
			switch (e.ValueKind) {
				case JsonValueKind.Object:
					Dictionary<string, object> dict = new Dictionary<string, object>();
					foreach (JsonProperty p in e.EnumerateObject()) dict[p.Name] = Convert(p.Value);
					return dict;
				case JsonValueKind.Array:
					List<object> list = new List<object>();
					foreach (JsonElement item in e.EnumerateArray()) list.Add(Convert(item));
					return list;
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number: return e.TryGetInt64(out long l) ? l : e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}
	}
}
