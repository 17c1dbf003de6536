/*
 * Keeps the player's account in step with Kii server-code entries and a social platform, and holds
 * friend lists and heart and key requests. Logins, logouts and bucket uploads queue steps with
 * addOp and start them with beginSyn; a step passes control on by calling moveNext, itself or from
 * its server callback, and sets m_error to mark failure. onSynFinish then handles the run by its
 * id. syncUser sends a snapshot of local progress built by addSyncData, and onSyncUser writes the
 * server's answer back through syncLocalData. Purchases and achievements call server code
 * directly, keep the caller's callback in a field, and overwrite local gold and item counts with
 * the server's reply.
 */
using UnityEngine;
using System.Collections;
using KiiCorp.Cloud.Storage;
using JsonOrg;
using System.Text;
using System.Collections.Generic;
using System;

public class LoginManager : SynState
{
	/// <summary>
	/// Request type tags sent through askFriend; ASK_KEY and GIVE_KEY are prefixes followed by a
	/// stage number or key, so refreshRequset matches them with Contains rather than equality.
	/// </summary>
	public const string ASK_HEART = "askheart";
	public const string GIVE_HEART = "giveheart";
	public const string ASK_KEY = "askKey_";
	public const string GIVE_KEY = "giveKey_";

	/// <summary>
	/// Passed as the game argument of every askFriend call in this class.
	/// </summary>
	public const string GAME_NAME = "ff";

    const string PASS = "<PASSWORD>";
    bool m_isLogin;
    bool m_isLoginingSocial;
    public Action<bool> m_loginCallback;
    bool m_isKiiLogin;
    static LoginManager m_instance;
    /// <summary>
    /// Server time parsed from the last successful sync reply; ServerTime adds the real seconds
    /// elapsed since m_syncStartTime.
    /// </summary>
    System.DateTime m_syncTime;
    float m_syncStartTime;
    bool m_anonymous;
    string m_userName;
    string m_displayName;
    bool m_deleteAccount;
    /// <summary>
    /// Incremented by syncUser and stopSyncUser and sent as "id"; onSyncUser ignores any reply
    /// whose echoed id no longer matches, so only the newest sync is applied.
    /// </summary>
    int m_syncCount;
    /// <summary>
    /// The four request dictionaries are rebuilt by refreshRequset: hearts are keyed by sender id,
    /// received key asks by sender id plus type, and given keys by sender id.
    /// </summary>
    Dictionary<string, SocialRequest> m_requestHeart = new Dictionary<string, SocialRequest>();
    Dictionary<string, SocialRequest> m_receiveHeart = new Dictionary<string, SocialRequest>();
    Dictionary<string, SocialRequest> m_receiveKeys = new Dictionary<string, SocialRequest>();
    Dictionary<string, SocialRequest> m_givekeys = new Dictionary<string, SocialRequest>();
    /// <summary>
    /// Stage numbers whose friend data has been fetched; m_curretnFriendLevel is the stage of the
    /// request in flight, or -1 after a failed fetch.
    /// </summary>
    HashSet<int> m_savedFriendLevel = new HashSet<int>();
    int m_curretnFriendLevel = -1;
    Texture2D m_userHeadPhoto = null;
    /// <summary>
    /// Eight achievement levels, sent as "archive" and read back as "archive0" to "archive7"; index
    /// 3 is the daily login achievement, which syncLocalData and updateArchive treat specially.
    /// </summary>
    int[] m_archiveLevel = new int[8];
    Action m_friendsDataCallback;
    Action<bool> m_buyHeart, m_buyGoldKey;
    Action<bool> m_unlockCallback;
    bool m_hideLoadAfterSync;
    Action<bool> m_buyCallback;
    /// <summary>
    /// Sent to the server as "action"; it decides which stage unlocks and failure rollbacks
    /// onSyncUser and onSynFinish perform.
    /// </summary>
    LoginAction m_currentLoginAction;
    bool m_isSubHeart;
    /// <summary>
    /// Set by stopSyncUser so that the next sync reply is discarded instead of applied.
    /// </summary>
    bool m_isStopSync;
    Action<RewardState, CloudReward> m_rewardCallback;
    int m_friendCount;
    Action m_askHeartCallback;
    Action<bool> m_addBucketCallback;
    string m_bucketName;
    string m_jsonData;
    bool m_updateItemChange;
    string m_userBeforeChange;
    Action<bool> m_updateArchiveCallback;
    int m_lastCheckRank = -1;

    Dictionary<string,SocialUser> m_friends = new Dictionary<string,SocialUser>();
    List<FriendLevelData> m_friendsLevel = new List<FriendLevelData>();
    public List<FriendData> m_kiiFriends = new List<FriendData>();
    /// <summary>
    /// Friend ids already asked for a heart, given a heart or asked for a key; they are saved as
    /// comma-joined strings and emptied by checkDay.
    /// </summary>
    HashSet<string> m_askedFriends = new HashSet<string>();
    HashSet<string> m_giveHeartFriends = new HashSet<string>();
	HashSet<string> m_askKeyFriends = new HashSet<string>();

    /// <summary>
    /// Stored only through the SyncHeart setter as 1 or 0 under "syncHeart".
    /// </summary>
    bool m_syncHeart = true;

	/// <summary>
	/// Millisecond timestamp string of the last login-achievement claim, as the server returned it;
	/// sent back in addSyncData only when known.
	/// </summary>
	string m_loginTime = string.Empty;
	/// <summary>
	/// Name held before a change or bind; sent as "oldUser" and restored into m_userName when that
	/// action fails.
	/// </summary>
	string m_oldName = string.Empty;
	
    /// <summary>
    /// Registers the singleton and restores saved state: the user name falls back to the device ID,
    /// and the three friend sets are rebuilt from their comma-joined strings.
    /// </summary>
    public LoginManager(MonoBehaviour runner)
        : base(runner)
    {
        m_instance = this;
        IsInSyncUser = false;
        m_isLogin = false;
        m_displayName = Localization.Get("guest");
        SocialManager.Instance.CurrentPlatform.Init();
        if (SaveDataInJson.Instance.HasKeyInt("user_name"))
        {
            m_userName = SaveDataInJson.Instance.GetString("user_name");
        }
        else
        {
            m_userName = GlobalVars.GetDeviceID();
        }

        m_syncHeart = true;
        if (SaveDataInJson.Instance.HasKeyInt("syncHeart"))
        {
            m_syncHeart = SaveDataInJson.Instance.GetInt("syncHeart") == 1;
        }

        // The anonymous flag is read from PlayerPrefs, not from SaveDataInJson, and defaults to
        // true for a fresh install.
        m_anonymous = true;
        if (PlayerPrefs.HasKey("anonymous"))
        {
            m_anonymous = PlayerPrefs.GetInt("anonymous") == 1;
        }

        if (SaveDataInJson.Instance.HasKeyInt("ask_heart_friends"))
        {
            string users = SaveDataInJson.Instance.GetString("ask_heart_friends");
            // The saved string ends with a comma, so Split yields a trailing empty entry, which is
            // added to the set with the ids.
            string[] ulist = users.Split(',');
            for (int i = 0; i < ulist.Length; i++)
            {
                m_askedFriends.Add(ulist[i]);
            }
        }

		if (SaveDataInJson.Instance.HasKeyInt ("ask_key_friends")) {
			string users = SaveDataInJson.Instance.GetString("ask_key_friends");
			string [] ulist = users.Split(',');
			for(int i = 0; i < ulist.Length; i ++)
			{
				m_askKeyFriends.Add(ulist[i]);
			}
		}

        if (SaveDataInJson.Instance.HasKeyInt("give_heart_friends"))
        {
            string users = SaveDataInJson.Instance.GetString("give_heart_friends");
            string[] ulist = users.Split(',');
            for (int i = 0; i < ulist.Length; i++)
            {
                m_giveHeartFriends.Add(ulist[i]);
            }
        }
    }

    /// <summary>
    /// Set by autoLogin and cleared by onSynFinish, onChangeUserOk and forceLogin; while true,
    /// manuLogin appends social steps to the running queue instead of starting a new one.
    /// </summary>
    public bool IsInAutoLogin
    {
        get;
        set;
    }
	

    /// <summary>
    /// True when a previous social login was recorded under "socialSuccess" or one has just
    /// succeeded; autoLogin uses it to decide whether to queue the social steps.
    /// </summary>
    public bool IsAutoLoginSocial
    {
        get ;
        set;
    }

    /// <summary>
    /// Set once onGetFriends has loaded the server-side friend list; cleared when a login or logout
    /// starts over.
    /// </summary>
    public bool IsFullLogin
    {
        get;
        set;
    }

    /// <summary>
    /// Set when the sync reply carries "dev_error"; a failed logout then shows no
    /// connection-failure box.
    /// </summary>
    public bool IsChangeDevice
    {
        get;
        set;
    }
	
    /// <summary>
    /// Only a player who has signed in through the social platform can log out; a guest cannot.
    /// </summary>
    public bool CanLogout
    {
        get
        {
            return !m_anonymous;
        }
    }

    public bool IsKiiLogin
    {
        get
        {
            return m_isKiiLogin;
        }
    }

    /// <summary>
    /// Plain accessor for m_lastCheckRank, which setCheckRank recomputes and logins reset to -1.
    /// </summary>
    public int LastCheckRand
    {
        get
        {
            return m_lastCheckRank;
        }
        set
        {
            m_lastCheckRank = value;
        }
    }

    public Texture2D SelfIcon
    {
        get
        {
            return m_userHeadPhoto;
        }
    }


    /// <summary>
    /// Detaches the given icon callback from every cached social friend.
    /// </summary>
    public void removeCallback(Action<Texture2D> callback){
        foreach(SocialUser su in SocialFriends.Values){
            su.removeCallback(callback);
        }
    }
	
    public Dictionary<string,SocialUser> SocialFriends
    {
        get
        {
            return m_friends;
        }
    }
	
    public static LoginManager Instance
    {
        get
        {
            return m_instance;
        }
    }

    public bool IsInSyncUser
    {
        get;
        set;
    }

    /// <summary>
    /// Set by onSyncUser when the clock check fails outside the login screen, so the alert can be
    /// shown later.
    /// </summary>
    public bool NeedShowLocalTimeAlert
    {
        get;
        set;
    }
	
    /// <summary>
    /// After a Kii login this is the server time from the last sync plus the real seconds since
    /// then; a sync that said 12:00:00 followed by 90 seconds of play gives 12:01:30. Without a Kii
    /// login it falls back to the device's UTC clock.
    /// </summary>
    public System.DateTime ServerTime
    {
        get
        {
            if (m_isKiiLogin)
            {
                return m_syncTime.AddSeconds(Time.realtimeSinceStartup - m_syncStartTime);
            }
            return DateTime.UtcNow;
        }
    }
    /// <summary>
    /// Milliseconds since 1970-01-01, taken from the DateTime without regard to its Kind; one
    /// second after the epoch gives 1000.
    /// </summary>
    public static long dateToTimeStamp(DateTime t)
    {
        return (long)t.Subtract(new DateTime(1970, 1, 1)).TotalMilliseconds;
    }

    /// <summary>
    /// Inverse of dateToTimeStamp; 1000 gives one second past the epoch, with an Unspecified Kind.
    /// </summary>
    public static DateTime timeStampToDate(long t)
    {
        DateTime date = new DateTime(1970, 1, 1);
        date = date.AddMilliseconds(t);
        return date;
    }


