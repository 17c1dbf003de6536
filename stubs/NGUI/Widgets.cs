// Stand-in for the NGUI interface plugin: widgets and panels hold their values, nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum AspectRatioSource { Free, BasedOnWidth, BasedOnHeight }

	public Color color = Color.white;
	public float aspectRatio = 1f;
	public AspectRatioSource keepAspectRatio = AspectRatioSource.Free;
	private int mWidth = 100;
	private int mHeight = 100;

	public float alpha
	{
		get { return color.a; }
		set { Color c = color; c.a = value; color = c; }
	}

	public int width
	{
		get { return mWidth; }
		set { SetDimensions(value, mHeight); }
	}

	public int height
	{
		get { return mHeight; }
		set { SetDimensions(mWidth, value); }
	}

	public void SetDimensions(int w, int h)
	{
		mWidth = w;
		mHeight = h;
		if (keepAspectRatio == AspectRatioSource.BasedOnWidth)
			mHeight = Mathf.RoundToInt(w / aspectRatio);
		else if (keepAspectRatio == AspectRatioSource.BasedOnHeight)
			mWidth = Mathf.RoundToInt(h * aspectRatio);
	}

	public void MakePixelPerfect()
	{
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), p.z);
	}
}

public class UILabel : UIWidget
{
	public int fontSize = 16;
	private string mText = "";

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}

	public Vector2 printedSize
	{
		get
		{
			// Estimates size with each character half the font size wide, where NGUI measures the
			// font's glyphs. Example: fontSize 16 and width 100 give 8-pixel characters and 12 per
			// line, so a 30-character line takes 3 lines and measures 96 by 48.
			float charWidth = fontSize * 0.5f;
			int perLine = Mathf.Max(1, (int)(width / charWidth));
			int lines = 0, longest = 0;
			foreach (string line in mText.Split('\n'))
			{
				lines += Mathf.Max(1, (line.Length + perLine - 1) / perLine);
				longest = Mathf.Max(longest, Mathf.Min(line.Length, perLine));
			}
			return new Vector2(longest * charWidth, lines * fontSize);
		}
	}
}

public class UISprite : UIWidget
{
	public string spriteName;
	private float mFill = 1f;

	public float fillAmount
	{
		get { return mFill; }
		set { mFill = Mathf.Clamp01(value); }
	}
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
	public Material material;
}

public class UIPanel : MonoBehaviour
{
	public int depth;
	public float alpha = 1f;
	public Vector2 clipOffset;
}

public class UIAtlas : MonoBehaviour
{
	public List<UISpriteData> spriteList = new List<UISpriteData>();
	public Material spriteMaterial;
}

public class UISpriteData
{
}

public class UIStretch : MonoBehaviour
{
	public enum Style { None, Horizontal, Vertical, Both }

	public Style style = Style.None;

	void Update()
	{
		UIWidget w = GetComponent<UIWidget>();
		if (w == null)
			return;
		if (style == Style.Horizontal || style == Style.Both)
			w.width = Screen.width;
		if (style == Style.Vertical || style == Style.Both)
			w.height = Screen.height;
	}
}

public class UISlider : MonoBehaviour
{
	private float mValue;

	public float value
	{
		get { return mValue; }
		set { mValue = Mathf.Clamp01(value); }
	}
}
