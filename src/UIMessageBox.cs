using System;
using UnityEngine;

/// <summary>
/// A message with OK (and Cancel when two buttons are set). OK runs the action given by SetFunc;
/// the action, the OK sound and the tutorial flag last for one showing.
/// </summary>
public class UIMessageBox : UIWindow
{
	public bool IsInTutorial;

	private UILabel m_messageLabel;
	private GameObject m_cancelBtn;
	private int m_btnNumber = 1;
	private Action m_func;
	private string m_okBtnSound;

	public override void OnCreate()
	{
		base.OnCreate();
		m_messageLabel = GetChildComponent<UILabel>("MessageLabel");
		m_cancelBtn = UIToolkits.FindChild(mUIObject.transform, "CancelBtn").gameObject;
		AddChildComponentMouseClick("OKBtn", OnOKClicked);
		AddChildComponentMouseClick("CancelBtn", HideWindow);
	}

	public void SetString(string text)
	{
		m_messageLabel.text = text;
	}

	public void setBtnNumber(int number)
	{
		m_btnNumber = number;
	}

	public void SetFunc(Action func)
	{
		m_func = func;
	}

	public void setOkBtnSound(string sound)
	{
		m_okBtnSound = sound;
	}

	public override void OnShow()
	{
		base.OnShow();
		// A tutorial step can only go on through OK.
		m_cancelBtn.SetActive(m_btnNumber == 2 && !IsInTutorial);
	}

	public override void OnHide()
	{
		base.OnHide();
		m_func = null;
		m_okBtnSound = null;
		IsInTutorial = false;
	}

	private void OnOKClicked()
	{
		Action func = m_func;
		if (m_okBtnSound != null && GlobalVars.UseSFX)
		{
			AudioController.Play(m_okBtnSound);
		}
		HideWindow();
		if (func != null)
		{
			func();
		}
	}
}