    /// <summary>
    /// Seconds are added to the epoch converted to local time, so the result is a local DateTime.
    /// </summary>
    public static DateTime ConvertIntDateTime(double d)
    {
        DateTime time = System.DateTime.MinValue;
        System.DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
        time = startTime.AddSeconds(d);
        return time;
    }

    /// <summary>
    /// 将c# DateTime时间格式转换为Unix时间戳格式
    /// </summary>
    /// <param name="time">时间</param>
    /// <returns>double</returns>
    public static double ConvertDateTimeInt(System.DateTime time)
    {
        // The epoch is converted to local time first, so passing a local DateTime yields Unix
        // seconds.
        double intResult = 0;
        System.DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
        intResult = (time - startTime).TotalSeconds;
        return intResult;
    }
    public string DisplayName
    {
        get
        {
            return m_displayName;
        }
    }

	public Dictionary<string, SocialRequest> AskHeartRequst
    {
        get 
        { 
            return m_requestHeart; 
        }
    }
	public Dictionary<string, SocialRequest> AskKeyRequest
	{
		get 
		{ 
			return m_receiveKeys; 
		}
	}
	
	public Dictionary<string, SocialRequest> GiveKeyRequest
	{
		get 
		{ 
			return m_givekeys; 
		}
	}
    public Dictionary<string, SocialRequest> ReceiveHeart
    {
        get
        {
            return m_receiveHeart;
        }
    }

    public string UserName
    {
        get
        {
            return m_userName;
        }
    }

    /// <summary>
    /// A friend can be asked again only once their id is out of m_askedFriends, which checkDay
    /// clears once per day.
    /// </summary>
    public bool canAskForHeart(SocialUser su)
    {
        return !m_askedFriends.Contains(su.Id);
    }
	
	public bool canGiveToFriend(SocialUser su)
    {
        return !m_giveHeartFriends.Contains(su.Id);
    }
	
	public bool canAskForKey(SocialUser su)
    {
        return !m_askKeyFriends.Contains(su.Id);
    }	
	

    /// <summary>
    /// The archive index must be 0 to 7, the size of m_archiveLevel.
    /// </summary>
    public int getArchiveLevel(int archive)
    {
        return m_archiveLevel[archive];
    }
	
    /// <summary>
    /// Returns null when the id is not among the social friends.
    /// </summary>
    public SocialUser getFriendByID(string id)
    {
        SocialUser su = null;
        m_friends.TryGetValue(id, out su);
        return su;
    }

    public int getFriendCount()
    {
        return m_friends.Count;
    }

    /// <summary>
    /// Counts the server-side friends whose total level is at least the player's own available
    /// stage count; with the player at 20 and friends at 25, 20 and 10, the result is 2.
    /// </summary>
    public void setCheckRank()
    {
        m_lastCheckRank = 0;
        for (int i = 0; i < m_kiiFriends.Count; i++)
        {
            if (m_kiiFriends[i].m_totalLevel >= GlobalVars.AvailabeStageCount)
            {
                m_lastCheckRank++;
            }
        }
    }

    /// <summary>
    /// Relies on level data attached by onGetFriendsLevelData, so the result is empty for a stage
    /// whose data has not been fetched.
    /// </summary>
    public List<SocialUser> getFriendsInLevel(int level)
    {
        List<SocialUser> friends = new List<SocialUser>();
        foreach (SocialUser su in m_friends.Values)
        {
            if (su.m_levelDict.ContainsKey(level))
            {
                friends.Add(su);
            }
        }
        return friends;
    }



    /// <summary>
    /// Write-only; the value is persisted at once so the constructor can restore it.
    /// </summary>
    public bool SyncHeart
    {
        set
        {
            m_syncHeart = value;
            SaveDataInJson.Instance.SetInt("syncHeart", m_syncHeart ? 1 : 0);
        }
    }

    //购买体力
    public void buyHeart(Action<bool> callback,bool isDiscount)
	{
		// Sends the unspent local gold, the current time and the heart cap to "buy_heart"; the
		// server answers with the new gold, heart count and cap.
		KiiServerCodeEntry entry = Kii.ServerCodeEntry("buy_heart");
		JsonObject obj = new JsonObject();
		obj.Put("user", m_userName);
		AntiCheat localGold = new AntiCheat(0);
		SaveDataInJson.Instance.readAntiCheat ("localGold", localGold, 0);
		obj.Put ("localGold", localGold.RealValue);
		obj.Put ("time", dateToTimeStamp(DateTime.UtcNow).ToString());
        obj.Put("maxHeart", SaveDataInJson.Instance.GetInt("maxHeart"));
		obj.Put ("isDiscount", isDiscount);

        // Marks a heart purchase as pending before the request; syncUser reports this flag as
        // "subHeart", and both a successful purchase and a successful sync delete it.
        SaveDataInJson.Instance.SetInt("buyHeart", 1);
		m_buyHeart = callback;
        KiiServerCodeEntryArgument arg = KiiServerCodeEntryArgument.NewArgument(obj);
		entry.Execute(arg, onBuyHeart);
	}

	/// <summary>
	/// An "err" key or an exception reports false; otherwise the server's heart cap, gold, heart
	/// count and refill time replace the local values.
	/// </summary>
	void onBuyHeart(KiiServerCodeEntry entry, KiiServerCodeEntryArgument arg, KiiServerCodeExecResult result, Exception e)
	{
        if (e == null)
        {
			string value = result.ReturnedValue.GetString("returnedValue");
			Debug.Log("buy heart " + value);
			
			Hashtable ht = (Hashtable)JSON.JsonDecode(value);
			if (ht.ContainsKey("err"))
			{
                Debug.Log("buy heart: " + ht["err"].ToString());
				m_buyHeart(false);
			}
			else
			{
				int maxHeart = (int)ht["maxHeart"];
                SaveDataInJson.Instance.SetInt("maxHeart", maxHeart);
                SaveDataInJson.Instance.SetInt("firstHeart", 1);
                // A stored cap of 0 means the base five hearts, and any other value means six.
                GlobalVars.MaxHeartCount = maxHeart == 0 ? 5 : 6;
                SaveDataInJson.Instance.DeleteKey("buyHeart", "ArkEncodingData");
                GlobalVars.GetHeartTime = timeStampToDate(long.Parse(ht["time"].ToString()));
                SaveDataInJson.Instance.SetString("GetHeartTime", GlobalVars.GetHeartTime.ToString());
				
				//计算真实金币数量
				AntiCheat gold = new AntiCheat(0);
				SaveDataInJson.Instance.saveAntiCheat("localGold", gold);
				gold.RealValue = (int)ht ["gold"];
                SaveDataInJson.Instance.saveAntiCheat("gold", gold);

				GlobalVars.HeartCount = (int)ht["heart"];
                SaveDataInJson.Instance.SetInt("HeartCount", GlobalVars.HeartCount);
                SaveDataInJson.Instance.SaveFile("ArkEncodingData");
                m_buyHeart(true);
				// A completed purchase ends the discount and triggers an immediate data
				// collection.
				UINoMoreHearts.m_isDiscount = false;
                GPDataRefreshCollector.mInstance.CollectGSDataNow();
			}
		}
		else
		{
			Debug.Log("buy heart fail " + e.Message);
			m_buyHeart(false);
		}
	}
	
	//购买金钥匙解锁
	public void buyGoldKey(int level, Action<bool> callback)
	{
		// Sends the stage and the unspent local gold; on success the server's gold and unlocked
		// stage number replace the local ones.
		KiiServerCodeEntry entry = Kii.ServerCodeEntry("buy_gold_key");
		JsonObject obj = new JsonObject();
		obj.Put("user", m_userName);
		AntiCheat localGold = new AntiCheat(0);
		SaveDataInJson.Instance.readAntiCheat ("localGold", localGold, 0);
		obj.Put("level", level);
		obj.Put ("localGold", localGold.RealValue);
		m_buyGoldKey = callback;
		KiiServerCodeEntryArgument arg = KiiServerCodeEntryArgument.NewArgument(obj);
		entry.Execute(arg, onBuyGoldFinish);
	}
	void onBuyGoldFinish(KiiServerCodeEntry entry, KiiServerCodeEntryArgument arg, KiiServerCodeExecResult result, Exception e)
	{
		if (e == null)
		{
			string value = result.ReturnedValue.GetString("returnedValue");
			Debug.Log("buy ket " + value);
			
			Hashtable ht = (Hashtable)JSON.JsonDecode(value);
			if (ht.ContainsKey("err"))
			{
				Debug.Log("buy key: " + ht["err"].ToString());
				m_buyGoldKey(false);
			}
			else
			{
				//计算真实金币数量
				AntiCheat gold = new AntiCheat(0);
				SaveDataInJson.Instance.saveAntiCheat("localGold", gold);
				gold.RealValue = (int)ht ["gold"];
                SaveDataInJson.Instance.saveAntiCheat("gold", gold);
				
				int stageNum = (int)ht ["level"];
                SaveDataInJson.Instance.SetInt("unlockStageNum", stageNum);
				
				m_buyGoldKey(true);
			}
		}
		else
		{
			Debug.Log("buy key fail " + e.Message);
			m_buyGoldKey(false);
		}
	}
	
	//检查道具解锁
	public void checkUnlcokItem(Action<bool> callback)
	{
		// Sends the count of each entry in m_useItems, in that order; the reply's "items" string
		// holds new counts in the same order.
		KiiServerCodeEntry entry = Kii.ServerCodeEntry("check_give_item");
		JsonObject obj = new JsonObject();
		obj.Put("user", m_userName);
		JsonArray ja = new JsonArray();
		for(int i = 0; i < DataManager.Instance.m_useItems.Length; i ++)
		{
			ja.Put(DataManager.Instance.getItemNumber(DataManager.Instance.m_useItems[i]));
		}
		obj.Put("items", ja);
		m_unlockCallback = callback;
		KiiServerCodeEntryArgument arg = KiiServerCodeEntryArgument.NewArgument(obj);
		entry.Execute(arg, onCheckUnlockItem);
	}
	void onCheckUnlockItem(KiiServerCodeEntry entry, KiiServerCodeEntryArgument arg, KiiServerCodeExecResult result, Exception e)
	{
		if (e == null)
		{
			string value = result.ReturnedValue.GetString("returnedValue");
			Debug.Log("unlock " + value);
			
			Hashtable ht = (Hashtable)JSON.JsonDecode(value);
			if (ht.ContainsKey("err"))
			{
				Debug.Log("unlock: " + ht["err"].ToString());
				m_unlockCallback(false);
			}
			else
			{
				if(ht.ContainsKey("items"))
				{
					string str = ht["items"].ToString();
					
					// The counts are '|'-separated and read by position, so the reply must hold at
					// least one number per entry in m_useItems.
					string[] nums = str.Split('|');
					AntiCheat itemCheat = new AntiCheat(0);
					for(int i = 0; i < DataManager.Instance.m_useItems.Length; i ++)
					{
						//计算真实数量
						itemCheat.RealValue = Convert.ToInt32(nums[i]);
                        SaveDataInJson.Instance.saveAntiCheat("item_" + DataManager.Instance.m_useItems[i], itemCheat);
					}
					m_unlockCallback(true);
				}
				else
				{
					// A reply with neither "err" nor "items" is also reported as a failure.
					m_unlockCallback(false);
				}
			}
		}
		else
		{
			Debug.Log("unlock fail " + e.Message);
			m_unlockCallback(false);
		}
	}
	
