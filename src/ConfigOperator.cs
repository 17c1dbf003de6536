/*
 * Reads a "key = value" text from ResourceManager into a lookup that keeps the keys in the order
 * they first appear. Read must run before GetKeys or GetStringValue, and GetStringValue throws for
 * an unknown key.
 */
using System.Collections.Generic;
using System.IO;

namespace Webgame.Utility
{
	/// <summary>
	/// A "key = value" table from Resources/; lines with "//" and blank lines are skipped.
	/// </summary>
	public class ConfigOperator
	{
		string m_name;
		List<string> m_keys = new List<string>();
		Dictionary<string, string> m_values = new Dictionary<string, string>();

		public ConfigOperator(string name)
		{
			m_name = name;
		}

		public void Read()
		{
			m_keys.Clear();
			m_values.Clear();
			StringReader reader = new StringReader(ResourceManager.Singleton.LoadTextFile(m_name));
			for (string line = reader.ReadLine(); line != null; line = reader.ReadLine())
			{
				int split = line.IndexOf('=');
				// A line containing "//" anywhere is skipped, even when the "//" follows a value.
				if (line.Contains("//") || split < 0)
				{
					continue;
				}
				string key = line.Substring(0, split).Trim();
				if (!m_values.ContainsKey(key))
				{
					m_keys.Add(key);
				}
				// The split is at the first '=', so "a = b=c" gives key "a" and value "b=c"; a
				// repeated key keeps its first place and takes its last value.
				m_values[key] = line.Substring(split + 1).Trim();
			}
		}

		public string[] GetKeys()
		{
			return m_keys.ToArray();
		}

		public string GetStringValue(string key)
		{
			return m_values[key];
		}
	}
}
