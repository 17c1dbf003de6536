using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class LJData
{
	public static string UserUID = string.Empty;
}

public class LJSDK : MonoBehaviour
{	
	/// <summary>
	/// The server root comes from the LJSDK_SERVER environment variable, falling back to the
	/// literal. Endpoints are appended directly, so the root must end with a slash.
	/// </summary>
	private static readonly string URL_LJ_ROOT = Environment.GetEnvironmentVariable("LJSDK_SERVER") ?? "http://203.0.113.10:8084/LJ/";
	
	private static readonly string URL_LOGIN = URL_LJ_ROOT + "login";
	private static readonly string URL_PAYCALLBACK = URL_LJ_ROOT + "paycallback";
	private static readonly string URL_CHECKORDER = URL_LJ_ROOT + "checkorder";
	private static readonly string URL_CONFIRMORDER = URL_LJ_ROOT + "confirmorder";
	private static readonly string URL_GETORDER = URL_LJ_ROOT + "getorder";		
	
	/// <summary>
	/// Set when Escape goes down and cleared when it comes up, so holding the key triggers exit
	/// only once.
	/// </summary>
	static private bool isExit = false;	
	/// <summary>
	/// Set only by onLoginSuccess and cleared only by onLogout; it gates charge, pay and Logout.
	/// </summary>
	static bool isLogin = false;
	
	// Singleton instance
	private static LJSDK _instance = null;
	/// <summary>
	/// Assigned in Awake, so it is null until some LJSDK has woken, and the last one to wake wins.
	/// </summary>
	public static LJSDK Instance
	{
		get { return _instance; }
	}
	
	public static bool IsLogin
	{
		get
		{
			return isLogin;
		}
	}

	// Delegates
	public Action<bool> OnLoginCallback;

	void Awake()
	{
		_instance = this;
	}

	public void Login(string customparams)
	{	
		using(AndroidJavaClass jc=new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using(AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				currentActivity.Call("Login",customparams);
			}
		}			
	}

	/// <summary>
	/// Like pay, this asks the user to log in first instead of calling Java when isLogin is false.
	/// </summary>
	void charge(string itemName,int unitPrice,int defaultCount,string callBackInfo,string callBackUrl)
	{		
		if (isLogin == true)
		{
			using(AndroidJavaClass jc=new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using(AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					currentActivity.Call("charge", itemName, unitPrice, defaultCount, callBackInfo, callBackUrl);
				}
			}
		}
		else
		{	
			UIWindowManager.Singleton.GetUIWindow<UIMessageBox> ().SetString (Localization.Get ("please login first!"));
			UIWindowManager.Singleton.GetUIWindow<UIMessageBox> ().ShowWindow ();
		}
	}
	/// <summary>
	/// Starts a fresh purchase, not a restore. The callback info is "orderId,gold,itemName", for
	/// example "dev_638...,500,gem", so the server can tie the payment to this order.
	/// </summary>
	public void simplePay(int total,int count)
	{
		mIsRestorOrder = false;
		mPayingOrder = GenOrderID();
		Instance.pay(total, "金币" , count, GenCallbackInfo(mPayingOrder, DataManager.Instance.Gold.ToString(), GlobalVars.PurchasingItemName), URL_PAYCALLBACK);				
	}
	/// <summary>
	/// The result comes back through onPaySuccess or onPayFail.
	/// </summary>
	public void pay(int total,string unitName,int count ,string callbackInfo,string callbackUrl)
	{
		if (isLogin == true)
		{
			using(AndroidJavaClass jc=new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using(AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					currentActivity.Call("pay", total, unitName, count, callbackInfo, callbackUrl);
				}
			}
		}
		else
		{
			UIWindowManager.Singleton.GetUIWindow<UIMessageBox> ().SetString (Localization.Get ("please login first!"));
			UIWindowManager.Singleton.GetUIWindow<UIMessageBox> ().ShowWindow ();
		}
	}	

	/// <summary>
	/// The logged-out state is applied only when onLogout arrives, not here.
	/// </summary>
	public void Logout(string customparams)
	{
		if(isLogin == true)
		{
			using(AndroidJavaClass jc=new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using(AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					currentActivity.Call("Logout",customparams);
				}
			}
		}
		else
		{
			UIWindowManager.Singleton.GetUIWindow<UIMessageBox> ().SetString (Localization.Get ("please login first!"));
			UIWindowManager.Singleton.GetUIWindow<UIMessageBox> ().ShowWindow ();
		}		
	}

