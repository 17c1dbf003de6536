// Stand-in for the Hashtable-based JSON helper class (JSON.JsonEncode/JsonDecode), parsing with System.Text.Json.
using System;
using System.Collections;
using System.Globalization;
using System.Text;
using System.Text.Json;

public class JSON
{
	public static object JsonDecode(string json)
	{
		if (json == null)
		{
			return null;
		}
		try
		{
			using (JsonDocument doc = JsonDocument.Parse(json))
			{
				return ToValue(doc.RootElement);
			}
		}
		catch (JsonException)
		{
			return null;
		}
	}

	static object ToValue(JsonElement e)
	{
		switch (e.ValueKind)
		{
			case JsonValueKind.Object:
				Hashtable table = new Hashtable();
				foreach (JsonProperty p in e.EnumerateObject())
				{
					table[p.Name] = ToValue(p.Value);
				}
				return table;
			case JsonValueKind.Array:
				ArrayList list = new ArrayList();
				foreach (JsonElement item in e.EnumerateArray())
				{
					list.Add(ToValue(item));
				}
				return list;
			case JsonValueKind.String:
				return e.GetString();
			case JsonValueKind.Number:
				int i;
				long l;
				// Whole numbers decode to int or long here. The Hashtable-based JSON class gives
				// double for every number.
				if (e.TryGetInt32(out i))
				{
					return i;
				}
				if (e.TryGetInt64(out l))
				{
					return l;
				}
				return e.GetDouble();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
		}
	}

	public static string JsonEncode(object json)
	{
		StringBuilder sb = new StringBuilder();
		Write(sb, json);
		return sb.ToString();
	}

	static void Write(StringBuilder sb, object value)
	{
		if (value == null)
		{
			sb.Append("null");
		}
		else if (value is string || value is char || value is Enum)
		{
			sb.Append(JsonSerializer.Serialize(value.ToString()));
		}
		else if (value is bool b)
		{
			sb.Append(b ? "true" : "false");
		}
		else if (value is IDictionary dict)
		{
			sb.Append('{');
			bool first = true;
			foreach (DictionaryEntry entry in dict)
			{
				if (!first)
				{
					sb.Append(',');
				}
				first = false;
				Write(sb, entry.Key.ToString());
				sb.Append(':');
				Write(sb, entry.Value);
			}
			sb.Append('}');
		}
		else if (value is IEnumerable items)
		{
			sb.Append('[');
			bool first = true;
			foreach (object item in items)
			{
				if (!first)
				{
					sb.Append(',');
				}
				first = false;
				Write(sb, item);
			}
			sb.Append(']');
		}
		else if (value is int || value is long || value is float || value is double || value is decimal
			|| value is short || value is byte || value is sbyte || value is ushort || value is uint || value is ulong)
		{
			sb.Append(((IFormattable)value).ToString(null, CultureInfo.InvariantCulture));
		}
		else
		{
			Write(sb, value.ToString());
		}
	}
}
