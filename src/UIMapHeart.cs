/*
 * Map-screen HUD window that shows the heart count with a refill countdown, the gold amount, a
 * badge and tip for finished achievements, and a mail count, and opens the heart, bag, mail,
 * store, skill and achievement windows from its buttons. OnCreate resolves every child by name and
 * registers the click handlers. OnShow refreshes gold, hearts and the achievement badge, and
 * OnUpdate runs each frame to react to login state and keep the heart timer ticking. Most handlers
 * first call HideStoreAndMailBtn, and OnHide calls ShowStoreAndMailBtn to slide those buttons
 * back. RefreshCollectNumber keeps showTime and finishAchiCount between calls to decide how long
 * the achievement tip stays up.
 */
using UnityEngine;
using System;

public class UIMapHeart : UIWindow
{
    public void HideStoreAndMailBtn()
    {
        // Playing forward moves the bag button (tweenPosStoreBtn is taken from "bagBtn") and the
        // mail button; ShowStoreAndMailBtn plays the same tweens in reverse.
        tweenPosStoreBtn.Play(); 
        tweenPosMailBtn.Play();
    }
    public void ShowStoreAndMailBtn()
    {
        tweenPosStoreBtn.PlayReverse();
        tweenPosMailBtn.PlayReverse();
    }
    public override void OnCreate()
    {
		base.OnCreate();
        
        // Every reference is resolved here once by child name, so OnShow, OnUpdate and
        // RefreshHeart depend on OnCreate having run first.
        archiButton = UIToolkits.FindChild(mUIObject.transform, "ArchivementBtn").gameObject;
        tweenPosAchievementBtn = UIToolkits.FindChild(mUIObject.transform, "ArchivementBtn").gameObject.GetComponent<TweenPosition>();
        tweenPosStoreBtn = UIToolkits.FindChild(mUIObject.transform, "bagBtn").gameObject.GetComponent<TweenPosition>();
        tweenPosMailBtn = UIToolkits.FindChild(mUIObject.transform, "mailBtn").gameObject.GetComponent<TweenPosition>();
        m_timeNumber = UIToolkits.FindChild(mUIObject.transform, "TimeNumber").gameObject;
        cloudCoin = UIToolkits.FindChild(mUIObject.transform, "CloudCoin").gameObject;
        // The cloud coin and the timer start hidden; RefreshHeart turns the timer on whenever
        // hearts are below the maximum.
        cloudCoin.SetActive(false);
        
        m_timeNumber.SetActive(false);
		m_timerText = GetChildComponent<UILabel>("Time");
        m_collectNumber = UIToolkits.FindChild(mUIObject.transform, "NumberToCollect").gameObject;
        m_collectText = GetChildComponent<UINumWithBg>("NumberToCollect");
		m_fullTextObj = UIToolkits.FindChild(mUIObject.transform, "FullText").gameObject;
        m_mailPanel = GetChildComponent<UIMailPanel>("mail");
        m_mailBtn = UIToolkits.FindChild(mUIObject.transform, "mailBtn").gameObject;
        m_mailNum = GetChildComponent<UINumWithBg>("num");
		m_heartTween = GetChildComponent<TweenScale>("heartAnchor");
        particleContainer = UIToolkits.FindChild(mUIObject.transform, "Premiumlizi").gameObject;
        achieveCompleteTip = UIToolkits.FindChild(mUIObject.transform, "achieveCompleteTip").gameObject;
        m_tweenAlpha = GetChildComponent<TweenAlpha>("achieveCompleteTip");
        m_achieveDsc = GetChildComponent<UILabel>("Tips");
        m_stUI = GetChildComponent<SkillToturialUI>("toturial");
        // The mail count badge stays hidden until setMailNumber or onGetFriendsRequest fills it.
        m_mailNum.gameObject.SetActive(false);        
        m_bagEffect = UIToolkits.FindChild(mUIObject.transform, "UIhualan").gameObject;
        m_bagEffect.SetActive(false);        
        UIButton heartBtn = GetChildComponent<UIButton>("HeartBtn");
		m_flyHeartAnchor = UIToolkits.FindChild(this.mUIObject.transform, "hearfly");
        m_uiPanel = mUIObject.GetComponent<UIPanel>();
        m_fillHeartFly = GetChildComponent<FlyIcon>("flyHeart");
        EventDelegate.Set(heartBtn.onClick, delegate()
        {
            // The store and mail buttons are hidden even when hearts are full, and only then does
            // the handler return without opening anything.
            HideStoreAndMailBtn();
			if(GlobalVars.HeartCount == GlobalVars.MaxHeartCount)
			{
				return;
			}
            UINoMoreHearts win = UIWindowManager.Singleton.GetUIWindow<UINoMoreHearts>();
            UIStageInfo info = UIWindowManager.Singleton.GetUIWindow<UIStageInfo>();
            // Any visible stage info window is closed, and the flag is set to false, before the
            // no-more-hearts window is shown.
            if (info.Visible)
            {
                info.HideWindow();
            }
            win.NeedOpenStageInfoAfterClose = false;
            win.ShowWindow();
            });
        
        UIButton bagBtn = GetChildComponent<UIButton>("bagBtn");
        EventDelegate.Set(bagBtn.onClick, delegate()
        {
            onClickBag();
        }
        );
        m_coinNumber = GetChildComponent<UILabel>("MoneyNumber");
        UIButton mailBtn = GetChildComponent<UIButton>("mailBtn");
        EventDelegate.Set(mailBtn.onClick, delegate ()
        {
            onClickMail();
        }
        );
        
        UIButton storeBtn = GetChildComponent<UIButton>("StoreBtn");
        EventDelegate.Set(storeBtn.onClick, delegate ()
        {
            HideStoreAndMailBtn();
            UIStorePanel.Instance.m_isCloseWhenPurchase = false;
            UIStageInfo info = UIWindowManager.Singleton.GetUIWindow<UIStageInfo>();
            UIStorePanel.Instance.show();

            // Both global callbacks are cleared after the store is shown, so no callback left by
            // an earlier flow is attached to this opening.
            GlobalVars.OnCancelFunc = null;
            GlobalVars.OnPurchaseFunc = null;

            // Analytics events are sent only when CapsConfig.EnableGA is on.
            if (CapsConfig.EnableGA)
            {
                GA.API.Design.NewEvent("OpenShop:CoinBtn");
            }
        }
        );
        UIButton skillBtn = GetChildComponent<UIButton>("MainSkillBtn");
        EventDelegate.Set(skillBtn.onClick, delegate ()
        {
            UISkill.Instance.show();
            GlobalVars.OnCancelFunc = null;
            GlobalVars.OnPurchaseFunc = null;
        }
        );

        UIButton archivementBtn = GetChildComponent<UIButton>("ArchivementBtn");
        EventDelegate.Set(archivementBtn.onClick, delegate()
        {
            HideStoreAndMailBtn();
            UIArchivement win = UIWindowManager.Singleton.GetUIWindow<UIArchivement>();
            UIStageInfo info = UIWindowManager.Singleton.GetUIWindow<UIStageInfo>();
            if (info.Visible)
            {
                info.HideWindow();
            }
            win.ShowWindow();

            if (CapsConfig.EnableGA)
            {
				GA.API.Design.NewEvent("OpenUI:Archivement");
            }          

            // With a Kii login already present the board is filled at once with success true;
            // otherwise onShowArchivement is handed to loginKii as the callback that reports the
            // login result.
            if(LoginManager.Instance.IsKiiLogin)
            {//Kii已经登陆，成就界面可以直接进行操作
                onShowArchivement(true);
            }
            else
            {
                LoginManager.Instance.loginKii(this.onShowArchivement);
            }
        }
        );
    }

