/*
 * Bridges the game to native and third-party services: a Java plugin for crash checks and locale,
 * Adjust event tracking, GameThrive tags, Google Play Games sign-in and leaderboard, and
 * Chartboost interstitials. Awake publishes the static Instance and prepares Adjust and Play
 * Games, and Start derives the paid and churned tags from saved data and sends them. Purchase
 * results arrive through onPurchaseFinish and stored ungranted purchases through giveCunsumeItem,
 * both granting via addMoney. Pause and resume keep the saved last-play time current.
 */
using UnityEngine;
using System;
using ChartboostSDK;
using com.adjust.sdk;
using System.Collections.Generic;

[System.Serializable]
public class IapProduct
{
    public string m_id;
    public string m_price;
}

[System.Serializable]
public class AdjustToken 
{
    public string m_id;
    public string m_appToken;
    public string m_androidToken;
}

public class PluginManager : MonoBehaviour
{
    private static PluginManager m_instance;
    public IapProduct[] m_iapProudcts;
    public string m_hockeyAppidAndroid;
    public string m_hockeyAppidIos;
    public AdjustToken[] m_adjustTokens;
    /// <summary>
    /// Static and created once on first use of JavaClass, then shared by every caller.
    /// </summary>
    private static AndroidJavaClass m_javaClass;
    public Adjust m_adjust;
    private bool m_isPaid = false;
    private bool m_isChurned = false;
    private bool m_isGetInfo = false;
    private bool m_isQuestingInfo = false;
    /// <summary>
    /// IsTutorialFinish counts stage 56 and later as finished by default.
    /// </summary>
    public int m_maxFtueStage = 56;
    public static PluginManager Instance
    {
        get
        {
            return m_instance;
        }
    }

    public static AndroidJavaClass JavaClass
    {
        get
        {
            if (m_javaClass == null)
            {
                m_javaClass = new AndroidJavaClass("com.ark.plugin.ArkPlugin");
            }
            return m_javaClass;
        }
    }

    /// <summary>
    /// A linear search returns the first match, or null when no entry has the id.
    /// </summary>
    public AdjustToken getAdToken(string id)
    {
        for (int i = 0; i < m_adjustTokens.Length; i++)
        {
            if (m_adjustTokens[i].m_id == id)
            {
                return m_adjustTokens[i];
            }
        }

        return null;
    }

    public static void crashResume(string appid)
    {

        JavaClass.CallStatic("resumeCheckCrash", appid);
    }

    public static string SystemCountry
    {
        get
        {
            return JavaClass.CallStatic<string>("getCountry");
        }
    }

    public static string SystemLanguage
    {
        get
        {
            return JavaClass.CallStatic<string>("getLanguage");
        }
    }

    public bool IsPaid
    {
        get
        {
            return m_isPaid;
        }
        set
        {
            // Tags go out only on a real change, so setting the same value twice sends nothing.
            if (m_isPaid != value)
            {
                m_isPaid = value;
                GameThrive.SendTag("paid", m_isPaid ? "yes" : "no");
            }
        }
    }

    public bool IsChurned
    {
        get
        {
            return m_isChurned;
        }
        set
        {
            if (m_isChurned != value)
            {
                m_isChurned = value;
                GameThrive.SendTag("churned", m_isChurned ? "yes" : "no");
            }
        }
    }

    public bool IsTutorialFinish
    {
        get
        {
            return GlobalVars.CurStageNum >= m_maxFtueStage;
        }
    }

    /// <summary>
    /// Activate makes Play Games the Social.Active platform, which loginGoogleGame and
    /// logoutGoogleGame depend on.
    /// </summary>
    void Awake()
    {
        m_instance = this;

        // Debug builds report to the sandbox environment, release builds to production.
        m_adjust.environment = Debug.isDebugBuild ? AdjustUtil.AdjustEnvironment.Sandbox : AdjustUtil.AdjustEnvironment.Production;
        crashResume(m_hockeyAppidAndroid);

        GooglePlayGames.PlayGamesPlatform.Activate();
    }

