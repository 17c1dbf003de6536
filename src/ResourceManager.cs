using UnityEngine;

/// <summary>
/// Reads the text tables under Resources/. A table row holds tab-separated fields.
/// </summary>
public class ResourceManager
{
	public static bool m_needClearDownload;

	public static readonly ResourceManager Singleton = new ResourceManager();

	public string LoadTextFile(string name)
	{
		TextAsset text = Resources.Load<TextAsset>(name);
		return text == null ? string.Empty : text.text;
	}

	public static string[] loadTextDataFromString(string line)
	{
		return line.Split('\t', System.StringSplitOptions.RemoveEmptyEntries | System.StringSplitOptions.TrimEntries);
	}
}