    private void cancel()
    {
    }
    public void flyFillHeart(Transform tran)
    {
        m_fillHeartFly.m_target = tran;
        m_fillHeartFly.startFly();
    }
    /// <summary>
    /// 显示成就板
    /// </summary>
    public void onShowArchivement(bool success)
    {
        // The achievement data is initialised first, then the loading state is closed with the
        // login result, and only then are the boards refreshed and sorted.
        ArchivementManager.Singleton.initOnKiiLoginSuccess();
        UIWindowManager.Singleton.GetUIWindow<UIArchivement>().closeLoading(success);
        UIWindowManager.Singleton.GetUIWindow<UIArchivement>().RefreshArchivementBoards();
        UIWindowManager.Singleton.GetUIWindow<UIArchivement>().sortAchieveBoard();    
    }
    private void onBagTweenOver()
    {
        m_uiPanel.depth = 0;
    }
    /// <summary>
    /// The new-item glow on the bag stays on until onClickBag turns it off.
    /// </summary>
    public void unlockNewItem()
    {
        //显示新道具效果
        m_bagEffect.SetActive(true);
    }
    private void onClickBag()
    {
        this.HideStoreAndMailBtn();
        // Opening the bag clears the new-item glow set by unlockNewItem.
        m_bagEffect.SetActive(false);
        UIInventory.Instance.show();
	}
    private void onClickMail()
    {
		this.HideStoreAndMailBtn();
        // The panel object is activated before show() is called on it.
        m_mailPanel.gameObject.SetActive(true);
		m_mailPanel.show();
    }
    
