/*
 * OK hides the dialog and quits the application; Cancel only hides it.
 */
using UnityEngine;

public class UIQuitConfirm : UIWindow
{
	public override void OnCreate()
	{
		base.OnCreate();
		AddChildComponentMouseClick("OKBtn", delegate()
		{
			HideWindow();
			Application.Quit();
		});
		AddChildComponentMouseClick("CancelBtn", HideWindow);
	}
}