    //同步用户
    public void updateUser(bool silent = false)
    {
        // Runs a lone syncUser under the id "update"; unless silent, the loading tip is shown and
        // onSyncUser hides it.
        m_currentLoginAction = LoginAction.login;

        if (!silent && (UITip.Instance != null))
        {
            UITip.Instance.showLoad();
            m_hideLoadAfterSync = true;
        }
        m_isSubHeart = true;
        clearOp();
        addOp(syncUser);
        beginSyn("update");
    }
	
    
	//开始购买
	public void startBuy(string item, int num, Action<bool> callback,int extra = 0,bool needDiscount = false)
	{
		// Sends the item id, the number wanted, the pending change and the older owned count so
		// the server can reconcile them, together with unspent local gold and discount data.
		KiiServerCodeEntry entry = Kii.ServerCodeEntry("buy_item");
		JsonObject obj = new JsonObject();

		obj.Put("user", m_userName);
		AntiCheat localGold = new AntiCheat(0);
		SaveDataInJson.Instance.readAntiCheat ("localGold", localGold, 0);
		obj.Put("num", num);
		obj.Put("id", item);

		obj.Put ("version",GlobalVars.m_VersionNum);
		obj.Put ("change", DataManager.Instance.getItemChange(item));
		obj.Put("own", DataManager.Instance.getItemOldNumber(item));

		obj.Put ("localGold", localGold.RealValue);
		
		obj.Put ("extra", extra);
		obj.Put ("needDiscount",needDiscount);
		m_buyCallback = callback;
        KiiServerCodeEntryArgument arg = KiiServerCodeEntryArgument.NewArgument(obj);
		entry.Execute(arg, onBuyFinish);
	}
	
	void onBuyFinish(KiiServerCodeEntry entry, KiiServerCodeEntryArgument arg, KiiServerCodeExecResult result, Exception e)
	{
		if (e == null)
		{
			string value = result.ReturnedValue.GetString("returnedValue");
			Debug.Log("buy " + value);
			
			Hashtable ht = (Hashtable)JSON.JsonDecode(value);
			if (ht.ContainsKey("err"))
			{
				Debug.Log("buy: " + ht["err"].ToString());
				m_buyCallback(false);
			}
			else
			{
				// Local gold is zeroed before the server's gold total is saved, as in onBuyHeart.
				AntiCheat cheat = new AntiCheat(0);
				SaveDataInJson.Instance.saveAntiCheat("localGold", cheat);

                SaveDataInJson.Instance.SetInt("firstPlus5", (int)ht["firstPlus5"]);

                cheat.RealValue = (int)ht["gold"];

                SaveDataInJson.Instance.saveAntiCheat("gold", cheat);
				// The reply names the item by its index into m_useItems and gives the new owned
				// count; the item's pending change is cleared because the server has now counted
				// it.
				int item = (int)ht["item"];
				cheat.RealValue = (int)ht["num"];
                SaveDataInJson.Instance.saveAntiCheat("item_" + DataManager.Instance.m_useItems[item], cheat);
				
				DataManager.Instance.clearItemChange(DataManager.Instance.m_useItems[item]);
				
				m_buyCallback(true);
			}
		}
		else
		{
			Debug.Log("buy fail " + e.Message);
            m_buyCallback(false);
		}
	}

    //自动登录的同步
    public void autoSyncUser()
    {
        m_currentLoginAction = LoginAction.login;
    }

    /// <summary>
    /// Each call gets a new id, so a slow reply to an earlier call is ignored by onSyncUser.
    /// IsInSyncUser stays true until a reply or stopSyncUser.
    /// </summary>
    public void syncUser()
    {
        m_isStopSync = false;
        m_syncCount++;
        Debug.Log("old: " + m_oldName + "  new:" + m_userName + " action:" + m_currentLoginAction);
        KiiServerCodeEntry entry = Kii.ServerCodeEntry("sync_user_new");
        JsonObject obj = new JsonObject();
        obj.Put("action", m_currentLoginAction.ToString());
        obj.Put("subHeart", SaveDataInJson.Instance.HasKeyInt("buyHeart"));
        obj.Put("id", m_syncCount);
        addSyncData(obj);
        m_isSubHeart = false;
        KiiServerCodeEntryArgument arg = KiiServerCodeEntryArgument.NewArgument(obj);
        IsInSyncUser = true;
        entry.Execute(arg, onSyncUser);
    }

    /// <summary>
    /// Halts the queue and hides the loader; m_isStopSync makes the pending reply be dropped, and
    /// raising m_syncCount makes its id stale as well.
    /// </summary>
    public void stopSyncUser()
    {
        stop();
        if (!UITip.Instance.IsFinishLoad)
        {
            UITip.Instance.hideLoad(false);
        }
        m_isStopSync = true;
        IsInSyncUser = false;
        m_syncCount++;
    }
	
    /// <summary>
    /// Compares ServerTime with the device clock and fails when they differ by more than 30
    /// minutes; a clock 45 minutes off gives about 2700 seconds and returns false.
    /// </summary>
    public bool checkLocalTime()
    {
        if (!IsKiiLogin)
        {
            return true;
        }

        TimeSpan dtdis = ServerTime - DateTime.UtcNow;
        double t = dtdis.TotalSeconds;
        //如果时间差超过30分钟
        if (t < -30 * 60  || t > 30 * 60)
        {
            int i =0;
            // "cheatN" is raised only when the previous check passed, so a run of failed checks
            // counts once; the next passing check resets "isCheat" to 0.
            if (PlayerPrefs.HasKey("isCheat"))
            {
                i = PlayerPrefs.GetInt("isCheat");
            }
            if (i == 0)
            {
                SaveDataInJson.Instance.SetInt("cheatN", SaveDataInJson.Instance.GetInt("cheatN") + 1);
            }
            PlayerPrefs.SetInt("isCheat", 1);
            return false;
        }
        else
        {
            PlayerPrefs.SetInt("isCheat", 0);
        }
        return true;
    }

    /// <summary>
    /// An error reply records m_error, restores the old name after a failed change, advances the
    /// queue and returns. A stopped or stale reply returns without advancing. A logout reply resets
    /// the name to the device ID, and any other reply is applied to local data.
    /// </summary>
    void onSyncUser(KiiServerCodeEntry entry, KiiServerCodeEntryArgument arg, KiiServerCodeExecResult result, Exception e)
    {
        IsInSyncUser = false;
        if (e == null)
        {
            string value = result.ReturnedValue.GetString("returnedValue");
			
			Debug.Log("login " + value);
            Hashtable ht = (Hashtable)JSON.JsonDecode(value);
            if (ht.ContainsKey("err"))
            {
                // moveNext is called in this branch before returning, so the common end of the
                // method is not reached.
                m_error = ht["err"].ToString();
                if (m_currentLoginAction == LoginAction.change)
                {
                    m_userName = m_oldName;
                }
                moveNext();
                if (m_hideLoadAfterSync)
                {
                    m_hideLoadAfterSync = false;
                    if (UITip.Instance != null)
                    {
                        UITip.Instance.hideLoad(false);
                    }
                }
                return;
            }
            // A stopped sync discards the reply and zeroes local gold, and does not advance the
            // queue.
            if (m_isStopSync)
            {
                Debug.Log("sync is stoped");
                m_isStopSync = false;
                AntiCheat localGold = new AntiCheat(0);
                SaveDataInJson.Instance.saveAntiCheat("localGold", localGold);
                return;
            }
            else
            {
                // The reply echoes the "id" sent by syncUser; a mismatch means a newer sync was
                // started, so this reply is ignored without advancing.
                if (m_syncCount != (int)ht["id"])
                {
                    return;
                }
                m_deleteAccount = false;
                SaveDataInJson.Instance.DeleteKey("buyHeart", "ArkEncodingData");
                IsChangeDevice = false;
                // A device conflict reply is applied no further than setting the error and
                // IsChangeDevice.
                if (ht.ContainsKey("dev_error"))
                {
                    IsChangeDevice = true;
                    m_error = "change device";
                }
                else if (ht["action"].ToString() != LoginAction.logout.ToString())
                {
                    m_isKiiLogin = true;
                    // The server time and the real time of its arrival are recorded together so
                    // ServerTime can extrapolate from them.
                    m_syncStartTime = Time.realtimeSinceStartup;
                    long syncStamp = long.Parse(ht["time"].ToString());
                    m_syncTime = timeStampToDate(syncStamp);
					// The server's stage is unlocked in game after a change of player, after a
					// bind to a different account, or whenever the server's level is ahead of the
					// local one.
					if(ht["action"].ToString() == LoginAction.change.ToString())
					{
						//切换玩家后直接解锁关卡
                        GPDataRefreshCollector.mInstance.unlockInGameStage((int)ht["level"]);
					}
					else if(ht["action"].ToString() == LoginAction.bind.ToString()
                        && UserName != m_oldName)
                    {
                        GPDataRefreshCollector.mInstance.unlockInGameStage((int)ht["level"]);
                    }
                    else if (GlobalVars.AvailabeStageCount < (int)ht["level"])
                    {
                        GPDataRefreshCollector.mInstance.unlockInGameStage((int)ht["level"]);
                    }
                    // Once the server data is applied, pending item changes and local gold are
                    // cleared because the server has taken them into account.
                    syncLocalData(ht);
                    DataManager.Instance.clearAllItemChange();
                    AntiCheat localGold = new AntiCheat(0);
                    SaveDataInJson.Instance.saveAntiCheat("localGold", localGold);
                    UICloudsDropItems.checkEveryDayGoldCloud();
                    SkillManager.Singleton.InitSkillStatusArray();
					NeedShowLocalTimeAlert = false;
                    // A sync from another device shows the bind window; the clock check runs only
                    // when the device matches, and outside the login screen it is deferred through
                    // NeedShowLocalTimeAlert.
                    if (ht["device"].ToString() != GlobalVars.GetDeviceID())
                    {
                        if (UIFacebookBind.Instance != null)
                        {
                            UIFacebookBind.Instance.show();
                        }
                    }
                    else if (!checkLocalTime())
                    {
                        if (GlobalVars.CurAppFlow == TAppFlow.LoginStart)
                        {
                            UICheckTime.Instance.show();
                        }
                        else
                        {
                            NeedShowLocalTimeAlert = true;
                        }
                    }

                    if (ht["action"].ToString() == LoginAction.bind.ToString())
                    {
                        // A bind whose reply lacks "exists", or has it false, marks the device-ID
                        // account for deletion by the deleteUser step.
                        if (!ht.Contains("exists") || !(bool)ht["exists"])
                        {
                            m_deleteAccount = true;
                        }
                    }
					// Both save files are written after the reply is applied.
					SaveDataInJson.Instance.SaveFile("ArkEncodingData");
					SaveDataInJson.Instance.SaveFile("ArkEncodingIntArrayData");
                }
                else
                {
                    m_isKiiLogin = false;
                    IsFullLogin = false;
                    m_userName = GlobalVars.GetDeviceID();
                }
            }
        }
        else
        {
			Debug.Log(e.Message);
            m_error =  e.Message;
        }

        // The loading tip is hidden as successful only when no exception occurred.
        if (m_hideLoadAfterSync)
        {
            m_hideLoadAfterSync = false;
            if (UITip.Instance != null)
            {
                UITip.Instance.hideLoad(e == null);
            }
        }

        moveNext();
    }

