/*
 * The how-to-play window; its close button only hides it.
 */
using UnityEngine;

public class UIHowToPlay : UIWindow
{
	public override void OnCreate()
	{
		base.OnCreate();
		AddChildComponentMouseClick("CloseBtn", HideWindow);
	}
}
