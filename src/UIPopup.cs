/*
 * A single popup with a message, an OK button and an optional Cancel button. The instance is
 * published at creation. show fills in the text and stores the callbacks, and each button hides
 * the popup and then runs its callback.
 */
using System;
using UnityEngine;

public class UIPopup : UIWindow
{
	public static UIPopup Instance;

	private UILabel m_label;
	private GameObject m_cancelBtn;
	private Action m_onOk;
	private Action m_onCancel;

	public override void OnCreate()
	{
		base.OnCreate();
		Instance = this;
		m_label = GetChildComponent<UILabel>("MessageLabel");
		m_cancelBtn = UIToolkits.FindChild(mUIObject.transform, "CancelBtn").gameObject;
		AddChildComponentMouseClick("OKBtn", delegate()
		{
			Close(m_onOk);
		});
		AddChildComponentMouseClick("CancelBtn", delegate()
		{
			Close(m_onCancel);
		});
	}

	public void show(string text, bool withCancel, Action onOk, Action onCancel)
	{
		m_label.text = text;
		m_onOk = onOk;
		m_onCancel = onCancel;
		m_cancelBtn.SetActive(withCancel);
		ShowWindow();
	}

	/// <summary>
	/// The window hides before the action runs, so the action can call show again: ShowWindow sets
	/// the state back to Show, and the pending hide then leaves the window up.
	/// </summary>
	private void Close(Action action)
	{
		HideWindow();
		if (action != null)
		{
			action();
		}
	}
}
