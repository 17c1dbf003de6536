using UnityEngine;

/// <summary>
/// The login screen: play goes into the map; the Facebook button, shown while not logged in,
/// opens the Facebook panel. Opened at the game's start it starts the account sync; a login that
/// found the account on another device asks the player through UIChangeDevice.
/// </summary>
public class UILogin : UIWindow
{
	private GameObject m_facebookBtn;

	public override void OnCreate()
	{
		base.OnCreate();
		m_facebookBtn = UIToolkits.FindChild(mUIObject.transform, "FacebookBtn").gameObject;
		AddChildComponentMouseClick("PlayBtn", OnPlayBtnClick);
		AddChildComponentMouseClick("FacebookBtn", delegate()
		{
			FacebookPanel.Instance.show();
		});
		AddChildComponentMouseClick("HowToPlayBtn", delegate()
		{
			UIWindowManager.Singleton.GetUIWindow<UIHowToPlay>().ShowWindow();
		});
	}

	public override void OnShow()
	{
		base.OnShow();
		RefreshLoginUI();
		if (GlobalVars.CurAppFlow == TAppFlow.LoginStart)
		{
			LoginManager.Instance.autoLogin(string.Empty, onLogin);
		}
		if (LoginManager.Instance.NeedShowLocalTimeAlert)
		{
			LoginManager.Instance.NeedShowLocalTimeAlert = false;
			UICheckTime.Instance.show();
		}
		checkChangeDevice();
	}

	public void OnPlayBtnClick()
	{
		CapsAppLaugher.Instance.changeSceneToMain(true);
	}

	public void onLogin(bool success)
	{
		RefreshLoginUI();
		checkChangeDevice();
	}

	private void checkChangeDevice()
	{
		if (LoginManager.Instance.IsChangeDevice)
		{
			UIChangeDevice.Instance.show();
		}
	}

	public void showFacebookBtn()
	{
		m_facebookBtn.SetActive(true);
	}

	public void RefreshLoginUI()
	{
		m_facebookBtn.SetActive(!LoginManager.Instance.IsFullLogin);
	}
}
