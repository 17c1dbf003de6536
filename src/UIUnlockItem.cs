/*
 * Shows a popup that gives the player free items when they reach a level listed in the tutorial
 * unlock tables. It works either on the map through tryToshow or during play through
 * tryToShowInGame. Both entry points compare the level with a saved progress key and the available
 * stage count, pick the matching UnlockItem, and call show, which fills the labels and starts a
 * delayed reveal. onClick grants the items, saves the level under the key for that mode, and calls
 * hide. hide starts an icon fly and the hide tween, whose callback finishHide refreshes the counts
 * on the window in use.
 */
using UnityEngine;
using System.Collections;

public class UIUnlockItem : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so Instance is null before Awake runs and after the
    /// object is destroyed.
    /// </summary>
    static UIUnlockItem m_instance;

    public UISprite m_icon;
    public UILabel m_name;
    public UILabel m_des;
    public UILabel m_giveTip;
    public GameObject m_anchor;
    public UISprite m_flySprite;
    public float m_delay;
    public GameObject m_mask;
    public FlyIcon m_fly;
    public ShowSimpleUIEffect m_tween;

    DataItem m_data;

    UnlockItem m_unlockItem;

    int m_unlockLevel;
    int m_unlockLevelInGame;
    int m_unlockPos;

    bool m_isInGame;
    bool m_isShow;

    /// <summary>
    /// Set only by the in-game path, so a second in-game call for the same level is refused even
    /// before onClick saves the level.
    /// </summary>
    int m_lastShowLevel;

    public static UIUnlockItem Instance
    {
        get { return m_instance; }
    }

    public DataItem Data
    {
        get { return m_data; }
    }

    // Use this for initialization
    void Awake()
    {
        m_instance = this;
        m_tween.CreateEffect();
        m_anchor.SetActive(false);
        m_mask.SetActive(false);
    }

    void OnDestroy()
    {
        m_instance = null;
    }

    public bool tryToShowInGame(int level)
    {
        if(GlobalVars.CurAppFlow != TAppFlow.Game)
        {
            return false;
        }

        int lastLevel = -1;
        if(SaveDataInJson.Instance.HasKeyInt("unlockLevelInGame"))
        {
            lastLevel = SaveDataInJson.Instance.GetInt("unlockLevelInGame");
        }

        // The saved key and the stage count both set a floor. For example, a saved 4 and a stage
        // count of 6 give max(4, 5) = 5, so level 5 is refused and level 6 continues.
        lastLevel = Mathf.Max(lastLevel, GlobalVars.AvailabeStageCount - 1);
        if (lastLevel >= level)
        {
            return false;
        }

        if(m_lastShowLevel == level)
        {
            return false;
        }

        m_unlockLevelInGame = level;
        // Only the first entry with a matching level is used. If its give number is zero or less,
        // the method returns false without looking at later entries.
        foreach(UnlockItem it in DataManager.Instance.m_toturialDB.m_unlockItemsInGame)
        {
            if(it.m_unlockLevel == level)
            {
                if (it.m_giveNumber > 0)
                {
                    m_unlockItem = it;
                    m_lastShowLevel = level;
                    show(it.m_id, true);
                    return true;
                }
                return false;
            }
        }

        return false;
    }

    public void tryToshow(int level)
    {
        int lastLevel = -1;
        if(SaveDataInJson.Instance.HasKeyInt("unlockLevel"))
        {
            lastLevel = SaveDataInJson.Instance.GetInt("unlockLevel");
        }

        lastLevel = Mathf.Max(lastLevel, GlobalVars.AvailabeStageCount - 1);
        if (lastLevel >= level)
        {
            return;
        }

        // This is stored before the search, but it is written to the save only from onClick.
        m_unlockLevel = level;
        foreach (UnlockItem it in DataManager.Instance.m_toturialDB.m_unlockItems)
        {
            if (it.m_unlockLevel == level)
            {
                if (it.m_giveNumber > 0)
                {
                    m_unlockItem = it;
                    show(it.m_id, false);
                }
                return;
            }
           
        }
      
        return;
    }

    public void show(string id, bool isInGame)
    {
        m_isShow = true;
        m_isInGame = isInGame;
        m_data = DataManager.Instance.getItemById(id);
        setup();
        m_mask.SetActive(true);
        StartCoroutine(startAnim());
    }

    IEnumerator startAnim()
    {
        yield return new WaitForSeconds(m_delay);

        if(m_isInGame)
        {
            // The pause comes after the WaitForSeconds, which runs on scaled time and would never
            // finish with a time scale of zero.
            Time.timeScale = 0.0f;
        }

        m_anchor.SetActive(true);
        m_tween.ShowEffect();
    }

    void setup()
    {
        m_icon.spriteName = m_data.m_texture;
        m_name.text = Localization.Get(m_data.m_name);
        m_des.text = Localization.Get(m_data.m_des);
        // The format receives the give number and the localized name. This works because
        // m_name.text is filled two lines above.
        m_giveTip.text = string.Format(Localization.Get("give_item_tip"), m_unlockItem.m_giveNumber, m_name.text);
        m_flySprite.spriteName = m_data.m_texture;
    }

    public void hide()
    {
        m_isShow = false;
        if(m_isInGame)
        {
            UIGameHead gameHead = UIWindowManager.Singleton.GetUIWindow<UIGameHead>();
            gameHead.startGetItemFly();
            // Sets the time scale back to 1 whatever it was before the popup paused it.
            Time.timeScale = 1.0f;
        }
        else
        {
            UIStageInfo stageInfo = UIWindowManager.Singleton.GetUIWindow<UIStageInfo>();          
            m_fly.m_target = stageInfo.getItemTrans(m_data.m_purchaseEnum);
            m_fly.startFly();
        }
        // finishHide runs only when the hide tween calls it back, so the panel stays active until
        // the tween ends.
        m_tween.HideEffect(finishHide);
    }

    void finishHide()
    {
        m_anchor.SetActive(false);
        m_mask.SetActive(false);

        if(!m_isInGame)
        {
            UIStageInfo stageInfo = UIWindowManager.Singleton.GetUIWindow<UIStageInfo>();
            stageInfo.refreshNum();
            stageInfo.startTouturial(m_data.m_purchaseEnum);
        }
        else
        {
            UIGameHead gameHead = UIWindowManager.Singleton.GetUIWindow<UIGameHead>();
            gameHead.refreshNum();
            UIGameBottom gameBottom = UIWindowManager.Singleton.GetUIWindow<UIGameBottom>();
            // Only this window is null-checked here.
            if(gameBottom != null)
            {
                gameBottom.m_uiBuff.setCanShowBuff(ShowBuffFlag.toturial);
            } 
        }
    }

    public void onClick()
    {

        // hide clears m_isShow, so a repeated click grants the items only once.
        if (m_isShow)
        {
            DataManager.Instance.giveItem(m_data.m_id, m_unlockItem.m_giveNumber);
            UIWindowManager.Singleton.GetUIWindow<UIMapHeart>().unlockNewItem();
            if(m_isInGame)
            {
                SaveDataInJson.Instance.SetInt("unlockLevelInGame", m_unlockLevelInGame);
            }
            else
            {
                SaveDataInJson.Instance.SetInt("unlockLevel", m_unlockLevel);
            }
            hide();
            // Writes the updated unlock key to the save file after the popup starts hiding.
            SaveDataInJson.Instance.SaveFile("ArkEncodingData");
        }
    }

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
