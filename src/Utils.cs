/*
 * Small helpers for hashing, parsing, linear interpolation and checking whether an object is on
 * screen.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public static class Utils
{
	public static string Md5(string text)
	{
		// Hashes the UTF-8 bytes; each byte becomes two lowercase hex digits, giving 32
		// characters.
		byte[] hash = System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(text));
		StringBuilder sb = new StringBuilder();
		foreach (byte b in hash)
		{
			sb.Append(b.ToString("x2"));
		}
		return sb.ToString();
	}

	public static int[] ParseIntArray(string[] values)
	{
		int[] result = new int[values.Length];
		for (int i = 0; i < values.Length; i++)
		{
			// int.Parse throws on any entry that is not a whole number; {"3","-1"} gives {3,-1}.
			result[i] = int.Parse(values[i]);
		}
		return result;
	}

	public static string Strings2String(List<string> values, string separator)
	{
		return string.Join(separator, values.ToArray());
	}

	public static float CalInterpPercent(float from, float to, float value)
	{
		// With from 10 and to 20, the value 15 gives 0.5; values outside the range give results
		// below 0 or above 1. When from equals to, the float division yields infinity or NaN.
		return (value - from) / (to - from);
	}

	public static float CalInterpValue(float from, float to, float percent)
	{
		// The inverse of CalInterpPercent: from 10, to 20 and percent 0.5 give 15.
		return from + (to - from) * percent;
	}

	public static bool IsShowInCamera(Camera camera, GameObject obj)
	{
		Vector3 p = camera.WorldToViewportPoint(obj.transform.position);
		// Only the object's pivot is tested: it must be in front of the camera (z > 0) and inside
		// the 0 to 1 viewport square.
		return p.z > 0 && p.x >= 0 && p.x <= 1 && p.y >= 0 && p.y <= 1;
	}
}
