/*
 * Failure window that forwards its two button clicks to callbacks assigned by the caller.
 */
using UnityEngine;


public class UIFailedFTUE : UIWindow
{

	public UIWindow.WindowEffectFinished RestartFunc;
	public UIWindow.WindowEffectFinished NeedHelpFunc;

	public override void OnCreate()
	{
		base.OnCreate();
		
		// The delegates are read at click time, so they can be assigned after OnCreate; an
		// unassigned one ignores the click.
		AddChildComponentMouseClick("NeedHelpBtn",new EventDelegate.Callback(()=>{
		
			if(NeedHelpFunc!=null)
			{
				NeedHelpFunc();
			}
		
		}));
		AddChildComponentMouseClick("TryAgainBtn",new EventDelegate.Callback(()=>{
		
			if(RestartFunc!=null)
			{
				RestartFunc();
			}
		
		}));
		
	}
		
}
