/*
 * Shows a modal that runs the login-then-purchase flow for one item and reports how it ended. show
 * stores the purchase arguments, then shows either the no-network state or the loading state, and
 * the loading state calls connect. connect logs in through LoginManager when needed, onLoginIn
 * starts buyHeart or startBuy, and onBuy records the result. On success onBuy calls onClick, which
 * invokes the stored callback and hides. On any failure the panel stays open with a failure
 * message until the user clicks, which reports false.
 */
using System;
using UnityEngine;

public class UIBuyConnect : MonoBehaviour {
    public GameObject m_anchor;
    public ShowSimpleUIEffect m_tween;
    public UILabel m_text;
    public GameObject m_loading;
    public GameObject m_finish;
    public UISprite m_icon;
    public GameObject m_slash;

    private int m_extra = 0;

    private bool m_needDiscount = false;

    private static UIBuyConnect m_instance;
    public static UIBuyConnect Instance
    {
        get
        {
            return m_instance;
        }
    }
    void Awake()
    {
        m_instance = this;
        m_tween.CreateEffect();
        m_anchor.SetActive(false);
    }
	void Start () {
	
	}
	
	void Update () {
	
	}

    private string m_buyId;
    private int m_num;
    private Action<bool> m_onFinish;
    private bool m_isSuccess;
    /// <summary>
    /// Each call overwrites the buy id, count, extra and callback, so a second show before the
    /// first purchase answers changes what onBuy later reports to.
    /// </summary>
    public void show(string sprite = null, string buyId = null, int num = 0, Action<bool> finish = null, int extra = 0, bool needDiscount = false)
    {
        m_isSuccess = false;
        m_buyId = buyId;
        m_num = num;
        m_anchor.SetActive(true);
        m_tween.ShowEffect();
        m_onFinish = finish;
        m_extra = extra;

        m_needDiscount = needDiscount;

        Debug.Log("internet " + Application.internetReachability);
        // With no network the login and purchase are never attempted.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            showNoNet();
        }
        else
        {
            showLoading(sprite);
        }
    }
    void OnDestroy()
    {
        m_instance = null;
    }
    public void hide()
    {
        // The callback is cleared before the hide tween, so it fires at most once per show even if
        // onClick runs again while the tween plays.
        m_onFinish = null;
        m_tween.HideEffect(doHide);
    }
    void doHide()
    {
        m_anchor.SetActive(false);
    }

    void connect()
    {
        if (LoginManager.Instance.IsKiiLogin)
        {
            onLoginIn(true);
        }
        else
        {
            LoginManager.Instance.loginKii(onLoginIn);
        }
    }
    void onLoginIn(bool success)
    {
        if (success)
        {
            // The id "heart" goes to buyHeart, which takes no count or extra; every other id goes
            // to startBuy with the stored count and extra.
            if (m_buyId == "heart")
            {
                LoginManager.Instance.buyHeart(onBuy, m_needDiscount);
            }
            else
            {
                LoginManager.Instance.startBuy(m_buyId,m_num,onBuy, m_extra, m_needDiscount);
            }
        }
        else 
        {
            showFinish(false);
        }
    }
    void onBuy(bool success)
    {
        m_isSuccess = success;
        if (success)
        {
            onClick();
        }
        else
        {
            showFinish(false);
        }
    }

    void showNoNet()
    {
        m_loading.SetActive(false);
        m_finish.SetActive(true);
        m_slash.SetActive(true);
        m_icon.spriteName = "Failure_connect";
        m_text.text = Localization.Get("Failure_Lnternet");
    }
    void showLoading(string sprite)
    {
        m_loading.SetActive(true);
        m_finish.SetActive(false);
        
        m_icon.spriteName = sprite;
        m_text.text = Localization.Get("login_wating");
        
        connect();
    }
    void showFinish(bool isSuccess)
    {
        m_loading.SetActive(false);
        m_finish.SetActive(true);
        // On failure the slash and the failure icon are shown; on success the icon set in
        // showLoading is kept.
        m_slash.SetActive(!isSuccess);
        if (!isSuccess)
        {
            m_icon.spriteName = "Failure_connect_item";
        }
        m_text.text = Localization.Get(isSuccess?string.Empty:"Failure_connect");
    }

    /// <summary>
    /// A successful onBuy and the finish-state button both end here; after a failed login
    /// m_isSuccess is still false from show, because onBuy never ran.
    /// </summary>
    public void onClick()
    {
        if (m_onFinish != null)
        {
            m_onFinish(m_isSuccess);
        }
        hide();
    }
}
