/*
 * Item purchase dialog that pauses game time, lets the player pick a quantity from 1 to 99 and
 * pays with gold. show fills the labels and count, justShow opens the tweens and blur, and
 * refreashText prices the count through DataManager and colors the price red when gold is short.
 * onClickBuy passes an affordable purchase to UIBuyConnect with onRefresh as its callback.
 * Otherwise it opens the store and registers justShow and refreashText on GlobalVars so the dialog
 * can come back. hide calls the callback with null when one is set, and onHide restores time scale
 * and blur according to flags set along the way.
 */
using System;
using UnityEngine;

public class UIBuyItem : MonoBehaviour {
    private static UIBuyItem m_instance;

    public UILabel m_name;
    public UISprite m_icon;
    public UILabel m_num;
    public UILabel m_price;
    public ShowSimpleUIEffect m_tween;
    public FlyIcon m_flyIcon;
    public UILabel m_des;

    public UILabel m_coinNum;

    public GameObject m_loadingBtn;
    public GameObject m_buyBtn;
    /// <summary>
    /// onHide sets time scale back to 1 only when this is true; show clears it and onClose or an
    /// affordable buy sets it, so closing to open the store leaves time paused.
    /// </summary>
    private bool m_resumeTime = false;

    public ShowSimpleUIEffect[] m_playlist;

    public static UIBuyItem Instance
    {
        get
        {
            return m_instance;
        }
    }
    void Awake()
    {
        m_instance = this;
        m_tween.gameObject.SetActive(false);
        m_tween.CreateEffect();

        // Created here because refreashText writes RealValue on it and onClickBuy compares gold
        // against it.
        m_currenPrice = new AntiCheat(999999999);

        for (int i = 0; i < m_playlist.Length; i++)
        {
            m_playlist[i].CreateEffect();
        }
    }

    public void setFlyPosition(Transform t)
    {
        m_flyIcon.m_target = t;
        // Enables the fly animation for the next successful purchase; onHide clears it with the
        // callback unless the dialog closed to open the store.
        m_isFly = true;
    }

    void OnDestroy()
    {
        m_instance = null;
    }
    
    public Action<DataItem> m_callBack;
    private DataItem m_item;
    public int m_currentNum;
    private AntiCheat m_currenPrice = null;

    private bool m_isFly = false;

    public bool m_isShow = false;
    public void show(DataItem item, Action<DataItem> callback)
    {
        show(item, callback, false);
    }

    public void show(DataItem item, Action<DataItem> callback, int currentNum)
    {
        m_callBack = callback;
        m_item = item;
        m_name.text = Localization.Get(item.m_name);
        m_des.text = Localization.Get(item.m_des);
        m_currentNum = currentNum;
        m_icon.spriteName = item.m_texture;
        // Time stays frozen while the dialog is open; hide alone does not restore it.
        Time.timeScale = 0;
        m_resumeTime = false;
        justShow();
    }

    public void show(DataItem item, Action<DataItem> callback,bool needBlur)
    {
        
        m_callBack = callback;
        m_item = item;
        m_name.text = Localization.Get(item.m_name);
        m_des.text = Localization.Get(item.m_des);
        m_currentNum = 1;
        m_icon.spriteName = item.m_texture;
        Time.timeScale = 0;
        m_resumeTime = false;
        justShow();
    }

    public void justShow()
    {
        m_isShow = true;
        m_tween.gameObject.SetActive(true);
        m_tween.ShowEffect();

        for (int i = 0; i < m_playlist.Length; i++)
        {
            m_playlist[i].ShowEffect();
        }

        refreashText();

        // This flag stops a repeated justShow, for example the store's cancel action, from
        // blurring twice, and onHide removes the blur only when it is set.
        if (!blurToLimit)
        {
            CapsApplication.Singleton.BlurGameArea(true);
            blurToLimit = true;
        }

        // Reset so that a normal close after a store round trip clears the callback again.
        m_removeCallback = true;
        m_coinNum.text = DataManager.Instance.Gold.ToString();
    }

    bool m_removeCallback = true;
    bool blurToLimit = false;

	void Start () {
	
	}
	