	////用来加载cp玩家数据相关基础信息。
	//onEnterServer进入服务器（网游）
	//onCreateRole玩家创建游戏角色（网游）
	//onLevelUp玩家角色等级变化（网游）
	public void setExtData(string id,string roleId,string roleName,int roleLevel,int zoneId,string zoneName,int balance,int vip,string partyName)
	{
		// Unlike pay and Logout, this does not check isLogin.
		using(AndroidJavaClass jc=new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using(AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				currentActivity.Call("setExtData",id , roleId, roleName, roleLevel, zoneId, zoneName, balance, vip, partyName);
			}
		}
	}

	void onLoginSuccess(string msg)
	{
		Debug.Log("onLoginSuccess");	
		// The flag is set before the JSON is read, so it stays true even if reading a field throws
		// and the callback is never reached.
		isLogin = true;
		JsonData jsonObject = JsonMapper.ToObject(msg);

		string username = (string)jsonObject["username"];
		string uid = (string)jsonObject["uid"];
		string channelid = (string)jsonObject["channelid"];
		string productcode = (string)jsonObject["productcode"];
		string token = (string)jsonObject["token"];
		string channeluid = (string)jsonObject["channeluid"];
		string customparams = (string)jsonObject["customparams"];
		string channellabel = (string)jsonObject["channellabel"];
		
		Debug.Log(" username:" + username +" uid:" + uid + " channelid:" + channelid + " productcode:" + productcode
						 + " channeluid:" + channeluid + " customparams:" + customparams + " channellabel:" + channellabel);

		if (OnLoginCallback != null) OnLoginCallback(true);
	}

	/// <summary>
	/// Sends uid and token in the query string. Only a body of exactly "success" counts as
	/// verified; any other body still shows a message but keeps the session, while a network error
	/// logs out.
	/// </summary>
	IEnumerator CheckLogin(string uid, string token)
	{
		WWW www = new WWW (URL_LOGIN + "?uid=" + uid + "&token=" + token);
		yield return www;
		
		if (www.error == null) {
			bool is_login = www.text == "success";
			UIWindowManager.Singleton.GetUIWindow<UIMessageBox> ().SetString (Localization.Get (is_login ? "Loginchecksuccess" : "logincheckfail"));
			UIWindowManager.Singleton.GetUIWindow<UIMessageBox> ().ShowWindow ();
		} else {
			Instance.Logout ("logout");
			UIWindowManager.Singleton.GetUIWindow<UIMessageBox> ().SetString (Localization.Get ("NetworkError"));
			UIWindowManager.Singleton.GetUIWindow<UIMessageBox> ().ShowWindow ();
		}
	}

	void onLoginFailed(string msg)
	{
		Debug.Log("onLoginFailed"+msg);

		JsonData jsonObject = JsonMapper.ToObject(msg);

		string failtips = (string)jsonObject["failtips"];
		string customparams = (string)jsonObject["customparams"];
		
		Debug.Log(msg + " failtips:" + failtips +" customparmas:" + customparams);
		// The localization key is "Loginfail!" with the fail text appended, so the lookup uses
		// that combined string.
		UIWindowManager.Singleton.GetUIWindow<UIMessageBox>().SetString(Localization.Get("Loginfail!"+failtips));
		UIWindowManager.Singleton.GetUIWindow<UIMessageBox>().ShowWindow();
		if (OnLoginCallback != null) OnLoginCallback(false);
	}
	void onLogout(string msg)
	{
		Debug.Log("onLogout"+msg);
		isLogin = false;
		UIWindowManager.Singleton.GetUIWindow<UIMessageBox> ().SetString (Localization.Get ("Loginout!"));
		UIWindowManager.Singleton.GetUIWindow<UIMessageBox> ().ShowWindow ();
	}	
	
	
	void onPaySuccess(string msg)
	{		
        // Resets the attempt counter so the new order gets its full five status checks.
        mCheckCount = 0;
		StartCoroutine(StartCheckOrderStatus());
	}	
	
