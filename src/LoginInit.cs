/*
 * Login scene startup: Start creates the shared windows, shows the login window, schedules removal
 * of the LoadingPanel object after 2 seconds, and starts the map music. Update makes Escape act as
 * "back". While the wait window shows, Escape is ignored; otherwise it closes the first open layer
 * in this order: extended main menu, quit confirmation, Facebook panel. When none is open, it
 * shows the quit confirmation.
 */
using UnityEngine;

public class LoginInit : MonoBehaviour
{
    private void Start()
    {
        UIWindowManager.Singleton.CreateWindow<UIHowToPlay>(UIWindowManager.Anchor.Center, false, true);
        UIWindowManager.Singleton.CreateWindow<UIQuitConfirm>(false, true);
        UIWindowManager.Singleton.CreateWindow<UIMessageBox>(false, true);
        UIWindowManager.Singleton.CreateWindow<UIWindow>("UIServerNotice", UIWindowManager.Anchor.Center, false, true);
        UILogin uilogin = UIWindowManager.Singleton.CreateWindow<UILogin>(false, false);
        uilogin.ShowWindow();
        // The panel is found by name when the delay ends, not now.
        Timer.AddDelayFunc(2f, delegate()
        {
            GameObject.Destroy(GameObject.Find("LoadingPanel"));
        });
        AudioController.PlayMusic("MapMusic");
    }

    private void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            UIWait wait = UIWindowManager.Singleton.GetUIWindow<UIWait>();
            // While the wait window is shown, Escape is ignored entirely.
            if (wait.m_isShow)
            {
                return;
            }
            if (UIWindowManager.Singleton.GetUIWindow("UIMainMenuExtend").Visible)
            {
                UIWindowManager.Singleton.GetUIWindow<UIMainMenu>().HideExtendMainMenu();
            }
            else
            {
                UIWindow quitConfirm = UIWindowManager.Singleton.GetUIWindow<UIQuitConfirm>();
                if (quitConfirm.Visible)
                {
                    quitConfirm.HideWindow();
                }
                else if (FacebookPanel.Instance.m_isShow)
                {
                    FacebookPanel.Instance.hide();
                }
                else
                {
                    quitConfirm = UIWindowManager.Singleton.GetUIWindow<UIQuitConfirm>();
                    quitConfirm.ShowWindow();
                }
            }
        }
    }
}
