/*
 * Show and hide follow a state flag. ShowWindow activates the view, sets Show, starts the optional
 * effect and then calls OnShow. HideWindow sets Hide and calls OnHide, then deactivates the view
 * once any hide effect finishes. Subclasses call base.OnCreate first so that the effect is found.
 */
using UnityEngine;

public enum UIWindowStateEnum
{
	Show,
	Hide,
}

/// <summary>
/// A window: a plain object holding the GameObject that UIWindowManager built from its view.
/// </summary>
public class UIWindow
{
	public delegate void WindowEffectFinished();

	public GameObject mUIObject;
	public UIWindowStateEnum uiWindowState = UIWindowStateEnum.Hide;
	private ShowSimpleUIEffect m_effect;

	public bool Visible
	{
		get { return uiWindowState == UIWindowStateEnum.Show; }
	}

	public virtual void OnCreate()
	{
		m_effect = mUIObject.GetComponent<ShowSimpleUIEffect>();
		if (m_effect != null)
		{
			m_effect.CreateEffect();
		}
	}

	public virtual void OnShow()
	{
	}

	public virtual void OnHide()
	{
	}

	public virtual void OnUpdate()
	{
	}

	public T GetChildComponent<T>(string name) where T : Component
	{
		return UIToolkits.FindComponent<T>(mUIObject.transform, name);
	}

	public void AddChildComponentMouseClick(string name, EventDelegate.Callback callback)
	{
		// The named child must exist under the view; otherwise the lookup gives null and reading
		// gameObject fails.
		GameObject child = UIToolkits.FindChild(mUIObject.transform, name).gameObject;
		UIButton button = child.GetComponent<UIButton>();
		if (button == null)
		{
			button = child.AddComponent<UIButton>();
		}
		// Add appends the callback, so registering the same name twice runs both callbacks on a
		// click.
		EventDelegate.Add(button.onClick, callback);
	}

	public void ShowWindow()
	{
		mUIObject.SetActive(true);
		uiWindowState = UIWindowStateEnum.Show;
		if (m_effect != null)
		{
			m_effect.ShowEffect();
		}
		OnShow();
	}

	public void HideWindow()
	{
		// Hiding a hidden window does nothing, so OnHide runs once per showing. ShowWindow has no
		// such guard and runs OnShow on every call.
		if (!Visible)
		{
			return;
		}
		uiWindowState = UIWindowStateEnum.Hide;
		OnHide();
		if (m_effect != null)
		{
			m_effect.HideEffect(OnHideEffectFinished);
		}
		else
		{
			OnHideEffectFinished();
		}
	}

	private void OnHideEffectFinished()
	{
		// A window shown again before its hide effect ended stays up.
		if (uiWindowState == UIWindowStateEnum.Hide && mUIObject != null)
		{
			mUIObject.SetActive(false);
		}
	}
}