    /// <summary>
    /// Fills the sync request with the full local snapshot: version, device, user and old user,
    /// stage progress, hearts, gold, items, skills, stage results, achievements and a set of
    /// PlayerPrefs values.
    /// </summary>
    void addSyncData(JsonObject obj)
    {
        obj.Put("version", GlobalVars.m_VersionNum);
        obj.Put("firstCharge", SaveDataInJson.Instance.GetInt("firstCharge"));
		obj.Put("firstPlus5", SaveDataInJson.Instance.GetInt("firstPlus5"));
        obj.Put("firstHeart", SaveDataInJson.Instance.GetInt("firstHeart"));
        obj.Put("device", GlobalVars.GetDeviceID());
        obj.Put("user", m_userName);
        obj.Put("oldUser", m_oldName);
        obj.Put("cLevel", GlobalVars.HeadStagePos);
        obj.Put("level", GlobalVars.AvailabeStageCount);
        obj.Put("heart", GlobalVars.HeartCount);
        obj.Put("ftue", GlobalVars.StageFTUEFinished);
        obj.Put("maxHeart", SaveDataInJson.Instance.GetInt("maxHeart"));
        long heartTime = dateToTimeStamp(GlobalVars.GetHeartTime);
        obj.Put("heartTime", heartTime.ToString());
		obj.Put("skillFtue", SaveDataInJson.Instance.GetInt("skill_toturial"));
		obj.Put("unlockStage", SaveDataInJson.Instance.GetInt("unlockStageNum"));

        obj.Put("exp", GlobalVars.m_Player.m_TotalExp);
        obj.Put("moon", GlobalVars.m_Player.m_MoonScrap.RealValue);

        //金币数量
        obj.Put("gold", DataManager.Instance.Gold);

        // Unspent local gold is sent next to the saved gold so the server can add it in.
        AntiCheat localGold = new AntiCheat(0);
        SaveDataInJson.Instance.readAntiCheat("localGold", localGold, 0);
        obj.Put("localGold", localGold.RealValue);
        obj.Put("cheatN", SaveDataInJson.Instance.GetInt("cheatN"));
        localGold.RealValue = 0;

        //武器解锁
        JsonArray jarr = new JsonArray();
        // "items" carries the older owned counts and "itemNums" the pending changes, each in
        // m_useItems order.
        for (int i = 0; i < DataManager.Instance.m_useItems.Length; i++)
        {
			
			int ownNum = DataManager.Instance.getItemOldNumber(DataManager.Instance.m_useItems[i]);
			jarr.Put(ownNum);
			
        }

        obj.Put("items", jarr);
		
		jarr = new JsonArray();
		for (int i = 0; i < DataManager.Instance.m_useItems.Length; i++)
		{
			int changeNum = DataManager.Instance.getItemChange(DataManager.Instance.m_useItems[i]);
			jarr.Put(changeNum);
		}	
		
		obj.Put ("itemNums", jarr);
		
		
        // Each slot value is followed by '|', so slots 2, 0 and 5 give "2|0|5|".
        string slot = string.Empty;
        for (int i = 0; i < GlobalVars.m_Player.m_SkillSlot.Length; i++)
        {
            slot += (int)GlobalVars.m_Player.m_SkillSlot[i] + "|";
        }
        obj.Put("slot", slot);

        //计算分数星星
        JsonArray skillLevels = new JsonArray();
		// Copies of the stage arrays are trimmed to the first AvailabeStageCount entries; with 3
		// available stages and 100-entry arrays, RemoveRange(3, 97) leaves three. The count must
		// not exceed the array length.
		var sstar_list = new System.Collections.Generic.List<int>(GlobalVars.StageStarArray);
		var scres_list = new System.Collections.Generic.List<int>(GlobalVars.StageScoreArray);
		var sfail_list = new System.Collections.Generic.List<int>(GlobalVars.StageFailedArray);
		int tmp_len = GlobalVars.AvailabeStageCount;
		sstar_list.RemoveRange(tmp_len, sstar_list.Count - tmp_len);
		scres_list.RemoveRange(tmp_len, scres_list.Count - tmp_len);
		sfail_list.RemoveRange(tmp_len, sfail_list.Count - tmp_len);
        // The first ten skill levels are sent; syncLocalData reads ten back.
        for (int i = 0; i < 10; i++)
        {
            skillLevels.Put(SkillManager.m_Skills[i].m_curLevel);
        }

        JsonArray jarr2 = new JsonArray();
		for(int i = 0; i < scres_list.Count; i ++)
        {
			jarr2.Put(scres_list[i]);
        }
        obj.Put("scores", jarr2);
        jarr2 = new JsonArray();
		for(int i = 0; i < sstar_list.Count; i ++)
        {
			jarr2.Put(sstar_list[i]);
        }
        obj.Put("stars", jarr2);
        jarr2 = new JsonArray();
		for(int i = 0; i < sfail_list.Count; i ++)
        {
			jarr2.Put(sfail_list[i]);
        }
        obj.Put("fails", jarr2);

        obj.Put("skill", skillLevels);

        obj.Put("cloudNum", GlobalVars.CloudCollectNum);

        //成就系列
        JsonArray ja = new JsonArray();
        for (int i = 0; i < m_archiveLevel.Length; i++)
        {
            ja.Put(m_archiveLevel[i]);
        }
        obj.Put("archive", ja);
        // The login time is sent only once one is known from a sync or an achievement update.
        if (!string.IsNullOrEmpty(m_loginTime))
        {
            obj.Put("loginTime", m_loginTime);
        }

        if (SaveDataInJson.Instance.HasKeyInt("EveryDayGoldCloud"))
        {
            obj.Put("cloudTime", SaveDataInJson.Instance.GetString("EveryDayGoldCloud"));
        }
		
		//保存喜报启动时间
		obj.Put("LMNFx", PlayerPrefs.GetFloat ("LMNFx").ToString());
		obj.Put("LMNEFx", PlayerPrefs.GetString ("LMNEFx"));
		obj.Put("LMNFT", PlayerPrefs.GetString ("LMNFT"));
		obj.Put ("LMNPT", PlayerPrefs.GetString ("LMNPT"));
		obj.Put("IsFirstPlay", PlayerPrefs.GetInt("IsFirstPlay"));
		obj.Put("FLog", PlayerPrefs.GetString("FLog"));
		obj.Put("FBCount", PlayerPrefs.GetInt("FBCount"));


        //喜报系列，保存已解锁关卡的红点
        obj.Put("unlockLevelInGame", SaveDataInJson.Instance.GetInt("unlockLevelInGame"));
        obj.Put("unlockLevel", SaveDataInJson.Instance.GetInt("unlockLevel"));
        obj.Put("now", dateToTimeStamp(DateTime.UtcNow));
    }