    /// <summary>
    /// Clears the in-progress flag, and marks info as received only when the error text is empty.
    /// </summary>
    void OnQuery(string error)
    {
        m_isQuestingInfo = false;
        if (!string.IsNullOrEmpty(error))
        {
        }
        else
        {
            m_isGetInfo = true;
        }
    }

    public void showArcIcon()
    {

    }

    public string getProductPrice(string id)
    {
        for (int i = 0; i < m_iapProudcts.Length; i++)
        {
            if (id == m_iapProudcts[i].m_id)
            {
            }
        }
        return string.Empty;
    }

    public void onCunsumeSuccess(string id)
    {
        CapsAppLaugher.Instance.mApp.addMoney(id, false, true);
    }

    /// <summary>
    /// PlayerPrefs holds, per product, a count of purchases not yet granted: a stored 3 gives three
    /// addMoney calls, and then the key is removed.
    /// </summary>
    public void giveCunsumeItem()
    {
        for (int i = 0; i < m_iapProudcts.Length; i++)
        {
            string id = m_iapProudcts[i].m_id;
            if (PlayerPrefs.HasKey(id))
            {
                int num = PlayerPrefs.GetInt(id);
                for (int j = 0; j < num; j++)
                {
                    CapsAppLaugher.Instance.mApp.addMoney(id, false, true);
                }
            }
            PlayerPrefs.DeleteKey(id);
        }
    }

    public void onPurchaseFinish(string state)
    {
        // Any state other than cancel or error is taken as the purchased product id.
        if (state == "cancel")
        {
            GlobalVars.PurchaseCancel = true;
        }
        else if (state == "error")
        {
            GlobalVars.PurchaseFailed = true;
        }
        else 
        {
           //success
            CapsAppLaugher.Instance.mApp.addMoney(state, true, true);
        }
    }

    public void loginGoogleGame(System.Action<bool> callback)
    {
        Social.localUser.Authenticate(callback);
    }

    public void logoutGoogleGame()
    {
        (Social.Active as GooglePlayGames.PlayGamesPlatform).SignOut();
    }

    public void submitLeaderBoard()
    {
        long total = 0;
        // Stage scores are summed into a long, the type ReportScore takes.
        for (int i = 0; i < GlobalVars.StageScoreArray.Length; i++)
        {
            total += GlobalVars.StageScoreArray[i];
        }

        GooglePlayGames.PlayGamesPlatform.Instance.ReportScore(total, "YOUR_LEADERBOARD_ID", null);
    }

    public void showGoogleLeaderBoard()
    {
        GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI();
    }

    public bool isGoogleGameLogin()
    {
        return GooglePlayGames.PlayGamesPlatform.Instance.IsAuthenticated();
    }

    /// <summary>
    /// Reads the saved data before overwriting lastPlayTime, so the gap since the last session is
    /// measured first; the fields are set directly, so setGameThriveTag sends both tags once at the
    /// end.
    /// </summary>
    void Start()
    {
        GameThrive.Init("YOUR_GAMETHRIVE_APP_ID", "YOUR_GOOGLE_PROJECT_KEY", this.handleNotification);

        m_isPaid = false;
        m_isChurned = false;

        // Any saved PurchaseInTotal marks the player as paid, whatever its amount.
        if (SaveDataInJson.Instance.HasKeyInt("PurchaseInTotal"))
        {
            int money = SaveDataInJson.Instance.GetInt("PurchaseInTotal");
            m_isPaid = true;
        }

        if (SaveDataInJson.Instance.HasKeyInt("lastPlayTime"))
        {
            string str = SaveDataInJson.Instance.GetString("lastPlayTime");
            // Parsed with the current culture, like the ToString that saved it; an unreadable
            // string throws FormatException.
            DateTime preTime = DateTime.Parse(str);
            TimeSpan span = DateTime.Now - preTime;
            // 36000 seconds is ten hours, and a longer gap marks the player churned.
            m_isChurned = (span.TotalSeconds > 36000);
        }
        SaveDataInJson.Instance.SetString("lastPlayTime", DateTime.Now.ToString());
        setGameThriveTag(IsPaid, IsChurned);

    }
    //Handle Notification
   //Parameters: message: String, additionalData:Dictionary<string, object>, isActive: bool
   //Called when the user recieves a notification. Set idActive to True 
   //if the notification was received with the app active.
    void handleNotification(string message, Dictionary<string, object> data, bool isActive)
    {

    }

