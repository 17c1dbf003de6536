// Stand-in for the Unity engine (UnityEngine): PlayerPrefs kept in a JSON file under Application.persistentDataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Unlike Unity, this stub has no SetFloat, and data reaches the file only through Save, while
	/// Unity also saves PlayerPrefs when the application quits.
	/// </summary>
	public static class PlayerPrefs
	{
		internal static Dictionary<string, string> s_data;

		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

		static Dictionary<string, string> Data
		{
			get
			{
				if (s_data == null)
					s_data = File.Exists(FilePath)
						? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
						: new Dictionary<string, string>();
				return s_data;
			}
		}

		static string Get(string key, char kind) => Data.TryGetValue(key, out var v) && v[0] == kind ? v.Substring(2) : null;

		public static bool HasKey(string key) => Data.ContainsKey(key);
		public static void DeleteKey(string key) => Data.Remove(key);
		public static void DeleteAll() => Data.Clear();
		public static void SetInt(string key, int value) => Data[key] = "i:" + value.ToString(CultureInfo.InvariantCulture);
		public static void SetString(string key, string value) => Data[key] = "s:" + value;
		public static int GetInt(string key, int defaultValue = 0) => Get(key, 'i') is string s ? int.Parse(s, CultureInfo.InvariantCulture) : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0f) => Get(key, 'f') is string s ? float.Parse(s, CultureInfo.InvariantCulture) : defaultValue;
		public static string GetString(string key, string defaultValue = "") => Get(key, 's') ?? defaultValue;
		public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Data));
	}
}