    /// <summary>
    /// Joins the numbers with the separator and removes the trailing one; [1, 2, 3] with "|" gives
    /// "1|2|3", and an empty list gives "".
    /// </summary>
    string join(string ch, List<int> list)
    {
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < list.Count; i++)
        {
            sb.Append(list[i] + ch);
        }
        if (sb.Length > 0)
        {
            sb.Remove(sb.Length - ch.Length, ch.Length);
        }
        return sb.ToString();
    }

    void clearArray(int[] array)
    {
        for (int i = 0; i < array.Length; i++)
        {
            array[i] = 0;
        }
    }

    /// <summary>
    /// Adds one heart per full refill interval since dt; 1500 seconds with a 600-second interval
    /// adds 2. A dt in the future returns old unchanged, and no cap is applied.
    /// </summary>
    int getExceptHeartCount(System.DateTime dt, int old)
    {
        
        float t = (float)(DateTime.UtcNow - dt).TotalSeconds;
        if (t <= 0)
        {
            return old;
        }
        int n = (int)(t / CapsConfig.Instance.GetHeartInterval);
        return old + n;
    }



	/// <summary>
	/// Overwrites local progress with the server's reply. Counters that only grow, such as unlocked
	/// stage number, moon scrap, experience and live skill levels, keep the larger of the local and
	/// server values.
	/// </summary>
	public void syncLocalData(Hashtable ht)
	{
		for(int i = 0; i < m_archiveLevel.Length; i ++)
		{
			m_archiveLevel[i] = (int)ht["archive" + i];
		}
		
		// The login achievement counts as claimed only when the stored login time falls on the
		// same UTC day and year as ServerTime; a time from the day before sets it to 0.
		if (ht.Contains ("loginTime")) {
			m_loginTime = ht ["loginTime"].ToString ();
			
			long loginStamp = long.Parse (m_loginTime);
			System.DateTime loginDate = timeStampToDate (loginStamp);
			if (loginDate.Year != ServerTime.Year || loginDate.DayOfYear != ServerTime.DayOfYear) {
				m_archiveLevel [3] = 0;
			} else {
				m_archiveLevel [3] = 1;
			}
		} else {
			m_archiveLevel [3] = 0;
		}
		
		int maxHeart = (int)ht["maxHeart"];
        SaveDataInJson.Instance.SetInt("maxHeart", maxHeart);
        GlobalVars.MaxHeartCount = maxHeart == 0 ? 5 : 6;

        GlobalVars.AvailabeStageCount = (int)ht["level"];
        SaveDataInJson.Instance.SetInt("StageAvailableCount", GlobalVars.AvailabeStageCount);

         //设置首次充值1元礼包购买状态
		SaveDataInJson.Instance.SetInt("firstCharge", (int)ht["firstCharge"]);

        GlobalVars.HeadStagePos = (int)ht ["cLevel"];
        SaveDataInJson.Instance.SetInt("HeadStagePos", GlobalVars.HeadStagePos);

        GlobalVars.StageFTUEFinished = (int)ht ["ftue"];
        SaveDataInJson.Instance.SetInt("StageFTUEFinished", GlobalVars.StageFTUEFinished);

        // The server's gold is saved after the cloud count, from the same object that later
        // carries item counts.
        AntiCheat cheat = new AntiCheat(0);
        cheat.RealValue = (int)ht ["gold"];

		GlobalVars.CloudCollectNum = (int)ht["cloudNum"];
        SaveDataInJson.Instance.SetInt("CollectGoldCloudNum", GlobalVars.CloudCollectNum);

        SaveDataInJson.Instance.saveAntiCheat("gold", cheat);

		if(ht.ContainsKey("cheatN"))
        {
            SaveDataInJson.Instance.SetInt("cheatN", (int)ht["cheatN"]);
		}

        //解锁武器解析
        string[] strArray = ht["items"].ToString().Split('|');
        for (int i = 0; i < strArray.Length; i++)
        {
            //计算真实数量
            cheat.RealValue = int.Parse(strArray[i]);
            SaveDataInJson.Instance.saveAntiCheat("item_" + DataManager.Instance.m_useItems[i], cheat);

        }
		
        GlobalVars.HeartCount = (int)ht["heart"];
		
        SaveDataInJson.Instance.SetInt("unlockLevel", (int)ht["unlockLevel"]);
        SaveDataInJson.Instance.SetInt("unlockLevelInGame", (int)ht["unlockLevelInGame"]);

        // The refill time arrives as a millisecond timestamp and is stored as a date string.
        long time = long.Parse(ht["heartTime"].ToString());
        GlobalVars.GetHeartTime = timeStampToDate(time);
        
        SaveDataInJson.Instance.SetString("GetHeartTime", GlobalVars.GetHeartTime.ToString());

		// Taking the larger value keeps a key unlocked locally from being undone by an older
		// server record.
		SaveDataInJson.Instance.SetInt("unlockStageNum", Mathf.Max(SaveDataInJson.Instance.GetInt("unlockStageNum"), (int)ht["unlockStage"]));

		//小月票数量
        SaveDataInJson.Instance.readAntiCheat("PlayerMoonScrap", cheat, 0);
        GlobalVars.m_Player.m_MoonScrap.RealValue = Mathf.Max(cheat.RealValue, (int)ht["moon"]);
        SaveDataInJson.Instance.saveAntiCheat("PlayerMoonScrap", GlobalVars.m_Player.m_MoonScrap);

		//角色经验及等级
        GlobalVars.m_Player.m_TotalExp = Mathf.Max(SaveDataInJson.Instance.GetInt("PlayerTotalExp"), (int)ht["exp"]);
        SaveDataInJson.Instance.SetInt("PlayerTotalExp", GlobalVars.m_Player.m_TotalExp);
		PlayerLvlDataManager.Singleton.CalcPlayerLevel (GlobalVars.m_Player.m_TotalExp);
		
        //skilltoturial
		SaveDataInJson.Instance.SetInt("skill_toturial", (int)ht["skillFtue"]);


        // An empty "scores" string leaves the stage arrays as they are. Otherwise server values
        // fill the first entries and the rest are zeroed, and "stars" and "fails" need at least as
        // many entries as "scores".
        if (!string.IsNullOrEmpty(ht["scores"].ToString()))
        {
            //分数星星解锁
            string[] scores = ht["scores"].ToString().Split('|');
            string[] stars = ht["stars"].ToString().Split('|');
            string[] fails = ht["fails"].ToString().Split('|');
            int i = 0;
            for (; i < scores.Length; i++)
            {
                GlobalVars.StageStarArray[i] = int.Parse(stars[i]);
                GlobalVars.StageScoreArray[i] = int.Parse(scores[i]);
                GlobalVars.StageFailedArray[i] = int.Parse(fails[i]);
            }
            for (; i < GlobalVars.StageStarArray.Length; i++)
            {
                GlobalVars.StageStarArray[i] = 0;
                GlobalVars.StageScoreArray[i] = 0;
                GlobalVars.StageFailedArray[i] = 0;
            }
        }
		
		SaveDataInJson.Instance.SetIntArray("StageStars", GlobalVars.StageStarArray);
		SaveDataInJson.Instance.SetIntArray("StageScores", GlobalVars.StageScoreArray);
		SaveDataInJson.Instance.SetIntArray("StageFailed", GlobalVars.StageFailedArray);

        // Live skill levels keep the higher of local and server, while the saved array holds the
        // server's levels.
        int[] skillArray = new int[10];
        string[] skills = ht["skill"].ToString().Split('|');
        for (int i = 0; i < 10; i++)
        {
            int level = int.Parse(skills[i]);
            SkillManager.m_Skills[i].m_curLevel = Mathf.Max(SkillManager.m_Skills[i].m_curLevel, level);
            skillArray[i] = level;
        }
        SaveDataInJson.Instance.SetIntArray("SkillsData", skillArray);
        int[] skillSlot = new int[3];
        // The slot string ends with '|', giving one extra empty part; the loop stops at the slot
        // count, so that part is never parsed.
        skills = ht["slot"].ToString().Split('|');
        for (int i = 0; i < GlobalVars.m_Player.m_SkillSlot.Length; i++)
        {
            GlobalVars.m_Player.m_SkillSlot[i] = (SkillType)int.Parse(skills[i]);
            skillSlot[i] = int.Parse(skills[i]);
        }


        SaveDataInJson.Instance.SetIntArray("SkillSlot", skillSlot);

    }

    //插入到list
    void insertToList(List<int> l, int index, int v)
    {
        if (index >= l.Count)
        {
            int[] ar = new int[index - l.Count + 1];
            l.AddRange(ar);
            l[index] = v;
        }
        else
        {
            l[index] = Mathf.Max(v, l[index]);
        }
    }

    /// <summary>
    /// Deletes the device-ID account only when a bind marked it; the queue advances without
    /// waiting, and the reply is only logged.
    /// </summary>
    void deleteUser()
    {
        if (m_deleteAccount)
        {
            KiiServerCodeEntry entry = Kii.ServerCodeEntry("delete_user");
            JsonObject obj = new JsonObject();
            obj.Put("user", GlobalVars.GetDeviceID());
            KiiServerCodeEntryArgument arg = KiiServerCodeEntryArgument.NewArgument(obj);
            entry.Execute(arg, onDeleteUser);
        }
        moveNext();
    }

    void onDeleteUser(KiiServerCodeEntry entry, KiiServerCodeEntryArgument arg, KiiServerCodeExecResult result, Exception e)
    {
        if (e != null)
        {
			Debug.Log("delete wrong");
        }
        else
        {
            string value = result.ReturnedValue.GetString("returnedValue");
			Debug.Log("delete user: " + value);
        }
    }

    /// <summary>
    /// The platform login reports back through onLoginSocial, which advances the queue whether or
    /// not it worked.
    /// </summary>
    void loginSocial()
    {
        m_isLoginingSocial = true;
        SocialManager.Instance.CurrentPlatform.Login(onLoginSocial);
    }

    void onLoginSocial()
    {
        if (!SocialManager.Instance.CurrentPlatform.IsLogin)
        {
            m_error = "not login";
        }
        else
        {
            // Recording "socialSuccess" makes the next autoLogin queue the social steps.
            m_updateItemChange = false;
            IsAutoLoginSocial = true;
            SaveDataInJson.Instance.SetInt("socialSuccess", 1);
        }
        moveNext();
    }

    void getSocialFriends()
    {
        SocialManager.Instance.CurrentPlatform.getFriends(onGetSocialFriends);
    }

    /// <summary>
    /// The map is rebuilt from the platform's list keyed by user id; a null list sets an error and
    /// leaves the map empty.
    /// </summary>
    void onGetSocialFriends()
    {
        m_friends.Clear();
        if (SocialManager.Instance.CurrentPlatform.Friends == null)
        {
            m_error = "friends wrong";
        }
        else
        {
            for (int i = 0; i < SocialManager.Instance.CurrentPlatform.Friends.Count; i++)
            {
                SocialUser su = SocialManager.Instance.CurrentPlatform.Friends[i];
                m_friends[su.Id] = su;
            }
        }
        
        moveNext();
    }

    /// <summary>
    /// Orders friends by total level, highest first.
    /// </summary>
    int sortFriend(FriendData d1, FriendData d2)
    {
        return d2.m_totalLevel - d1.m_totalLevel;
    }

    /// <summary>
    /// Redeems a code on the server. An "err" key maps to CodeNotExist and "used" to
    /// CodeHasBeenUsed; otherwise the reward is parsed, handed to the callback, and only then
    /// marked finished with a second request whose reply is not handled.
    /// </summary>
    public void getRewardCode(string code, Action<RewardState, CloudReward> callback)
    {
        m_rewardCallback = callback;
        KiiServerCodeEntry entry = Kii.ServerCodeEntry("reward_code");
        JsonObject obj = new JsonObject();
        obj.Put("reward", code);
        obj.Put("user", m_userName);
        KiiServerCodeEntryArgument arg = KiiServerCodeEntryArgument.NewArgument(obj);
        entry.Execute(arg, onGetReward);
    }

    void onGetReward(KiiServerCodeEntry entry, KiiServerCodeEntryArgument arg, KiiServerCodeExecResult result, Exception e)
    {
        if (e == null)
        {
            string value = result.ReturnedValue.GetString("returnedValue");
            Debug.Log("get reward " + value);
            Hashtable ht = (Hashtable)JSON.JsonDecode(value);
            if (ht.ContainsKey("err"))
            {
                m_rewardCallback(RewardState.CodeNotExist, null);
            }
            else if (ht.ContainsKey("used"))
            {
                m_rewardCallback(RewardState.CodeHasBeenUsed, null);
            }
            else
            {
                CloudReward cr = new CloudReward();
                cr.RewardCode = ht["RewardCode"].ToString();
                // The reward type arrives as a number and is cast to the enum.
                cr.RewardTypeValue = (RewardType)Convert.ToInt32(ht["RewardType"]);
                cr.Name = ht["Name"].ToString();
                cr.Value1 = ht["Value1"].ToString();
                cr.Value2 = ht["Value2"].ToString();
                cr.StartTime = Convert.ToDateTime(ht["StartTime"]);
                cr.EndTime = Convert.ToDateTime(ht["EndTime"]);
                m_rewardCallback(RewardState.GetRewardSuccess, cr);
                entry = Kii.ServerCodeEntry("finish_reward");
                JsonObject obj = new JsonObject();
                obj.Put("reward", cr.RewardCode);
                obj.Put("user", m_userName);
                arg = KiiServerCodeEntryArgument.NewArgument(obj);
                entry.Execute(arg, null);
            }
        }
        else
        {
			Debug.Log("get reward wrong");
            m_rewardCallback(RewardState.CodeNotExist, null);
        }
    }

    /// <summary>
    /// Sends the social friend ids; the reply lists the friends known to the server, with their
    /// total and current level.
    /// </summary>
    void getFriends()
    {
		Debug.Log("call get friend");
        KiiServerCodeEntry entry = Kii.ServerCodeEntry("get_friends");
        JsonObject obj = new JsonObject();
        JsonArray jarr = new JsonArray();
        foreach (string id in m_friends.Keys)
        {
            jarr.Put(id);
        }
        obj.Put("ids", jarr);
        KiiServerCodeEntryArgument arg = KiiServerCodeEntryArgument.NewArgument(obj);
        entry.Execute(arg, onGetFriends);
    }

    void onGetFriends(KiiServerCodeEntry entry, KiiServerCodeEntryArgument arg, KiiServerCodeExecResult result, Exception e)
    {
        if (e == null)
        {
            string value = result.ReturnedValue.GetString("returnedValue");
			Debug.Log("get friend " + value);
            Hashtable ht = (Hashtable)JSON.JsonDecode(value);
            if (ht.ContainsKey("err"))
            {
                m_error = "get frientd: " + ht["err"].ToString();
                moveNext();
                return;
            }
            ArrayList al = (ArrayList)ht["list"];
            m_kiiFriends.Clear();
            for (int i = 0; i < al.Count; i++)
            {
                Hashtable ht2 = (Hashtable)al[i];
                FriendData fd = new FriendData();
                fd.m_userId = ht2["id"].ToString();
                fd.m_totalLevel = (int)ht2["level"];
                fd.m_currentLevel = (int)ht2["cLevel"];
                m_kiiFriends.Add(fd);

            }
            // Friends are stored sorted by total level, highest first, and a successful load
            // completes the full login.
            m_kiiFriends.Sort(sortFriend);
            IsFullLogin = true;
            GlobalVars.FaceBookLogin = 1;
        }
        else
        {
            m_error = "get friend fail";
        }
        moveNext();
    }

    /// <summary>
    /// Drops the friend-data callback and every icon callback held by the platform and the cached
    /// friends.
    /// </summary>
    public void clearWhenUnloadScene()
    {
        m_friendsDataCallback = null;

        SocialManager.Instance.CurrentPlatform.clearIconCallback();
        foreach(SocialUser su in m_friends.Values)
        {
            su.clearCallback();
        }
    }

    /// <summary>
    /// With no server-side friends, the callback runs at once. The server's stage index is one
    /// lower than the level, so level 5 is sent as stage 4.
    /// </summary>
    public void getFriendsLevelData(int level, Action callback)
    {
        if (m_kiiFriends.Count <= 0)
        {
            callback();
            return;
        }
        m_friendsDataCallback = callback;
        m_curretnFriendLevel = level;
        KiiServerCodeEntry entry = Kii.ServerCodeEntry("get_friend_level");
        JsonObject obj = new JsonObject();
        JsonArray jarr = new JsonArray();
        for (int i = 0; i < m_kiiFriends.Count; i++)
        {
            jarr.Put(m_kiiFriends[i].m_userId);
        }
        obj.Put("users", jarr);
        obj.Put("stage", level - 1);
        KiiServerCodeEntryArgument arg = KiiServerCodeEntryArgument.NewArgument(obj);
        entry.Execute(arg, onGetFriendsLevelData);
    }

    /// <summary>
    /// Each entry is attached to its social friend when one is known, and entries for the requested
    /// level are also added to m_friendsLevel; the callback runs on success, error reply and
    /// exception alike.
    /// </summary>
    void onGetFriendsLevelData(KiiServerCodeEntry entry, KiiServerCodeEntryArgument arg, KiiServerCodeExecResult result, Exception e)
    {
        if (e == null)
        {
            string value = result.ReturnedValue.GetString("returnedValue");
			Debug.Log("get friend level  " + value);
            Hashtable ht = (Hashtable)JSON.JsonDecode(value);
            if (ht.ContainsKey("err"))
            {
                m_error = "get frientd: " + ht["err"].ToString();
                if (m_friendsDataCallback != null)
                {
                    m_friendsDataCallback();
                }
                return;
            }
            ArrayList al = (ArrayList)ht["list"];
            for (int i = 0; i < al.Count; i++)
            {
                Hashtable ht2 = (Hashtable)al[i];
                FriendLevelData fld = new FriendLevelData();
                SocialUser su = null;
                m_friends.TryGetValue(ht2["user"].ToString(), out su);
                fld.m_score = (int)ht2["score"];
                fld.m_star = (int)ht2["star"];
                fld.m_id = ht2["user"].ToString();
                int level = (int)ht2["level"];
                if (level == m_curretnFriendLevel)
                {
                    m_friendsLevel.Add(fld);
                }
                if (su != null)
                {
                    su.addLevelData(level, fld);
                }
            }
            // The level is recorded as fetched and the rank count is recomputed from the friend
            // totals.
            m_savedFriendLevel.Add(m_curretnFriendLevel);
            setCheckRank();
        }
        else 
        {
			Debug.Log("get friend level wrong " + e.Message);
            // An exception forgets the requested level, while an error reply keeps it.
            m_curretnFriendLevel = -1;
        }
        if (m_friendsDataCallback != null)
        {
            m_friendsDataCallback();
        }
    }


    /// <summary>
    /// Deletes the account with a blocking request, then wipes all local saves and PlayerPrefs
    /// whatever the reply was; the app quits only when the reply contains "success".
    /// </summary>
    public void clearAccount()
    {
        KiiServerCodeEntry entry = Kii.ServerCodeEntry("delete_user");
        JsonObject obj = new JsonObject();
        obj.Put("user", m_userName);
        KiiServerCodeEntryArgument arg = KiiServerCodeEntryArgument.NewArgument(obj);
        KiiServerCodeExecResult r = entry.Execute(arg);
        Debug.Log(r.ReturnedValue);

        SaveDataInJson.Instance.clearData();
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
        SaveDataInJson.Instance.SaveFile("ArkEncodingData");
        SaveDataInJson.Instance.SaveFile("ArkEncodingIntArrayData");
        if (r.ReturnedValue.Has("success"))
        {
            Application.Quit();
        }
    }

    public void getUser()
    {
        SocialManager.Instance.CurrentPlatform.getUser(onGetUser);
    }

    /// <summary>
    /// Takes the display name from the platform, then advances the queue.
    /// </summary>
    void onGetUser()
    {
        m_displayName = SocialManager.Instance.CurrentPlatform.UserName;
        moveNext();
    }

    /// <summary>
    /// An empty list returns without calling back. The ids are marked as asked before the platform
    /// answers; onAskForHeart unmarks them on failure and saves the set on success.
    /// </summary>
    public void askForHeart(List<SocialUser> users, Action callback = null)
    {
        if (users.Count <= 0)
        {
            return;
        }
        SocialManager.Instance.CurrentPlatform.askFriend(Localization.Get("facebook_AskHeart"), ASK_HEART, GAME_NAME, users, onAskForHeart);
        for (int i = 0; i < users.Count; i++)
        {
            m_askedFriends.Add(users[i].Id);
        }
        // The callback field is shared with askForKey, so only the latest caller's callback is
        // kept.
        m_askHeartCallback = callback;
    }
	
	public void askForKey(List<SocialUser> users,Action callback = null){
		if (users.Count <= 0)
        {
            return;
        }
		// The stage is appended to the tag, so stage 12 gives "askKey_12".
		string send_str=ASK_KEY + GlobalVars.CurStageNum;
        SocialManager.Instance.CurrentPlatform.askFriend(Localization.Get("facebook_AskKey"), send_str, GAME_NAME, users, onAskForKey);
        for (int i = 0; i < users.Count; i++)
        {
            m_askKeyFriends.Add(users[i].Id);
        }
        m_askHeartCallback = callback;
	}
	
	/// <summary>
	/// Same rollback and save rule as onAskForHeart, applied to the key set.
	/// </summary>
	void onAskForKey(bool success, List<SocialUser> user)
    {
        if (!success)
        {
            for (int i = 0; i < user.Count; i++)
            {
                m_askKeyFriends.Remove(user[i].Id);
            }
        }
        else
        {
            saveAskKeyFriends();
        }

        if (m_askHeartCallback != null)
        {
            m_askHeartCallback();
        }
    }

    void onAskForHeart(bool success, List<SocialUser> user)
    {
        if (!success)
        {
            for (int i = 0; i < user.Count; i++)
            {
                m_askedFriends.Remove(user[i].Id);
            }
        }
        else
        {
            saveAskHeartFriends();
        }

        if (m_askHeartCallback != null)
        {
            m_askHeartCallback();
        }
    }


    public void receiveRequest(Action callback)
    {
        SocialManager.Instance.CurrentPlatform.getFriendsRequest(callback);
    }

    /// <summary>
    /// The friend is marked as given and the set saved straight away, without waiting for the
    /// platform's answer.
    /// </summary>
    public void giveHeart(SocialUser user, SocialPlatform.AskFriendCallback callback = null)
    {
        if (user == null)
        {
            return;
        }
        List<SocialUser> us = new List<SocialUser>();
        us.Add(user);
        SocialManager.Instance.CurrentPlatform.askFriend(Localization.Get("facebook_SendHeart"), GIVE_HEART, GAME_NAME, us, callback);

        m_giveHeartFriends.Add(user.Id);
        saveGiveHeartFriends();
    }
	
	/// <summary>
	/// The key is appended to the tag, and no record is kept of the friend.
	/// </summary>
	public void giveKey(SocialUser user, string key,SocialPlatform.AskFriendCallback callback = null){
		if (user == null)
        {
            return;
        }
        List<SocialUser> us = new List<SocialUser>();
        us.Add(user);
        SocialManager.Instance.CurrentPlatform.askFriend(Localization.Get("facebook_SendKey"), GIVE_KEY + key, GAME_NAME, us, callback);		
	}
	
    /// <summary>
    /// 用户可以每天重复索取一次
    /// 靠本地时间判断
    /// </summary>
    public void checkDay()
    {
        DateTime dt = System.DateTime.UtcNow;
        bool checkOk = true;
        if (SaveDataInJson.Instance.HasKeyInt("lastDayTime"))
        {
            string dtstr = SaveDataInJson.Instance.GetString("lastDayTime");
            DateTime oldTime = DateTime.Parse(dtstr);
            // 当前时间不能小于上一次记录时间
            checkOk = (dt > oldTime) && ((oldTime.Year != dt.Year) || ((oldTime.Month != dt.Month) || (oldTime.Day != dt.Day)));

        }
        if (checkOk)
        {
            //清除发送心的好友
            m_askedFriends.Clear();
            m_giveHeartFriends.Clear();
			m_askKeyFriends.Clear();
            saveAskHeartFriends();
            saveGiveHeartFriends();
			saveAskKeyFriends ();
			
            // The time is stored with ToString and read back with DateTime.Parse, both in the
            // current culture.
            SaveDataInJson.Instance.SetString("lastDayTime", dt.ToString());
        }
    }

    void saveGiveHeartFriends()
    {
        // Ids are each followed by a comma, matching the Split in the constructor.
        StringBuilder sb = new StringBuilder();
        foreach (string id in m_giveHeartFriends)
        {
            sb.Append(id + ",");
        }
        SaveDataInJson.Instance.SetString("give_heart_friends", sb.ToString());
    }

    void saveAskHeartFriends()
    {
        StringBuilder sb = new StringBuilder();
        foreach (string id in m_askedFriends)
        {
            sb.Append(id + ",");
        }
        SaveDataInJson.Instance.SetString("ask_heart_friends", sb.ToString());
    }
	
	void saveAskKeyFriends()
    {
		StringBuilder sb = new StringBuilder();
        foreach (string id in m_askKeyFriends)
        {
            sb.Append(id + ",");
        }
        SaveDataInJson.Instance.SetString("ask_key_friends", sb.ToString());
    }

    /// <summary>
    /// Only removes the request from the platform; no heart is credited here.
    /// </summary>
    public void receiveHeart(SocialRequest request)
    {
        SocialManager.Instance.CurrentPlatform.deleteRequest(request);
    }

    //登录 kii
    public void loginKii(Action<bool> callback)
    {
        m_updateItemChange = true;
        clearOp();
        m_loginCallback = callback;
        m_userName = GlobalVars.GetDeviceID();
        if (SaveDataInJson.Instance.HasKeyInt("user_name"))
        {
            m_userName = SaveDataInJson.Instance.GetString("user_name");
        }
        m_currentLoginAction = LoginAction.login;
        addOp(syncUser);
        beginSyn("kii");
    }

    /// <summary>
    /// Logs in first when not yet logged in, then uploads; onSynFinish for "bucket" shows the
    /// result and calls the callback.
    /// </summary>
    public void addToBucket(string bucket,string json,Action<bool> callback)
    {
        m_addBucketCallback = callback;
        m_bucketName = bucket;
        m_jsonData = json;
        clearOp();
        if (!m_isKiiLogin)
        {
            m_currentLoginAction = LoginAction.login;
            addOp(syncUser);
        }
        addOp(doAddToBucket);
        beginSyn("bucket");
    }

    void doAddToBucket()
    {
        KiiServerCodeEntry entry = Kii.ServerCodeEntry("add_bucket");
        JsonObject obj = new JsonObject();
        obj.Put("user", m_userName);
        obj.Put("bucket", m_bucketName);
        obj.Put("json", m_jsonData);
        KiiServerCodeEntryArgument arg = KiiServerCodeEntryArgument.NewArgument(obj);
        entry.Execute(arg, onAddToBucket);
        // The data is cleared once the request is sent, so one upload is not repeated.
        m_jsonData = string.Empty;
    }

    void onAddToBucket(KiiServerCodeEntry entry, KiiServerCodeEntryArgument arg, KiiServerCodeExecResult result, Exception e)
    {
        if (e != null)
        {
            m_error = e.Message;
        }
        else
        {
            string value = result.ReturnedValue.GetString("returnedValue");
            Debug.Log("add bucket " + value);
            Hashtable ht = (Hashtable)JSON.JsonDecode(value);
            if (ht.ContainsKey("err"))
            {
                m_error = "get frientd: " + ht["err"].ToString();
            }
        }
        moveNext();
    }

    //自动登录
    public void autoLogin(string udid, Action<bool> callback)
    {
        IsInAutoLogin = true;
        m_isLoginingSocial = false;
        m_isKiiLogin = false;
        IsFullLogin = false;
        IsAutoLoginSocial = false;
        m_lastCheckRank = -1;

        UITip.Instance.showLoad();
        if (SaveDataInJson.Instance.HasKeyInt("socialSuccess") && SaveDataInJson.Instance.GetInt("socialSuccess") == 1)
        {
            IsAutoLoginSocial = true;
        }
        clearOp();
        m_loginCallback = callback;
        if (IsAutoLoginSocial)
        {
            addOp(showWatiting);
        }

        m_userName = GlobalVars.GetDeviceID();
        if (SaveDataInJson.Instance.HasKeyInt("user_name"))
        {
            m_userName = SaveDataInJson.Instance.GetString("user_name");
        }
        m_currentLoginAction = LoginAction.login;
        addOp(syncUser);
        if (!m_anonymous && IsAutoLoginSocial)
        {
            addOp(hideWating);
            addOp(loginSocial);
            addOp(checkChangeUesr);
            addOp(showWatiting);
            addOp(getUser);
            addOp(getSocialFriends);
            addOp(getFriends);
            addOp(deleteUser);
            addOp(hideWating);
                     
        }
        beginSyn("auto");
    }

    /// <summary>
    /// Marks a timeout but does not advance the queue.
    /// </summary>
    void loginTimeout()
    {
        m_error = "time out";
    }

    /// <summary>
    /// A signed-in player whose social id differs from the stored name is asked whether to switch,
    /// and the queue stops until the popup answers. Otherwise the social id becomes the user name,
    /// and the player is saved as signed in.
    /// </summary>
    void checkChangeUesr()
    {
        if (m_userName != SocialManager.Instance.CurrentPlatform.UserId
            && !m_anonymous)
        {
       		m_oldName = m_userName;
            UIPopup.Instance.show(Localization.Get("change_user_alert"), true, onChangeUserOk, onChangeUserCancel);
            stop();
        }
        else
        {
            m_userName = SocialManager.Instance.CurrentPlatform.UserId;
            SaveDataInJson.Instance.SetString("user_name", m_userName);
            m_anonymous = false;
            PlayerPrefs.SetInt("anonymous", 0);
            SaveDataInJson.Instance.SaveFile("ArkEncodingData");
            PlayerPrefs.Save();
            moveNext();
        }
    }

    /// <summary>
    /// Switches to the social account with the change action, and starts a manual login that keeps
    /// that action.
    /// </summary>
    void onChangeUserOk()
    {
        IsInAutoLogin = false;
        m_userName = SocialManager.Instance.CurrentPlatform.UserId;
        m_currentLoginAction = LoginAction.change;
        manuLogin(SocialManager.Instance.CurrentPlatform.UserId, m_loginCallback, false);
    }

    /// <summary>
    /// hideWating also calls moveNext, so the stopped queue continues with the cancel error set.
    /// </summary>
    void onChangeUserCancel()
    {
        m_error = "user cancel change user";
        SocialManager.Instance.CurrentPlatform.Logout(null);
        hideWating();
        if (UITip.Instance != null)
        {
            UITip.Instance.hideLoad(true);
        }
    }

    void onWaitCancel()
    {
        m_error = "cancel";
        moveNext();
    }

   /// <summary>
   /// Resets every progress value and save key to a new player's state: one stage, five hearts, 150
   /// gold and zero items, and unlocks stage 1 in game.
   /// </summary>
   public void clearData()
    {

        GlobalVars.MaxHeartCount = 5;
        SaveDataInJson.Instance.SetInt("maxHeart", 0);
        GlobalVars.HeartCount = GlobalVars.MaxHeartCount;
        GlobalVars.StageFTUEFinished = 0;
        GlobalVars.AvailabeStageCount = 1;
        GlobalVars.HeadStagePos = 1;
        GlobalVars.m_Player.m_MoonScrap.RealValue = 0;
        GlobalVars.m_Player.m_curLevel = 1;
        GlobalVars.m_Player.m_curNeedExp = 100;
        GlobalVars.m_Player.m_TotalExp = 0;
        GlobalVars.CloudCollectNum = 0;
        GlobalVars.GetHeartTime = timeStampToDate(0);

        SaveDataInJson.Instance.SetInt("cheatN", 0);
        m_kiiFriends.Clear();
        m_friends.Clear();
        m_friendsLevel.Clear();
        for (int i = 0; i < 10; i++)
        {
            SkillManager.m_Skills[i].m_curLevel = 0;
        }
        int[] skillSlot = new int[3];
        for (int i = 0; i < GlobalVars.m_Player.m_SkillSlot.Length; i++)
        {
            GlobalVars.m_Player.m_SkillSlot[i] = SkillType.SK_Invalid;
        }
        for (int i = 0; i < GlobalVars.StageScoreArray.Length; i++)
        {
            GlobalVars.StageScoreArray[i] = 0;
            GlobalVars.StageStarArray[i] = 0;
            GlobalVars.StageFailedArray[i] = 0;
        }
        for (int i = 0; i < m_archiveLevel.Length; i++)
        {
            m_archiveLevel[i] = 0;
        }

        m_loginTime = string.Empty;

        SaveDataInJson.Instance.SetInt("unlockStageNum", 0);
        SaveDataInJson.Instance.SetInt("unlockLevel", 0);
        SaveDataInJson.Instance.SetInt("unlockLevelInGame", 0);
        SaveDataInJson.Instance.SetInt("CollectGoldCloudNum", 0);
        SaveDataInJson.Instance.SetInt("WindMillRotationSpeed", 0);

        SaveDataInJson.Instance.SetString("GetHeartTime", System.Convert.ToString(GlobalVars.GetHeartTime));

        SaveDataInJson.Instance.saveAntiCheat("PlayerMoonScrap", GlobalVars.m_Player.m_MoonScrap);

		SaveDataInJson.Instance.SetInt("PlayerTotalExp", GlobalVars.m_Player.m_TotalExp);
		
        SaveDataInJson.Instance.SetInt("HeartCount", GlobalVars.HeartCount);
        SaveDataInJson.Instance.SetInt("StageFTUEFinished", GlobalVars.StageFTUEFinished);
		SaveDataInJson.Instance.SetInt("StageAvailableCount", GlobalVars.AvailabeStageCount);
		SaveDataInJson.Instance.SetInt("HeadStagePos", GlobalVars.HeadStagePos);

        int[] skillArray = new int[10];
        for (int i = 0; i < 10; i++)
        {
            skillArray[i] = 0;
        }
        SaveDataInJson.Instance.SetIntArray("SkillsData", skillArray);
        SaveDataInJson.Instance.SetIntArray("SkillSlot", skillSlot);
        SaveDataInJson.Instance.SetIntArray("StageScores", GlobalVars.StageScoreArray);
        SaveDataInJson.Instance.SetIntArray("StageStars", GlobalVars.StageStarArray);
		SaveDataInJson.Instance.SetIntArray ("StageFailed", GlobalVars.StageFailedArray);

        AntiCheat cheat = new AntiCheat(0);
        SaveDataInJson.Instance.saveAntiCheat("localGold", cheat);

        for (int i = 0; i < DataManager.Instance.m_useItems.Length; i++)
        {
            SaveDataInJson.Instance.saveAntiCheat("item_" + DataManager.Instance.m_useItems[i], cheat);
        }
		DataManager.Instance.clearAllItemChange();
        cheat.RealValue = 150;
        SaveDataInJson.Instance.saveAntiCheat("gold", cheat);
        SaveDataInJson.Instance.SaveFile("ArkEncodingData");
        SaveDataInJson.Instance.SaveFile("ArkEncodingIntArrayData");
        GPDataRefreshCollector.mInstance.unlockInGameStage(1);
    }

    /// <summary>
    /// Tells the server about the logout through syncUser, then clears local data in doLogout;
    /// onSynFinish for "logout" restarts an auto-login on success.
    /// </summary>
    public void logout()
    {
		UIWindowManager.Singleton.GetUIWindow<UIWait>().StartWait(-1f, Localization.Get("login_wating"), null, null);
        m_error = string.Empty;
        GlobalVars.FaceBookLogin = 0;
        clearOp();
        m_currentLoginAction = LoginAction.logout;
        addOp(syncUser);
        addOp(doLogout);
        beginSyn("logout");
    }

    /// <summary>
    /// Wipes data and the remembered account, then advances the queue so the run can finish.
    /// </summary>
    public void doLogout()
    {
        clearWhenUnloadScene();
        clearData();
        SocialManager.Instance.CurrentPlatform.Logout(null);
        PlayerPrefs.DeleteKey("anonymous");

        SaveDataInJson.Instance.DeleteKey("user_name", "ArkEncodingData");
        SaveDataInJson.Instance.DeleteKey("socialSuccess", "ArkEncodingData");
        m_userHeadPhoto = null;
        m_kiiFriends.Clear();
        m_anonymous = true;

        moveNext();
    }

    /// <summary>
    /// "saveTime" is true only for the daily login achievement, index 3.
    /// </summary>
    public void updateArchive(int archive, int level, Action<bool> callback)
    {
        m_updateArchiveCallback = callback;
        KiiServerCodeEntry entry = Kii.ServerCodeEntry("update_archive");
        JsonObject obj = new JsonObject();
        obj.Put("user", m_userName);
        obj.Put("archive", archive);
        obj.Put("level", level);
        AntiCheat localGold = new AntiCheat(0);
        SaveDataInJson.Instance.readAntiCheat("localGold", localGold, 0);
        obj.Put("localGold", localGold.RealValue);
        obj.Put("saveTime", archive == 3);
        KiiServerCodeEntryArgument arg = KiiServerCodeEntryArgument.NewArgument(obj);
        entry.Execute(arg, onUpdateArchive);
    }

    void onUpdateArchive(KiiServerCodeEntry entry, KiiServerCodeEntryArgument arg, KiiServerCodeExecResult result, Exception e)
    {
        if (e == null)
        {
            string value = result.ReturnedValue.GetString("returnedValue");
            Debug.Log("update archive  " + value);
            Hashtable ht = (Hashtable)JSON.JsonDecode(value);
            if (ht.ContainsKey("err"))
            {
				Debug.Log("update archive error " + ht["err"].ToString());
                m_updateArchiveCallback(false);
            }
            else
            {
                // The archive index in the reply must be 0 to 7; gold is reconciled as in the
                // purchase callbacks.
                int archive = (int)ht["archive"];
                int level = (int)ht["level"];

                m_archiveLevel[archive] = level;

                AntiCheat gold = new AntiCheat(0);
                SaveDataInJson.Instance.saveAntiCheat("localGold", gold);
                gold.RealValue = (int)ht["gold"];
                SaveDataInJson.Instance.saveAntiCheat("gold", gold);
                UINoMoreHearts.m_isDiscount = false;
                if (archive == 3)
                {
                    // A returned login time is stored both raw and as a date string; its absence
                    // clears both.
                    if (ht.ContainsKey("loginTime"))
                    {
                        m_loginTime = ht["loginTime"].ToString();
                        long lt = Convert.ToInt64(m_loginTime);
                        System.DateTime oldDate = new System.DateTime(1970, 1, 1);
                        oldDate = oldDate.AddMilliseconds(lt);
                        SaveDataInJson.Instance.SetString("LastCollectLoginArchivementTime", oldDate.ToString());
                    }
                    else
                    {
                        m_loginTime = string.Empty;
                        SaveDataInJson.Instance.DeleteKey("LastCollectLoginArchivementTime", "ArkEncodingData");
                    }
                }
                m_updateArchiveCallback(true);
            }
        }
        else
        {
			Debug.Log("update archive  " + e.Message);
            m_updateArchiveCallback(false);
        }
    }

    /// <summary>
    /// Starts a wait with no time limit whose cancel sets an error and advances, and whose timeout
    /// only sets an error.
    /// </summary>
    void showWatiting()
    {
        UIWindowManager.Singleton.GetUIWindow<UIWait>().setCancel(onWaitCancel);
        UIWindowManager.Singleton.GetUIWindow<UIWait>().StartWait(-1f, Localization.Get("login_wating"), null, loginTimeout);
        moveNext();
    }

    void hideWating()
    {
        UIWindowManager.Singleton.GetUIWindow<UIWait>().EndWait();
        moveNext();
    }

    void showTip()
    {
        UITip.Instance.show(Localization.Get("login_facebook"));
        moveNext();
    }

    /// <summary>
    /// Uses the force action; if it fails, onSynFinish shows the change-device window and returns
    /// before the login callback runs.
    /// </summary>
    public void forceLogin(Action<bool> callback)
    {
        IsInAutoLogin = false;
        m_currentLoginAction = LoginAction.force;
        manuLogin(string.Empty, callback, false);
    }

    //手动登陆
    public void manuLogin(string email, Action<bool> callback, bool changeAction)
    {
        m_isLoginingSocial = false;
        m_lastCheckRank = -1;
        m_loginCallback = callback;
		if(FacebookPanel.Instance != null){
			FacebookPanel.Instance.hide();
		}
        UITip.Instance.showLoad();
        // During an auto-login, a guest's queue is stopped. A signed-in player instead gets the
        // social steps appended to the running queue, without clearing it or calling beginSyn.
        if (IsInAutoLogin)
        {
            if (m_anonymous)
            {
                hideWating();
                stop();
            }
            else
            {
				IsAutoLoginSocial = true;
				Debug.Log("manuLogin():IsAutoLoginSocial = " + IsAutoLoginSocial + "---------------");
                UIWindowManager.Singleton.GetUIWindow<UIWait>().setCancel(onWaitCancel);
                UIWindowManager.Singleton.GetUIWindow<UIWait>().StartWait(30f, Localization.Get("login_wating"), null, loginTimeout);
                addOp(hideWating);
                addOp(loginSocial);
                addOp(checkChangeUesr);
                addOp(showWatiting);
                addOp(getUser);
                addOp(getSocialFriends);
                addOp(getFriends);
                addOp(hideWating);
                addOp(showTip);
				return;
            }
        }
		// A one-time analytics event is sent on the first manual login, and a flag is saved so it
		// is not sent again.
		if(!SaveDataInJson.Instance.HasKeyInt("FaceBookFirstLogin")){
			Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters["name"] = Instance.UserName;
			Adjust.trackEvent("sc7rth", parameters);
			SaveDataInJson.Instance.SetInt("FaceBookFirstLogin", 1);
		}

        m_isKiiLogin = false;
        IsFullLogin = false;
        // A guest becomes a bind and a signed-in player a change; a bind keeps the device ID as
        // the old name, which is the guest account's name.
        if (changeAction)
        {
            m_currentLoginAction = m_anonymous ? LoginAction.bind : LoginAction.change;
            m_oldName = m_userName;
        }
        if (m_currentLoginAction == LoginAction.bind)
        {
            m_oldName = GlobalVars.GetDeviceID();
        }
        // Queue order: wait window, social login, change-of-user check, profile, sync, social
        // friends, server friends, bind cleanup, tip.
        clearOp();
        addOp(showWatiting);
        addOp(loginSocial);
        addOp(checkChangeUesr);
        addOp(getUser);
        addOp(syncUser);
        addOp(getSocialFriends);
        addOp(getFriends);
        addOp(deleteUser);
        addOp(showTip);
        beginSyn("manu");
    }

    public int UpdateFailCount
    {
        get;
        set;
    }

    /// <summary>
    /// Shared cleanup runs first: the loader, map and wait window. Then "bucket" and "logout"
    /// return early, "update" raises UpdateFailCount and returns, and other runs handle change and
    /// bind results before calling the login callback once.
    /// </summary>
    protected override void onSynFinish(string id)
    {
		Debug.Log("sync " + id + (!IsError ? " success" : " fail"));
        IsInAutoLogin = false;
        if (UITip.Instance != null)
        {
            UITip.Instance.clearCount();
            UITip.Instance.hideLoad(!IsError);
        }
        if (MapController.Instance != null)
        {
            MapController.Instance.refresh();
            MapController.Instance.RefreshHeadIcons();
            //关卡全部完成3星，可以免费打开新关
            if (GlobalVars.TotalStageCount - GlobalVars.HeadStagePos == 1)
            {
                MapController.Instance.OpenNewButton(GlobalVars.TotalStageCount);
            }
        }

        if (UIWindowManager.Singleton != null && UIWindowManager.Singleton.GetUIWindow<UIWait>() != null)
        {
            UIWindowManager.Singleton.GetUIWindow<UIWait>().EndWait();
        }

        if (id == "bucket")
        {
            UIMessageBox box = UIWindowManager.Singleton.GetUIWindow<UIMessageBox>();
            box.SetString(Localization.Get(IsError ? "SendReportFail" : "SendReportSuccess"));
            box.ShowWindow();
            m_addBucketCallback(!IsError);
            return;
        }
        if (id == "logout")
        {
            if (IsError)
            {
                if (!IsChangeDevice)
                {
                    UIMessageBox box = UIWindowManager.Singleton.GetUIWindow<UIMessageBox>();
                    box.setBtnNumber(1);
                    box.SetString(Localization.Get("connect_Failure"));
                    box.ShowWindow();
                }
            }
            else
            {
                if (GlobalVars.CurAppFlow == TAppFlow.Map)
                {
                    UIWindowManager.Singleton.GetUIWindow<UIMainMenu>().OnQuitClicked();
                    autoLogin(m_userName, null);
                }
                else if (GlobalVars.CurAppFlow == TAppFlow.LoginStart)
                {
                    UILogin ul = UIWindowManager.Singleton.GetUIWindow<UILogin>();
                    ul.showFacebookBtn();
                    autoLogin(m_userName, null);
                }
            }
            return;
        }
        SaveDataInJson.Instance.restoreIap();
        if (id == "update")
        {
            UpdateFailCount++;
            return;
        }
        if (!IsError)
        {
            if (m_currentLoginAction == LoginAction.change && UIPopup.Instance != null)
            {
                UIPopup.Instance.show(Localization.Get("change_user_success"), false, null, null);
            }
        }
        else
        {
            SaveDataInJson.Instance.SetInt("socialSuccess", 0);
			Debug.Log(Error);
            if (Error == "_bind_error")
            {
                // A bind the server refused restores the previous name.
                UIMessageBox box = UIWindowManager.Singleton.GetUIWindow<UIMessageBox>();
                box.SetString(Localization.Get("bind_error"));
                box.setBtnNumber(1);
                box.ShowWindow();
                m_userName = m_oldName;
            }
            else if (m_currentLoginAction == LoginAction.force)
            {
                // 强制切换玩家，不显示错误提示。
                UIChangeDevice.Instance.show();
                return;
            }
            // A failed bind, refused as bound to another player or otherwise, leaves the guest anonymous.
            if (m_currentLoginAction == LoginAction.bind && (Error == "_bind_error" || m_oldName != m_userName))
            {
                m_anonymous = true;
                m_userName = m_oldName;
                PlayerPrefs.SetInt("anonymous", 1);
                SaveDataInJson.Instance.SetString("user_name", m_userName);
                SaveDataInJson.Instance.SaveFile("ArkEncodingData");
                PlayerPrefs.Save();
            }
        }

        // The callback is cleared after use so a later run cannot call it twice.
        if (m_loginCallback != null)
        {
            m_loginCallback(!IsError);
            m_loginCallback = null;
        }
        // Only a successful manual login marks the player as signed in.
        if (id == "manu" && !IsError)
        {
            m_anonymous = false;
            PlayerPrefs.SetInt("anonymous", 0);
        }

    }

    public void cancelLoading()
    {
        m_error = "user cancel";
        moveNext();
    }

    //刷新消息请求
    public void refreshRequset()
    {
        m_requestHeart.Clear();
        m_receiveHeart.Clear();
		m_receiveKeys.Clear();
		m_givekeys.Clear();
        List<SocialRequest> removeRequest = new List<SocialRequest>();
        for (int i = 0; i < SocialManager.Instance.CurrentPlatform.AllRequest.Count; i++)
        {
            SocialRequest sr = SocialManager.Instance.CurrentPlatform.AllRequest[i];
            if (sr.m_idType == ASK_HEART)
            {
                if (m_requestHeart.ContainsKey(sr.m_fromId))
                {
                    removeRequest.Add(sr);
                    continue;
                }
                m_requestHeart[sr.m_fromId] = sr;


            }
            else if (sr.m_idType == GIVE_HEART)
            {
                if (m_receiveHeart.ContainsKey(sr.m_fromId))
                {
                    removeRequest.Add(sr);
                    continue;
                }
                m_receiveHeart[sr.m_fromId] = sr;
            }
			else if(sr.m_idType.Contains(ASK_KEY))
			{
				string user_id=sr.m_fromId+sr.m_idType;
				if(m_receiveKeys.ContainsKey(user_id))
				{
					removeRequest.Add(sr);
                    continue;
				}
				
				m_receiveKeys[user_id]=sr;
			}
			else if(sr.m_idType.Contains(GIVE_KEY))
			{
				// The key is everything after the first underscore, so "giveKey_12" gives "12".
				int key_pos=sr.m_idType.IndexOf("_");
				string key=sr.m_idType.Substring(key_pos+1);
				int unlockStageNum=SaveDataInJson.Instance.GetInt("unlockStageNum");
                // Unless the cheat flag is set, a given key is kept only when it names the current
                // stage and that stage is still locked; at stage 12 with 11 unlocked, "giveKey_12"
                // is kept and "giveKey_11" deleted.
                if (!CheatManager.Instance.m_cheatUnlockKey && (unlockStageNum >= GlobalVars.CurStageNum || key != GlobalVars.CurStageNum.ToString()))
				{
					removeRequest.Add(sr);
					continue;
				}
				m_givekeys[sr.m_fromId]=sr;
			}
            else
            {
                removeRequest.Add(sr);
            }

        }


        for (int i = 0; i < removeRequest.Count; i++)
        {
            SocialManager.Instance.CurrentPlatform.deleteRequest(removeRequest[i]);
        }
    }

    /// <summary>
    /// A cached photo is returned at once. Otherwise the caching handler is chained after the
    /// caller's delegate, so a single platform call both delivers and caches the photo, the
    /// caller's handler running first.
    /// </summary>
    public void GetMySelfHeadPhoto(Action<Texture2D> callback)
    {
        if (m_userHeadPhoto != null)
        {
            callback(m_userHeadPhoto);
            return;
        }
        else
        {
            callback += OnGetMySelfHeadPhoto;
            SocialManager.Instance.CurrentPlatform.GetMyHeadPhoto(callback);
        }
    }

    private void OnGetMySelfHeadPhoto(Texture2D tex)
    {
        m_userHeadPhoto = tex;
    }

    /// <summary>
    /// Clears the singleton reference and the pending login callback.
    /// </summary>
    void OnDestroy()
    {
        m_instance = null;
        m_loginCallback = null;
    }
}
