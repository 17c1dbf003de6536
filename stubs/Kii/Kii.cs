// Stand-in for the Kii Cloud SDK (KiiCorp.Cloud.Storage): server code calls go to handlers a test registers; no network.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace KiiCorp.Cloud.Storage
{
	public delegate void KiiServerCodeExecCallback(KiiServerCodeEntry entry, KiiServerCodeEntryArgument argument, KiiServerCodeExecResult execResult, Exception exception);

	public static class Kii
	{
		static readonly Dictionary<string, Func<JsonOrg.JsonObject, string>> s_handlers = new Dictionary<string, Func<JsonOrg.JsonObject, string>>();

		public static KiiServerCodeEntry ServerCodeEntry(string entryName)
		{
			return new KiiServerCodeEntry(entryName);
		}

		public static void SetHandler(string entryName, Func<JsonOrg.JsonObject, string> handler)
		{
			s_handlers[entryName] = handler;
		}

		public static void ClearHandlers()
		{
			s_handlers.Clear();
		}

		internal static KiiServerCodeExecResult Run(string entryName, KiiServerCodeEntryArgument argument)
		{
			Func<JsonOrg.JsonObject, string> handler;
			if (!s_handlers.TryGetValue(entryName, out handler))
			{
				throw new Exception("Server code entry '" + entryName + "' is unreachable.");
			}
			string text = handler(argument.Args);
			JsonNode value;
			try
			{
				value = JsonNode.Parse(text);
			}
			catch (Exception)
			{
				value = JsonValue.Create(text);
			}
			System.Text.Json.Nodes.JsonObject body = new System.Text.Json.Nodes.JsonObject();
			body["returnedValue"] = value;
			return new KiiServerCodeExecResult(new JsonOrg.JsonObject(body));
		}
	}

	public class KiiServerCodeEntry
	{
		readonly string m_name;

		internal KiiServerCodeEntry(string name)
		{
			m_name = name;
		}

		public void Execute(KiiServerCodeEntryArgument argument, KiiServerCodeExecCallback callback)
		{
			// Stands in for the network call: the handler registered with Kii.SetHandler runs on
			// the next Engine.Frame, and its text comes back under returnedValue, parsed as JSON
			// or else kept as a string. The real SDK sends the request to Kii Cloud instead.
			UnityEngine.Engine.NextFrame(() =>
			{
				KiiServerCodeExecResult result = null;
				Exception error = null;
				try
				{
					result = Kii.Run(m_name, argument);
				}
				catch (Exception e)
				{
					error = e;
				}
				if (callback != null)
				{
					callback(this, argument, result, error);
				}
			});
		}

		public KiiServerCodeExecResult Execute(KiiServerCodeEntryArgument argument)
		{
			return Kii.Run(m_name, argument);
		}
	}

	public class KiiServerCodeEntryArgument
	{
		internal JsonOrg.JsonObject Args;

		public static KiiServerCodeEntryArgument NewArgument(JsonOrg.JsonObject args)
		{
			return new KiiServerCodeEntryArgument { Args = args };
		}
	}

	public class KiiServerCodeExecResult
	{
		internal KiiServerCodeExecResult(JsonOrg.JsonObject returnedValue)
		{
			ReturnedValue = returnedValue;
		}

		public JsonOrg.JsonObject ReturnedValue { get; private set; }
	}
}

namespace KiiCorp.Cloud.Unity
{
	public class KiiInitializeBehaviour : UnityEngine.MonoBehaviour
	{
		public string AppID;
		public string AppKey;
	}
}
