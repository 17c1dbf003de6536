/*
 * Two-page popup whose actions either quit the application or clear local data and log in again.
 * onPlay counts each use under the "cheatN" key, clears LoginManager data and calls reLogin.
 * reLogin shows a 30-second wait and starts autoLogin. onLoginFinish ends the wait and, on
 * success, presses UILogin's play button; on failure it shows a one-button message box whose
 * action is reLogin, so each failure offers another attempt.
 */
using UnityEngine;

public class UICheckTime : MonoBehaviour {
    private static UICheckTime m_instance;
    public static UICheckTime Instance
    {
        get
        {
            return m_instance;
        }
    }
    public ShowSimpleUIEffect m_tween1;

    public GameObject m_anchor1;

    void Awake()
    {
        m_instance = this;
        m_tween1.CreateEffect();
        m_anchor1.SetActive(false);
    }
    void OnDestroy()
    {
        m_instance = null;
    }
	void Start () {
	
	}
	
	void Update () {
	
	}

    public void show()
    {
        m_anchor1.SetActive(true);
        m_tween1.ShowEffect();
    }
    public void onClickQuit()
    {
        Application.Quit();
    }
    public void onClickPage2()
    {
        // Page 2 is reached by tweening page 1 out; its anchor is deactivated only when the tween
        // ends.
        m_tween1.HideEffect(onHide1);
    }
    public void onClickPage1()
    {
        // Shows page 1 again without replaying its tween.
        m_anchor1.SetActive(true);
    }
    public void onPlay()
    {
        SaveDataInJson.Instance.SetInt("cheatN", SaveDataInJson.Instance.GetInt("cheatN") + 1);
        LoginManager.Instance.clearData();
        reLogin();
    }
    void onLoginFinish(bool success)
    {		
        UIWait wait = UIWindowManager.Singleton.GetUIWindow<UIWait>();
		wait.EndWait();
	
		if(success)
		{
			UILogin loginUI = UIWindowManager.Singleton.GetUIWindow<UILogin>();
            loginUI.OnPlayBtnClick();
		}
		else
		{
			UIMessageBox box = UIWindowManager.Singleton.GetUIWindow<UIMessageBox>();
			box.setBtnNumber(1);
			box.SetFunc(reLogin);
			box.SetString(Localization.Get("connect_Failure"));
			box.ShowWindow();
		}
    }
    void reLogin()
    {
        UIWait wait = UIWindowManager.Singleton.GetUIWindow<UIWait>();
        wait.StartWait(30f, Localization.Get("Connect_loading"), null, null);
        LoginManager.Instance.autoLogin(string.Empty, onLoginFinish);
    }
    void onHide1()
    {
        m_anchor1.SetActive(false);
    }
    void onHide2()
    {
        
    }


}