	void onPayFail(string msg)
	{		
		Debug.Log("onPayFail=" + msg);

		// Both flags are set for every failure, including a server "no result" or a signature
		// mismatch reported from StartCheckOrderStatus.
		GlobalVars.PurchaseCancel = true;		
		GlobalVars.PurchaseFailed = true;			
		if (mIsRestorOrder) CloseRestoreLoadingUI();
	}	
	
	void afterSuccess(string msg)
	{
		Debug.Log("afterSuccess="+msg);	
		
		// Reports the three player-data events with fixed role values. The zone id is a random
		// integer from 1 to 999, since Range's int upper bound is exclusive.
		Instance.setExtData("enterServer","13524696",
		"fangmu" , 24 , UnityEngine.Random.Range(1, 1000), "mutu1qu", 88, 2, "wujintianya");
		Instance.setExtData("createRole","13524696",
		"fangmu" , 24 , UnityEngine.Random.Range(1, 1000), "mutu1qu", 88, 2, "wujintianya");
		Instance.setExtData("levelUp","13524696",
		"fangmu" , 24 , UnityEngine.Random.Range(1, 1000), "mutu1qu", 88, 2, "wujintianya");
	}	
	
	void afterFailed(string msg)
	{
		Debug.Log("afterFailed="+msg);
	}
	
	public string getChannelLabel()
	{
		string label = string.Empty;
		using(AndroidJavaClass jc=new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using(AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				label = currentActivity.Call<string>("getChannelLabel");
			}
		}		
		return label;
	}
	
	public void exit(){
		using(AndroidJavaClass jc=new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using(AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				currentActivity.Call("exit");
			}
		}		
	}
	
	public void releaseResource(){
		using(AndroidJavaClass jc=new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using(AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				currentActivity.Call("releaseResource");
			}
		}	
	}	
	
	
	public void showAndroidToast(string info){
		using(AndroidJavaClass jc=new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using(AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				currentActivity.Call("showToast",info);
			}
		}
	}
	
	public string getManifestData(string name){
		using(AndroidJavaClass jc=new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using(AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				// The Java method name is spelled as shown and must match the Android side
				// exactly.
				string ret =currentActivity.Call<string>("getMainifestMetaData",name);
				MonoBehaviour.print("The key is:"+name+" The value is:"+ret);
				return ret;
			}
		}
	}	
	
	void onNo3rdExiterProvide(string msg){
		Debug.Log("onExitListeningProvid"+msg);
		// Without an exit dialog from the Android side, resources are released straight away, the
		// same as onExit.
		Instance.releaseResource();
	}
	
	void onExit(string msg){
		Debug.Log("onExitListeningExit"+msg);
		Instance.releaseResource ();
	}
	
	
	void Update () {
		if (!isExit && Input.GetKeyDown(KeyCode.Escape)) {
			isExit = true;
			Instance.exit();
		}
		
		if(Input.GetKeyUp(KeyCode.Escape))
		{
			isExit = false;
		}
	}	
	
	void OnGUI(){		
	}
	
