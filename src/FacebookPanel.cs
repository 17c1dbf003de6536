/*
 * Singleton panel shown and hidden through a ShowSimpleUIEffect. Awake prepares the effect and
 * hides m_anchor, and show activates the anchor and plays the effect. hide clears m_isShow at once
 * but deactivates the anchor only when the hide effect calls doHide. onClickFacebook starts a
 * login with UILogin.onLogin as its callback.
 */
using UnityEngine;

public class FacebookPanel : MonoBehaviour {
    public ShowSimpleUIEffect m_tween;
    public GameObject m_anchor;
    private static FacebookPanel m_instance;
    public bool m_isShow;
    public static FacebookPanel Instance
    {
        get { return FacebookPanel.m_instance; }
    }

    void Awake()
    {
        FacebookPanel.m_instance = this;
        m_tween.CreateEffect();
        m_anchor.SetActive(false);
    }

    void OnDestroy()
    {
        FacebookPanel.m_instance = null;
    }

    public void show()
    {
        m_isShow = true;
        m_anchor.SetActive(true);
        m_tween.ShowEffect();
    }

    public void hide()
    {
        m_isShow = false;
        m_tween.HideEffect(doHide);
    }

    void doHide()
    {
        m_anchor.SetActive(false);
    }

    public void onClick()
    {
        hide();
    }

    public void onClickFacebook()
    {
        LoginManager.Instance.manuLogin(string.Empty,
            UIWindowManager.Singleton.GetUIWindow<UILogin>().onLogin, true);
    }
}
