// Stand-in for the org.json port shipped with the Kii Cloud SDK (JsonOrg): real JSON built on System.Text.Json.
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace JsonOrg
{
	public class JsonObject
	{
		internal readonly System.Text.Json.Nodes.JsonObject m_node;

		public JsonObject() : this(new System.Text.Json.Nodes.JsonObject()) {}

		internal JsonObject(System.Text.Json.Nodes.JsonObject node)
		{
			m_node = node;
		}

		public JsonObject Put(string key, object value)
		{
			m_node[key] = JsonArray.ToNode(value);
			return this;
		}

		public bool Has(string key)
		{
			return m_node.ContainsKey(key);
		}

		public string GetString(string key)
		{
			JsonNode n;
			if (!m_node.TryGetPropertyValue(key, out n))
			{
				// A missing key throws KeyNotFoundException here, where org.json throws its
				// JSONException.
				throw new KeyNotFoundException("JsonObject[" + key + "] not found.");
			}
			if (n is JsonValue v && v.GetValueKind() == JsonValueKind.String)
			{
				return v.GetValue<string>();
			}
			return n == null ? "null" : n.ToJsonString();
		}

		public override string ToString()
		{
			return m_node.ToJsonString();
		}
	}

	public class JsonArray
	{
		internal readonly System.Text.Json.Nodes.JsonArray m_node = new System.Text.Json.Nodes.JsonArray();

		public JsonArray Put(object value)
		{
			m_node.Add(ToNode(value));
			return this;
		}

		public override string ToString()
		{
			return m_node.ToJsonString();
		}

		internal static JsonNode ToNode(object value)
		{
			JsonNode n;
			if (value is JsonObject o)
			{
				n = o.m_node;
			}
			else if (value is JsonArray a)
			{
				n = a.m_node;
			}
			else
			{
				return value == null ? null : JsonSerializer.SerializeToNode(value, value.GetType());
			}
			return n.Parent == null ? n : n.DeepClone();
		}
	}
}
