using UnityEngine;

/// <summary>
/// An int array kept in PlayerPrefs as one int per element under "key_index".
/// </summary>
public static class PlayerPrefsExtend
{
	public static int[] GetIntArray(string key, int defaultValue, int length)
	{
		int[] result = new int[length];
		for (int i = 0; i < length; i++)
		{
			result[i] = PlayerPrefs.GetInt(key + "_" + i, defaultValue);
		}
		return result;
	}
}
