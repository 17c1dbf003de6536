/*
 * Stage-unlock panel with three routes: bronze keys from friends' give-key requests (3 by
 * default), one gold key bought with coins, or 3 found items via UIUnlockSearch. show resets the
 * bronze count, fills counts from saved data and, when fully logged in, asks the social platform
 * for friend requests and caps their number at the bronze threshold. updateUI swaps each route's
 * progress button for its unlock button once its count reaches the threshold. Every route ends in
 * unlock, which saves the stage, clears the saved progress keys, hides the panel and plays the
 * door effect before the stage info windows open.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIUnlockStage : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and nulled in OnDestroy, so Instance is null before the first Awake and after
    /// destruction.
    /// </summary>
    static UIUnlockStage m_instance;
    public GameObject m_anchor;

    public ShowSimpleUIEffect m_tween;
    public UILabel m_bronzeNumText;
    public UILabel m_goldNumText;
    public UILabel m_itemNumText;
    public GameObject m_loading;
    public UIUnlockSearch m_searchPanel;
    public string m_textureName;
    public UILabel m_btnPrice;
    public UILabel m_coinNum;
    public UILabel m_facebookIcon;
    public GameObject m_buyKeyBtn;
    public GameObject m_loadingBtn;
    public GameObject m_doorEffect;
    public ShowSimpleUIEffect m_confirmTween;
    public UITexture m_texture;
    public float m_doorEffectTime = 2;
    /// <summary>
    /// Thresholds per route; counts at or above them switch updateUI to the unlock button.
    /// </summary>
    public int m_unlockGoldKeyNum = 1;
    public int m_unlockBronzeKeyNum = 3;
    public int m_unlockItemNum = 3;
    /// <summary>
    /// Both arrays are indexed 0 bronze, 1 gold, 2 item, as updateUI uses them, so each needs at
    /// least three entries.
    /// </summary>
    public UIButton[] m_unlockBtns;
    public UIButton[] m_itemBtns;
    public FlyIcon m_flyIcon;
    public UILabel m_goldKeyPrice;
    int m_itemNum = 0;
    int m_goldKeyNum = 0;
    int m_bronzeKeyNum = 0;
    public bool m_isShow = false;

    /// <summary>
    /// Guards BlurGameArea(true) so repeated showWithoutRequest calls blur once until hide clears
    /// it.
    /// </summary>
    public bool isShowedSign = false;

    public static UIUnlockStage Instance
    {
        get
        {
            return m_instance;

        }
    }



    void Awake()
    {
        m_tween.CreateEffect();
        m_anchor.SetActive(false);
        m_searchPanel.gameObject.SetActive(false);

        m_instance = this;

        m_confirmTween.CreateEffect();
        m_confirmTween.gameObject.SetActive(false);
        m_flyIcon.gameObject.SetActive(false);
    }

    public void show()
    {
        UIWindowManager.Singleton.GetUIWindow<UIMapHeart>().HideStoreAndMailBtn();
        m_isShow = true;
        // Reset before the friend request so an earlier count isn't shown while it is pending.
        m_bronzeKeyNum = 0;
        m_doorEffect.SetActive(false);
        showWithoutRequest();

        if (LoginManager.Instance.IsFullLogin)
        {
            // The bronze label stays hidden behind the loading spinner until onGetFriendsRequest
            // fills it.
            SocialManager.Instance.CurrentPlatform.getFriendsRequest(onGetFriendsRequest);
            m_loading.SetActive(true);
            m_bronzeNumText.gameObject.SetActive(false);
            m_facebookIcon.text = Localization.Get("UiText_askhelp");
        }
        else
        {
            m_loading.SetActive(false);
            m_bronzeNumText.gameObject.SetActive(true);
            m_facebookIcon.text = Localization.Get("UiText_connect");
        }
    }

    void onGetFriendsRequest()
    {
        LoginManager.Instance.refreshRequset();
        m_bronzeKeyNum = LoginManager.Instance.GiveKeyRequest.Count;
        // Capped at the threshold: 5 requests with a threshold of 3 give 3, showing "3/3".
        m_bronzeKeyNum = Mathf.Min(m_unlockBronzeKeyNum, m_bronzeKeyNum);

        updateUI();
        m_loading.SetActive(false);
        m_bronzeNumText.gameObject.SetActive(true);
    }

    void OnDestroy()
    {
        m_instance = null;
    }

    void checkData()
    {
        m_itemNum = 0;
        if (SaveDataInJson.Instance.HasKeyInt("unlockItemNumber"))
        {
            m_itemNum = SaveDataInJson.Instance.GetInt("unlockItemNumber");
        }

        m_goldKeyNum = 0;
        if (SaveDataInJson.Instance.HasKeyInt("buyGoldKey"))
        {
            // Any saved buyGoldKey entry counts as one key, whatever its stored value.
            m_goldKeyNum = 1;
        }
    }

    void updateUI()
    {
        m_coinNum.text = DataManager.Instance.Gold.ToString();
        m_itemNumText.text = m_itemNum + "/" + m_unlockItemNum;
        m_bronzeNumText.text = m_bronzeKeyNum + "/" + m_unlockBronzeKeyNum;
        m_goldNumText.text = m_goldKeyNum + "/" + m_unlockGoldKeyNum;

        // The price is looked up by the current stage number as a string.
        DataItem goldKey = DataManager.Instance.getGoldKey(GlobalVars.CurStageNum.ToString());
        m_btnPrice.text = goldKey.m_coinPriceSafe.RealValue.ToString();

        // Below threshold the route's progress button shows; e.g. m_itemNum 2 of 3 keeps the item
        // button.
        if (m_itemNum < m_unlockItemNum)
        {
            m_unlockBtns[2].gameObject.SetActive(false);
            m_itemBtns[2].gameObject.SetActive(true);
        }
        else
        {
            m_unlockBtns[2].gameObject.SetActive(true);
            m_itemBtns[2].gameObject.SetActive(false);
        }

        if (m_bronzeKeyNum < m_unlockBronzeKeyNum)
        {
            m_unlockBtns[0].gameObject.SetActive(false);
            m_itemBtns[0].gameObject.SetActive(true);
        }
        else
        {
            m_unlockBtns[0].gameObject.SetActive(true);
            m_itemBtns[0].gameObject.SetActive(false);
        }

        if (m_goldKeyNum < m_unlockGoldKeyNum)
        {
            m_unlockBtns[1].gameObject.SetActive(false);
            m_itemBtns[1].gameObject.SetActive(true);
        }
        else
        {
            m_unlockBtns[1].gameObject.SetActive(true);
            m_itemBtns[1].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Unlike show, leaves m_isShow, the bronze count and the friend request alone; doBuyGoldKey
    /// stores it as GlobalVars.OnCancelFunc.
    /// </summary>
    void showWithoutRequest()
    {
        // as Texture2D yields null if nothing loads under that name or it isn't a Texture2D.
        Texture2D texture = Resources.Load(m_textureName) as Texture2D;
        m_texture.mainTexture = texture;
        m_anchor.SetActive(true);
        m_tween.ShowEffect();

        checkData();
        updateUI();

        m_confirmTween.gameObject.SetActive(false);

        if (!isShowedSign)
        {
            CapsApplication.Singleton.BlurGameArea(true);
            isShowedSign = true;
        }
    }

    public void onClose()
    {
        // From inside a game the close goes straight to the main scene, skipping hide and the
        // button restore.
        if (GlobalVars.CurAppFlow == TAppFlow.Game)
        {
            CapsAppLaugher.Instance.changeSceneToMain(true);
            return;
        }
        hide();

        UIWindowManager.Singleton.GetUIWindow<UIMapHeart>().ShowStoreAndMailBtn();
    }

    public void hide()
    {
        m_isShow = false;
        CapsApplication.Singleton.BlurGameArea(false);
        isShowedSign = false;
        // m_anchor is deactivated and the texture released only after the hide tween, in onHide.
        m_tween.HideEffect(onHide);
    }
    void onHide()
    {
        m_anchor.SetActive(false);
        m_texture.mainTexture = null;
    }
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Each frame, the loading button replaces the buy-key button while a user sync is running.
        m_loadingBtn.SetActive(LoginManager.Instance.IsInSyncUser);
        m_buyKeyBtn.SetActive(!LoginManager.Instance.IsInSyncUser);
    }

    void onLogin(bool success)
    {
        m_facebookIcon.text = Localization.Get(LoginManager.Instance.IsFullLogin ? "UiText_askhelp" : "UiText_connect");
        if (success)
        {
            SocialManager.Instance.CurrentPlatform.getFriendsRequest(onGetFriendsRequest);
            m_loading.SetActive(true);
            m_bronzeNumText.gameObject.SetActive(false);
        }
    }

    public void onAskFriend()
    {
        if (LoginManager.Instance.IsFullLogin)
        {
            UIAskFriends.Instance.show(AskFrinedType.key);
        }
        else
        {
            // Not fully logged in: start a manual login; onLogin then requests friends on success.
            LoginManager.Instance.manuLogin(string.Empty, onLogin, true);
        }
        hide();
    }

    void startBuyGoldKey()
    {
        UIWait window = UIWindowManager.Singleton.GetUIWindow<UIWait>();
        // The wait window opens before the login and purchase calls; onBuyGoldKey ends it.
        window.StartWait(30, Localization.Get("purchaseing"), null, null);

        if (LoginManager.Instance.IsKiiLogin)
        {
            onGoldLogin(true);
        }
        else
        {
            LoginManager.Instance.loginKii(onGoldLogin);
        }
    }

    void onGoldLogin(bool success)
    {
        LoginManager.Instance.buyGoldKey(GlobalVars.CurStageNum, onBuyGoldKey);
    }

    void onBuyGoldKey(bool success)
    {
        UIWait window = UIWindowManager.Singleton.GetUIWindow<UIWait>();
        // The wait ends on either result; on failure the confirm dialog stays open.
        window.EndWait();

        if (success)
        {
            SaveAndLoadManager.mInstance.CollectGold(-1);
            m_confirmTween.HideEffect(onHideConfirm);
            // onUnlockGold is handed to the fly icon as its finish callback rather than called
            // here.
            m_flyIcon.m_finishCallback = onUnlockGold;
            m_flyIcon.startFly();
        }
    }

    public void doBuyGoldKey()
    {
        DataItem item = DataManager.Instance.getGoldKey(GlobalVars.CurStageNum.ToString());
        // E.g. 50 gold against an 80-coin price opens the store instead.
        if (DataManager.Instance.Gold >= item.m_coinPriceSafe.RealValue)
        {
            startBuyGoldKey();
        }
        else
        {
            UIStorePanel.Instance.show();
            GlobalVars.OnPurchaseFunc = null;
            GlobalVars.OnCancelFunc = showWithoutRequest;
            hide();
        }
    }


    public void onCancelBuy()
    {
        m_confirmTween.HideEffect(onHideConfirm);
    }

    void onHideConfirm()
    {
        m_confirmTween.gameObject.SetActive(false);
    }

    public void onGoldKey()
    {
        m_goldKeyPrice.text = DataManager.Instance.getGoldKey(GlobalVars.CurStageNum.ToString()).m_coinPriceSafe.RealValue.ToString();
        m_confirmTween.gameObject.SetActive(true);
        m_confirmTween.ShowEffect();
    }

    public void onItem()
    {
        // UIUnlockSearch reads m_fills[num + 1], so the count passed must be 0 to 2.
        m_searchPanel.show(m_itemNum);
        hide();
    }

    public void onUnlockGold()
    {
        // Gold and item routes clear the unlock data; bronze instead only sets its usage.
        GlobalVars.m_unlockData.clear();
        unlock();
    }

    public void onUnlockItem()
    {
        GlobalVars.m_unlockData.clear();
        unlock();
    }

    public void onUnlockBronze()
    {
        GlobalVars.m_unlockData.m_useage = UnlockUseage.bronze;
        unlock();
    }

    IEnumerator startDoor()
    {
        m_doorEffect.SetActive(true);

        // WaitForSeconds uses scaled time, and the coroutine stops if this component's GameObject
        // is deactivated or destroyed.
        yield return new WaitForSeconds(m_doorEffectTime);

        m_doorEffect.SetActive(false);

        // Stage data is rebuilt for the now-unlocked stage before the info windows open.
        GlobalVars.CurStageData = StageData.CreateStageData();
        GlobalVars.CurStageData.LoadStageData(GlobalVars.CurStageNum);

        UIWindowManager.Singleton.GetUIWindow<UIStageInfo>().ShowWindow();
        UIWindowManager.Singleton.GetUIWindow<UIFriendStageInfo>().mCurrentStage = GlobalVars.CurStageNum;
        UIWindowManager.Singleton.GetUIWindow<UIFriendStageInfo>().ShowWindow();
    }

    void unlock()
    {
        // Clearing the three progress keys makes the next unlock start with no items, no gold key
        // and no search cooldown.
        SaveDataInJson.Instance.SetInt("unlockStageNum", GlobalVars.CurStageNum);
        SaveDataInJson.Instance.DeleteKey("lastSearchTime", "ArkEncodingData");
        SaveDataInJson.Instance.DeleteKey("unlockItemNumber", "ArkEncodingData");
        SaveDataInJson.Instance.DeleteKey("buyGoldKey", "ArkEncodingData");
        hide();

        StartCoroutine(startDoor());
    }
}