    public void TestPayingSuccess()
    {
        mCheckCount = 0;
        mPayingOrder = "238d31a59802cc1334b3783bfbe2f018_635762659553730470";
        StartCoroutine(StartCheckOrderStatus());
    }
    /// <summary>
    /// Polls checkorder up to five times per order, with mCheckCount counting 1 to 5. On the sixth
    /// call it stops and only closes the loading window if a restore is running. A network error
    /// waits three seconds and starts a new coroutine rather than looping, which keeps the count.
    /// </summary>
    IEnumerator StartCheckOrderStatus()
    {
        if (mCheckCount < 5)
        {
            mCheckCount++;
            WWW www = new WWW(URL_CHECKORDER + "?order=" + mPayingOrder);
            yield return www;
            if (www.error == null)
            {
                if (www.text == "has retried item")
                {
                    onPayFail(string.Empty);
                }
                else if (www.text == "no result")
                {
                    onPayFail(string.Empty);
                }
                else if (www.text.IndexOf("has payed") > -1)
                {
                    GlobalVars.PurchaseSuc = true;

                    string[] splits = www.text.Split(',');
                    string item = splits[1];
                    string sign = splits[2];

                    // The purchase is accepted only if the MD5 of the fixed prefix, the item and
                    // the fixed suffix equals the server's sign, compared case-insensitively.
                    string mysign = Utils.Md5("SIGN_PREFIX_PLACEHOLDER" + item + "SIGN_SALT_PLACEHOLDER");


                    if (mysign.ToLower() == sign.ToLower())
                    {
                        GlobalVars.PurchasingItemName = item;
                        if (LoginManager.Instance.IsInSyncUser)
                        {
                            Debug.Log("in  sync");
                            SaveDataInJson.Instance.addPurchaseIap(GlobalVars.PurchasingItemName);
                        }
                        // The counter is shared with ConfirmOrder, so it is reset here to give
                        // confirmation its own five attempts.
                        mCheckCount = 0;
                        StartCoroutine(ConfirmOrder(mPayingOrder));
                    }
                    else
                    {
                        onPayFail(string.Empty);
                    }
                }
            }
            else
            {
                yield return new WaitForSeconds(3);
                StartCoroutine(StartCheckOrderStatus());
            }
        }
        else if (mIsRestorOrder)
        {
            CloseRestoreLoadingUI();
        }
    }
    /// <summary>
    /// Retries straight away on a network error, up to the shared five-attempt limit. A success
    /// calls RestoreOrder, which looks for the next pending order on the server.
    /// </summary>
    IEnumerator ConfirmOrder(string order)
    {
        if (mCheckCount < 5)
        {
            mCheckCount++;
            WWW www = new WWW(URL_CONFIRMORDER + "?order=" + order);
            yield return www;
            if (www.error != null)
            {
                StartCoroutine(ConfirmOrder(order));
            }
            else
            {
                RestoreOrder();
            }
        }
        else if (mIsRestorOrder)
        {
            CloseRestoreLoadingUI();
        }
    }
    string GenCallbackInfo(string order_id, string current_coin, string item)
    {
        return order_id + "," + current_coin + "," + item;
    }

    /// <summary>
    /// Combines the device id with UTC ticks, giving "deviceId_ticks". GetUncompletedOrder looks
    /// orders up by that same device id.
    /// </summary>
    string GenOrderID()
    {
        return SystemInfo.deviceUniqueIdentifier + "_" + DateTime.UtcNow.Ticks;
    }
    /// <summary>
    /// Does nothing if the singleton is missing or disabled. Otherwise it opens the loading window
    /// and marks restore mode, so onPayFail and the attempt limits know to close that window.
    /// </summary>
    public void RestoreOrder()
    {
        if (IsEnable())
        {
            OpenRestoreLoadingUI();
            mIsRestorOrder = true;
            StartCoroutine(GetUncompletedOrder());
        }
    }

    /// <summary>
    /// A body other than "no result" is taken as an order id and checked again, which makes the
    /// restore loop repeat. "no result" or a network error ends the loop and hides the window.
    /// </summary>
    public IEnumerator GetUncompletedOrder()
    {
        string id = SystemInfo.deviceUniqueIdentifier;
        WWW www = new WWW(URL_GETORDER + "?id=" + id);
        yield return www;
        if (www.error == null)
        {
            if (www.text != "no result")
            {
                //如果有订单，则查订单
                mCheckCount = 0;
                mPayingOrder = www.text;
                StartCoroutine(StartCheckOrderStatus());
            }
            else
            {
                //如果没有订单，则关掉loading界面
                CloseRestoreLoadingUI();
            }
        }
        else
        {
            CloseRestoreLoadingUI();
        }
    }


    /// <summary>
    /// Hides the loading window even when no restore is running.
    /// </summary>
    public void CloseRestoreLoadingUI()
    {
        if (mIsRestorOrder)
        {
            mIsRestorOrder = false;
        }
        var window = UIWindowManager.Singleton.GetUIWindow("UIBuying");
        window.HideWindow();
    }
    public void OpenRestoreLoadingUI()
    {
        var window = UIWindowManager.Singleton.GetUIWindow("UIBuying");
        window.ShowWindow();
    }
    /// <summary>
    /// True only between RestoreOrder and CloseRestoreLoadingUI; simplePay clears it.
    /// </summary>
    bool mIsRestorOrder = false;

    private int mCheckCount = 0;
    /// <summary>
    /// The order currently being checked or confirmed, overwritten by simplePay,
    /// GetUncompletedOrder and TestPayingSuccess.
    /// </summary>
    private string mPayingOrder = string.Empty;

    public static bool IsEnable()
    {
        return Instance != null && Instance.enabled;
    }
}
