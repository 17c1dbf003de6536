/*
 * Schedules and cancels local reminders through the Android platform bridge. Awake registers the
 * instance, clears pending reminders and loads the on/off flag from PlayerPrefs. On quit, if
 * enabled, it schedules a lives-full reminder and three retention reminders. Values are passed as
 * parallel lists joined with "-", so entries at the same index describe one reminder.
 */
using UnityEngine;
using System.Collections.Generic;

public class Notify : MonoBehaviour {

    public static Notify mInstance = null;
    /// <summary>
    /// Setting this toggles the component's enabled flag, stores it in PlayerPrefs and, when
    /// switching off, cancels every pending reminder.
    /// </summary>
    public bool mIsEnable { get { return enabled; } set { enabled = value; PlayerPrefs.SetInt(PLAYER_PREFS_NOTIFY_ENABLE, enabled ? 1 : 0); if (!enabled) CancelAllNotify(); } }
    private string PLAYER_PREFS_NOTIFY_ENABLE = "NotifyEnable";

    void Awake()
    {
        mInstance = this;
        Init();
    }

	public void Init()
	{
		CancelAllNotify();

        if (!PlayerPrefs.HasKey(PLAYER_PREFS_NOTIFY_ENABLE))
            PlayerPrefs.SetInt(PLAYER_PREFS_NOTIFY_ENABLE, 1);
        enabled = PlayerPrefs.GetInt(PLAYER_PREFS_NOTIFY_ENABLE) == 1;
	}

	void Update () {
	}

    void OnApplicationQuit()
    {
        if (enabled)
            SetAllNotify();
    }

    public void SetAllNotify()
	{
		List<string> Times = new List<string>();
		List<string> RequestCodes = new List<string>();
		List<string> Titles = new List<string>();
		List<string> Messages = new List<string>();
        int missingHearts = GlobalVars.MaxHeartCount - GlobalVars.HeartCount;
        if (missingHearts > 0)
        {
            System.TimeSpan t = LoginManager.Instance.ServerTime.Subtract(GlobalVars.GetHeartTime);
            // Seconds until all missing hearts refill: what remains of the current heart interval,
            // plus one full interval for each further heart. With an 1800 s interval, 600 s
            // elapsed and 3 missing, this gives 1200 + 3600 = 4800.
            int interval = CapsConfig.Instance.GetHeartInterval - (int)t.TotalSeconds + (missingHearts - 1) * CapsConfig.Instance.GetHeartInterval;
            string title = Localization.Get("Notifacation_Title");
            string message = Localization.Get("Notifacation_Heartfull");
            Times.Add(interval.ToString());
            Titles.Add(title);
            Messages.Add(message);
            // Request codes pair each reminder with its slot: 0 for lives full, 1 to 3 for retention;
            // cancelling relies on the same IDs.
            RequestCodes.Add("0");
        }
        // Delays in hours: 3, 7 and 14 days. They are converted to seconds below.
        int[] RetentionRemind = new int[] { 72, 168, 336 };
        string retentionTitle = Localization.Get("Notifacation_Title");
        string retentionMessage = Localization.Get("Notifacation_Retention");
        for (int i = 0; i < RetentionRemind.Length; i++)
        {
            int seconds = RetentionRemind[i] * 3600;
            Times.Add(seconds.ToString());
            Titles.Add(retentionTitle);
            Messages.Add(retentionMessage);
            RequestCodes.Add((i + 1).ToString());
        }
        ArcPlatform_Android.setNotify(Utils.Strings2String(Times, "-"), Utils.Strings2String(RequestCodes, "-"), Utils.Strings2String(Titles, "-"), Utils.Strings2String(Messages, "-"));
	}

    public void CancelAllNotify()
    {
        // Mirrors SetAllNotify's titles, messages and request codes so the same four reminders are
        // matched for cancelling; no times are needed.
        List<string> RequestCodes = new List<string>();
        List<string> Titles = new List<string>();
        List<string> Messages = new List<string>();
        // The lives-full entry is always included, even when no lives-full reminder was scheduled.
        string title = Localization.Get("Notifacation_Title");
        string message = Localization.Get("Notifacation_Heartfull");
        Titles.Add(title);
        Messages.Add(message);
        RequestCodes.Add("0");
        int[] RetentionRemind = new int[] { 72, 168, 336 };
        string retentionTitle = Localization.Get("Notifacation_Title");
        string retentionMessage = Localization.Get("Notifacation_Retention");
        for (int i = 0; i < RetentionRemind.Length; i++)
        {
            Titles.Add(retentionTitle);
            Messages.Add(retentionMessage);
            RequestCodes.Add((i + 1).ToString());
        }
        ArcPlatform_Android.cancelNotify(Utils.Strings2String(RequestCodes, "-"), Utils.Strings2String(Titles, "-"), Utils.Strings2String(Messages, "-"));
    }
}
