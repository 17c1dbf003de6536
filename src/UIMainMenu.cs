using UnityEngine;

/// <summary>
/// The menu button of the map and login screens; it opens the extended menu ("UIMainMenuExtend"),
/// whose quit button leaves for the login screen.
/// </summary>
public class UIMainMenu : UIWindow
{
	private UIWindow m_extend;

	public override void OnCreate()
	{
		base.OnCreate();
		m_extend = UIWindowManager.Singleton.CreateWindow<UIWindow>("UIMainMenuExtend", UIWindowManager.Anchor.Center, false, true);
		AddChildComponentMouseClick("MenuBtn", delegate()
		{
			if (m_extend.Visible)
			{
				HideExtendMainMenu();
			}
			else
			{
				m_extend.ShowWindow();
			}
		});
		m_extend.AddChildComponentMouseClick("QuitBtn", OnQuitClicked);
	}

	public void HideExtendMainMenu()
	{
		m_extend.HideWindow();
	}

	public void OnQuitClicked()
	{
		HideExtendMainMenu();
		HideWindow();
		CapsAppLaugher.Instance.changeSceneToLogin();
	}
}