	void Update () {
        // While LoginManager syncs the user, the buy button is swapped for a loading button,
        // checked every frame.
        m_loadingBtn.SetActive(LoginManager.Instance.IsInSyncUser);
        m_buyBtn.SetActive(!LoginManager.Instance.IsInSyncUser);
	}

    void refreashText()
    {
        m_num.text = m_currentNum.ToString();
        // Example: a count of 3 goes to getItemPrice(item, 3); the result is stored, shown, and
        // turned red if gold is below it.
        m_currenPrice.RealValue = DataManager.Instance.getItemPrice(m_item, m_currentNum);

        m_price.text = m_currenPrice.RealValue.ToString();
        Color c = DataManager.Instance.Gold >= m_currenPrice.RealValue ? Color.white : Color.red;
        m_price.color = c;
        

        m_coinNum.text = DataManager.Instance.Gold.ToString();
    }
    public void hide()
    {
        m_isShow = false;
        // This runs on every close, including right after onRefresh has passed the item, so the
        // callback receives null last.
        if (m_callBack != null)
        {
            m_callBack(null);
        }
        m_tween.HideEffect(onHide);
        for (int i = 0; i < m_playlist.Length; i++)
        {
            m_playlist[i].HideEffect(null);
        }
    }

    public void onHide()
    {
        m_tween.gameObject.SetActive(false);
        if (m_removeCallback)
        {
            m_callBack = null;
            m_isFly = false;
        }

        if (m_resumeTime)
        {
            Time.timeScale = 1;
        }

        if (blurToLimit)
        {
            CapsApplication.Singleton.BlurGameArea(false);
            blurToLimit = false;
        }
    }
    public void onClose()
    {
        m_resumeTime = true;
        hide();
    }
    public void onClickAdd()
    {
        // The quantity is capped at 99 per purchase; onClickBuy separately caps owned plus chosen
        // at 99.
        if (m_currentNum >= 99)
        {
            return;
        }
        m_currentNum++;

        refreashText();
    }

    public void onClickSub()
    {
        if (m_currentNum <= 1)
        {
            return;
        }
        m_currentNum--;
        refreashText();
    }

    void onRefresh(bool success)
    {
        if (success)
        {
            // Example: an id such as "MoonScrap_100" passes 1, and any other id passes -1.
            if (m_item.m_id.Contains("MoonScrap"))
            {
                asdfewq.mInstance.qqfsadwqqerrf(1);
            }
            else
            {
                asdfewq.mInstance.qqfsadwqqerrf(-1);
            }
            if (m_callBack != null)
            {
                m_callBack(m_item);
            }
            if (m_isFly)
            {
                m_flyIcon.GetComponent<UISprite>().spriteName = m_item.m_texture;
                m_flyIcon.startFly();
            }
            // The save under "ArkEncodingData" happens on each successful purchase, before the
            // dialog closes.
            SaveDataInJson.Instance.SaveFile("ArkEncodingData"); 
            hide();            
        }
    }
    public void onClickBuy()
    {
        // Clicks are ignored once hide has started.
        if (!m_isShow) 
        {
            return;
        }
        // Example: owning 97 and choosing 3 gives 100, so a limit popup appears and nothing is
        // bought.
        if (m_currentNum + DataManager.Instance.getItemNumber(m_item.m_id) > 99)
        {
            UIPopup.Instance.show(Localization.Get("buy_item_number_limit"), false, null, null);
            return;
        }
        if (DataManager.Instance.Gold >= m_currenPrice.RealValue)
        {
            // Set before the connection starts, so the hide that follows a successful onRefresh
            // unpauses time.
            m_resumeTime = true;
            UIBuyConnect.Instance.show(m_item.m_texture,m_item.m_id, m_currentNum, onRefresh);
        }
        else
        {
            // The callback and fly target are kept across this hide, so justShow, registered as
            // the store's cancel action, can reopen the same dialog.
            m_removeCallback = false;
            UIStorePanel.Instance.show();
            GlobalVars.OnCancelFunc = justShow;
            GlobalVars.OnPurchaseFunc = refreashText;
            hide();
        }
    }
}
