// Stand-in for the NGUI interface plugin: grid, scroll view, NGUITools and Localization.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	private const float CellWidth = 200f;
	public bool repositionNow;

	void Update()
	{
		if (!repositionNow)
			return;
		repositionNow = false;
		int i = 0;
		for (int c = 0; c < transform.childCount; c++)
		{
			Transform t = transform.GetChild(c);
			if (t.gameObject.activeSelf)
				t.localPosition = new Vector3(i++ * CellWidth, 0f, t.localPosition.z);
		}
	}
}

public class UIScrollView : MonoBehaviour
{
	private Vector3 mStart;

	void Awake()
	{
		mStart = transform.localPosition;
	}

	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		UIPanel p = GetComponent<UIPanel>();
		if (p != null)
			p.clipOffset -= new Vector2(relative.x, relative.y);
	}

	public void ResetPosition()
	{
		MoveRelative(mStart - transform.localPosition);
	}
}

public static class NGUITools
{
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab) as GameObject;
		Transform t = go.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = parent.layer;
		return go;
	}

	public static void SetLayer(GameObject go, int layer)
	{
		go.layer = layer;
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; i++)
			SetLayer(t.GetChild(i).gameObject, layer);
	}
}

public static class Localization
{
	private static Dictionary<string, string> mTexts;

	public static string Get(string key)
	{
		if (mTexts == null)
		{
			TextAsset asset = Resources.Load<TextAsset>("Localization");
			if (asset == null)
				return key;
			mTexts = new Dictionary<string, string>();
			foreach (string raw in asset.text.Split('\n'))
			{
				string line = raw.TrimEnd('\r');
				// Everything after the first comma becomes the value, so a line with several
				// language columns keeps them all, while NGUI's Localization reads a header row
				// and returns the selected language's column.
				int comma = line.IndexOf(',');
				if (comma > 0)
					mTexts[line.Substring(0, comma)] = line.Substring(comma + 1).Replace("\\n", "\n");
			}
		}
		string text;
		return key != null && mTexts.TryGetValue(key, out text) ? text : key;
	}
}
