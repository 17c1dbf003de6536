/*
 * Popup offering two login paths. onClose runs LoginManager.autoLogin with an empty id and no
 * callback, and onOK runs forceLogin with UILogin.onLogin as the result handler. Both first
 * re-show UILogin's Facebook button and then hide through the tween, which deactivates the object
 * when it ends.
 */
using UnityEngine;

public class UIChangeDevice : MonoBehaviour {
    private static UIChangeDevice m_instance;
    public static UIChangeDevice Instance
    {
        get
        {
            return m_instance;
        }
    }

    public ShowSimpleUIEffect m_tween;

    void Awake()
    {
        m_instance = this;
        m_tween.CreateEffect();
        m_tween.gameObject.SetActive(false);
    }
    void OnDestroy()
    {
        m_instance = null;
    }

    public void show()
    {
        m_tween.gameObject.SetActive(true);
        m_tween.ShowEffect();
    }

    public void hide()
    {
        m_tween.HideEffect(doHide);
    }
    void doHide()
    {
        m_tween.gameObject.SetActive(false);
    }
	void Start () {
	
	}
	
	void Update () {
	
	}

    public void onClose()
    {
        UIWindowManager.Singleton.GetUIWindow<UILogin>().showFacebookBtn();
        LoginManager.Instance.autoLogin(string.Empty, null);
        hide();
    }
    public void onOK()
    {
        UIWindowManager.Singleton.GetUIWindow<UILogin>().showFacebookBtn();
        UILogin loginUI = UIWindowManager.Singleton.GetUIWindow<UILogin>();
        LoginManager.Instance.forceLogin(loginUI.onLogin);

        hide();
    }

}
