/*
 * Shows item-route unlock progress and the cooldown before a search can start. show takes the
 * found-item count, colours the dots, sets the bar and derives the remaining seconds from the
 * saved "lastSearchTime"; Update then ticks that down once a second and re-enables the start
 * button at zero. Start loads the unlock stage for item m_num + 1 and opens the stage info
 * windows; close returns to UIUnlockStage.
 */
using UnityEngine;
using System;

public class UIUnlockSearch : MonoBehaviour
{
    /// <summary>
    /// 1 * 24 * 3600 = 86400 seconds, one day.
    /// </summary>
    public int m_searchCd = 1 * 24 * 3600;
    /// <summary>
    /// Fill per found-item count; m_fills[m_num + 1] is read, so m_num must stay 0 to 2, and for 0
    /// the bar stays empty.
    /// </summary>
    private float[] m_fills = new float[] { 0, 0, 0.5f, 1 };
    public UISprite m_progress;
    public UISprite[] m_dots;
    public Color m_unlockColor;
    public Color m_lockColor;
    public UILabel m_timer;
    public GameObject m_timerObj;
    public UIButton m_startBtn;
    public ShowSimpleUIEffect m_tween;
    int m_num = 0;
    int m_countDownTime = 0;
    float m_textTimer = 0;
    public bool m_isShow = false;
    void Awake()
    {
        m_tween.CreateEffect();
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // unscaledDeltaTime keeps counting while Time.timeScale is 0; adding 1 instead of
        // resetting keeps leftover fractions.
        if (m_countDownTime > 0)
        {
            m_textTimer -= Time.unscaledDeltaTime;

            if (m_textTimer <= 0)
            {
                m_textTimer += 1f;
                m_countDownTime--;
                updateTime();
                if (m_countDownTime <= 0)
                {
                    m_startBtn.isEnabled = true;
                }
            }
        }
    }

    void updateTime()
    {
        // No zero padding: 3725 seconds shows as "1:2:5".
        int l_countDownTime = m_countDownTime;
        int h = l_countDownTime / 3600;
        l_countDownTime = l_countDownTime - h * 3600;
        int m = l_countDownTime / 60;
        l_countDownTime = l_countDownTime - m * 60;
        m_timer.text = h + ":" + m + ":" + l_countDownTime;

        // With m_num 2 and 43200 s left, t = 0.5 and fill = 0.75; Mathf.Lerp clamps t, so a
        // negative countdown shows the next step's fill.
        float progress = (float)m_countDownTime / (float)m_searchCd;
        progress = 1 - progress;
        progress = Mathf.Lerp(m_fills[m_num], m_fills[m_num + 1], progress);
        m_progress.fillAmount = progress;
    }
    public void show(int num)
    {
        m_isShow = true;
        gameObject.SetActive(true);
        m_tween.ShowEffect();
        CapsApplication.Singleton.BlurGameArea(true);
        m_num = num;

        m_progress.fillAmount = m_fills[m_num];

        for (int i = 0; i < m_dots.Length; i++)
        {
            m_dots[i].color = i < m_num ? m_unlockColor : m_lockColor;
        }

        DateTime lastSearchTime = DateTime.Now;
        if (SaveDataInJson.Instance.HasKeyInt("lastSearchTime"))
        {
            lastSearchTime = DateTime.Parse(SaveDataInJson.Instance.GetString("lastSearchTime"));
            // E.g. saved 20 hours ago: elapsed 72000, remaining 86400 - 72000 = 14400; past a day
            // it goes negative, which enables start.
            m_countDownTime = (int)(DateTime.Now - lastSearchTime).TotalSeconds;
            m_countDownTime = m_searchCd - m_countDownTime;
        }
        else
        {
            m_countDownTime = 0;
        }
        m_timerObj.SetActive(m_countDownTime > 0);
        m_startBtn.isEnabled = m_countDownTime <= 0;
        updateTime();
        m_textTimer = 1;
    }

    public void hide()
    {
        m_isShow = false;
        // Deactivation waits for the hide tween, via onHide.
        m_tween.HideEffect(onHide);
        CapsApplication.Singleton.BlurGameArea(false);
    }
    void onHide()
    {
        gameObject.SetActive(false);
    }
    public void onClickClose()
    {
        UIUnlockStage.Instance.show();
        hide();
    }
    public void onClickStart()
    {
        GlobalVars.m_unlockData.m_useage = UnlockUseage.item;
        GlobalVars.m_unlockData.m_unlockItemNum = m_num;
        GlobalVars.CurStageData = StageData.CreateStageData();
        GlobalVars.CurStageData.LoadUnlockStageData(GlobalVars.CurStageNum, m_num + 1);

        UIWindowManager.Singleton.GetUIWindow<UIStageInfo>().ShowWindow();
        UIWindowManager.Singleton.GetUIWindow<UIFriendStageInfo>().mCurrentStage = GlobalVars.CurStageNum;
        UIWindowManager.Singleton.GetUIWindow<UIFriendStageInfo>().ShowWindow();

        hide();
    }
}