    public override void OnShow()
    {
        base.OnShow();
        m_coinNumber.text = DataManager.Instance.Gold.ToString();
		RefreshHeart();
        RefreshCollectNumber();

        m_stUI.startTouturial();
        if (GlobalVars.m_LevelUpFlag)
        {
            // The flag is cleared before LevelUp runs, so one set of the flag gives one level-up.
            GlobalVars.m_LevelUpFlag = false;
            GlobalVars.m_Player.LevelUp();
        }
    }

    /// <summary>
    /// Each call with at least one finished achievement shows the badge and tip and decrements
    /// showTime. Starting from 3: first call 2, second call 1 starts the fade, third call 0 hides
    /// the tip. If FinishedCount has grown since the previous call, showTime is reset to 4 and the
    /// tip is shown again with the new name.
    /// </summary>
    public void RefreshCollectNumber()
    {
        ArchivementManager.Singleton.RefreshArchivements();
        if (ArchivementManager.Singleton.FinishedCount > 0)
        {
            m_collectNumber.SetActive(true);
            m_collectText.setNum(ArchivementManager.Singleton.FinishedCount);
            particleContainer.SetActive(true); //成就出现
            achieveCompleteTip.SetActive(true);
            m_achieveDsc.text = ArchivementManager.Singleton.showtipName;
            showTime--;
            if (showTime == 1)
            {
                // At 1 the alpha tween is enabled so the tip fades during the last step.
                m_tweenAlpha.enabled = true;
            }
            if (showTime <= 0)
            {
                achieveCompleteTip.SetActive(false); //成就消失
                m_tweenAlpha.ResetToBeginning();
                // finishAchiCount holds the count from the previous call, so only a rise in
                // finished achievements brings the tip back.
                if (finishAchiCount < ArchivementManager.Singleton.FinishedCount)
                { //又一个成就完成
                    showTime = 4;
                    m_collectNumber.SetActive(true);
                    m_collectText.setNum(ArchivementManager.Singleton.FinishedCount);
                    particleContainer.SetActive(true); //成就出现
                    achieveCompleteTip.SetActive(true);
                    m_achieveDsc.text = ArchivementManager.Singleton.showtipName;
                }
            }
        }
        else
        {
            // With nothing finished everything is hidden, the fade is reset and sampled at its
            // start and disabled, and showTime is set to 4 for the next achievement.
            m_collectNumber.SetActive(false);
            particleContainer.SetActive(false);
            achieveCompleteTip.SetActive(false);
            m_tweenAlpha.ResetToBeginning();
            m_tweenAlpha.Sample(0, false);
            m_tweenAlpha.enabled = false;
            m_tweenAlpha.ResetToBeginning();
            showTime = 4;
        }

        // Stored for comparison on the next call.
        finishAchiCount = ArchivementManager.Singleton.FinishedCount;
    }
    public override void OnHide()
    {
        base.OnHide();
        // The bag and mail buttons are slid back through the UIMapHeart instance held by the
        // window manager.
        UIWindowManager.Singleton.GetUIWindow<UIMapHeart>().ShowStoreAndMailBtn();
	}