    /// <summary>
    /// Sends both tags unconditionally, unlike the IsPaid and IsChurned setters.
    /// </summary>
    private void setGameThriveTag(bool isPaid, bool isChurned)
    {

        GameThrive.SendTag("paid", isPaid ? "yes" : "no");
        GameThrive.SendTag("churned", isChurned ? "yes" : "no");
    }

    /// <summary>
    /// Fires once per key: only when trackStage is the current stage and the key is unsaved, using
    /// tokenAndroid; stage 10 omits the name parameter.
    /// </summary>
    public void ToTrackStage(string key,string tokenIOS, string tokenAndroid, int trackStage )
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        if (trackStage != 10)
        {
            parameters["name"] = LoginManager.Instance.UserName;
        }
        else
        {
            
        }
        if (trackStage == GlobalVars.CurStageNum &&  !SaveDataInJson.Instance.HasKeyInt(key))
        {
            Adjust.trackEvent(tokenAndroid, parameters);
            SaveDataInJson.Instance.SetInt(key, 1);
        }
    }

    public void trackRegister(string userName)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters["name"] = userName;
        Adjust.trackEvent("REGISTER_EVENT_TOKEN", parameters);
    }

    /// <summary>
    /// cents is passed to Adjust as the revenue amount without conversion.
    /// </summary>
    public void trackRevenue(string product, double cents)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters["product"] = product;
        Adjust.trackRevenue(cents, "REVENUE_EVENT_TOKEN", parameters);
    }

    /// <summary>
    /// The saved flag limits this event to one send per save.
    /// </summary>
    public void trackTutorialEnd()
    {
        if (!SaveDataInJson.Instance.HasKeyInt("adjust_track_tutorial"))
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters["uid"] = LoginManager.Instance.UserName;
            Adjust.trackEvent("TUTORIAL_EVENT_TOKEN", parameters);
            SaveDataInJson.Instance.SetInt("adjust_track_tutorial", 1);
        }
    }

    /// <summary>
    /// The id is turned into a Chartboost location by name.
    /// </summary>
    public void showAd(string id)
    {
        Chartboost.showInterstitial(CBLocation.locationFromName(id));
    }

  

    /// <summary>
    /// On pause the current time is saved; on resume the crash check restarts and the gap since
    /// that pause decides churn, so eleven hours away gives 39600 seconds and churned.
    /// </summary>
    void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            SaveDataInJson.Instance.SetString("lastPlayTime", System.DateTime.Now.ToString());
        }
        else
        {
            crashResume(m_hockeyAppidAndroid);
            if (SaveDataInJson.Instance.HasKeyInt("lastPlayTime"))
            {
                string str = SaveDataInJson.Instance.GetString("lastPlayTime");
                DateTime preTime = DateTime.Parse(str);
                TimeSpan span = DateTime.Now - preTime;
                m_isChurned = (span.TotalSeconds > 36000);
            }
            else
            {
                SaveDataInJson.Instance.SetString("lastPlayTime", System.DateTime.Now.ToString());
            }

            string strLastPlayTime = SaveDataInJson.Instance.GetString("lastPlayTime");
            if (strLastPlayTime != null)
            {
                DateTime preTime = DateTime.Parse(strLastPlayTime);
                TimeSpan span = DateTime.Now - preTime;
                IsChurned = (span.TotalSeconds > 36000);
            }

        }
    }

    /// <summary>
    /// Clears Instance so later callers see null.
    /// </summary>
    void OnDestroy()
    {
        m_instance = null;
    }
}
