/// <summary>
/// att on all UITexture backgrounds; stretches horizontally and keeps the aspect ratio based on width.
/// </summary>
using UnityEngine;

public class AdjustStretchType : MonoBehaviour
{
	void Awake()
	{
		UIStretch stretch = gameObject.GetComponent<UIStretch>();
		UITexture texture = gameObject.GetComponent<UITexture>();
		
		if( stretch != null)
		{
			stretch.style = UIStretch.Style.Horizontal;
			// The height follows the width by this ratio. It is set only when a UIStretch is
			// present.
			texture.aspectRatio = 0.5649123f;
			texture.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
		}
	}
}