    public override void OnUpdate()
    {
        base.OnUpdate();
        // When a local time alert is pending the scene changes to login and the rest of this
        // frame's update is skipped.
        if(LoginManager.Instance.NeedShowLocalTimeAlert)
        {
            CapsAppLaugher.Instance.changeSceneToLogin();
            return;
        }

        // The mail button is visible only while fully logged in, checked every frame.
        m_mailBtn.SetActive(LoginManager.Instance.IsFullLogin);
        if(LoginManager.Instance.IsFullLogin  && !m_hasGetMail)//登陆状态获取
        {
            // m_hasGetMail is set before the request and never cleared here, so friend requests
            // are fetched once per window instance.
            m_hasGetMail = true;
            SocialManager.Instance.CurrentPlatform.getFriendsRequest(onGetFriendsRequest);
        }
        //心 倒计时 是否提示
        if(!m_heartTween.enabled)
        {
            // While the heart scale tween is disabled, hearts, gold and timer are refreshed every
            // frame.
            RefreshHeart();
        }
    }
    public void setMailNumber(int num)
    {
        m_mailNum.gameObject.SetActive(true);
        m_mailNum.setNum(  num );
    }
    public void onGetFriendsRequest()
    {
        // The badge shows the sum of heart requests and received hearts after the request lists
        // are refreshed.
        LoginManager.Instance.refreshRequset();
        m_mailNum.gameObject.SetActive(true);
        m_mailNum.setNum(LoginManager.Instance.AskHeartRequst.Count
            + LoginManager.Instance.ReceiveHeart.Count);
    }
    #region 倒计时控制器
    private void RefreshHeart()
    {
        // Heart state is updated before HeartCount is read for the label.
        GlobalVars.RefreshHeart();
		UILabel text = GetChildComponent<UILabel>("HeartNum");
        text.text = GlobalVars.HeartCount.ToString();
        m_coinNumber.text = DataManager.Instance.Gold.ToString();
        //红心倒计时
        if(GlobalVars.HeartCount < GlobalVars.MaxHeartCount)
        {
			if(!m_timeNumber.activeSelf)
			{
				m_timeNumber.SetActive(true);
			}
			m_fullTextObj.SetActive(false);
            // Elapsed time is measured against server time from the moment stored in GetHeartTime.
            TimeSpan subTime = LoginManager.Instance.ServerTime.Subtract(GlobalVars.GetHeartTime);
            double seconds = subTime.TotalSeconds;
            // Elapsed time below 0 or above MaxHeartCount * 1800 seconds shows the error text;
            // with 5 hearts the limit is 9000 seconds.
            if (seconds > GlobalVars.MaxHeartCount * 1800 || seconds < 0)
            {
                m_timerText.text = Localization.Get("heart_time_error_short");
            }
            else
            {
                // Remaining seconds are the heart interval minus whole elapsed seconds; with an
                // interval of 1800 and 1000 seconds elapsed, sum is 800, giving 13 minutes 20
                // seconds.
                int sum = CapsConfig.Instance.GetHeartInterval - (int)subTime.TotalSeconds;
                int minutes = sum / 60;
                int sec = sum % 60;
                // D2 pads each part to two digits, so 800 seconds prints as 13:20 and 65 seconds
                // as 01:05.
                m_timerText.text = string.Format("{0:D2}:{1:D2}", minutes, sec);
            }
        }
        else
        {
            //心已经满了
			if(m_timeNumber.activeSelf)
			{
				// With full hearts the timer is hidden and the full text shown in its place.
				m_timeNumber.SetActive(false);
			}
			m_fullTextObj.SetActive(true);
        }
    }
    #endregion

    private UIMailPanel m_mailPanel;
    private UIPanel m_uiPanel;

    private GameObject m_timeNumber;
    private UILabel m_coinNumber;
    private GameObject m_collectNumber;
    private UINumWithBg m_collectText;
    private UILabel m_timerText;
	private GameObject m_fullTextObj;

    private TweenAlpha m_tweenAlpha;
    private GameObject m_mailBtn;
    private GameObject m_heartFull;
    private TweenScale m_heartTween;	
	private GameObject m_bagEffect;
    /// <summary>
    /// Guards the one-time friend request fetch in OnUpdate.
    /// </summary>
    private bool m_hasGetMail;
    private UINumWithBg m_mailNum;
    public GameObject archiButton;
    //云鱼币
    public GameObject cloudCoin;
	public Transform m_flyHeartAnchor;
    public GameObject particleContainer;
    public GameObject achieveCompleteTip;
    public UILabel m_achieveDsc;
    public SkillToturialUI m_stUI;
	public TweenPosition tweenPosAchievementBtn;
    public TweenPosition tweenPosStoreBtn;
    public TweenPosition tweenPosMailBtn;
    private FlyIcon m_fillHeartFly;
    /// <summary>
    /// Update calls left before the achievement tip hides; it starts at 3, but every reset sets it
    /// to 4.
    /// </summary>
    private int showTime = 3;
    /// <summary>
    /// FinishedCount seen on the previous RefreshCollectNumber call.
    /// </summary>
    private int finishAchiCount;
}
