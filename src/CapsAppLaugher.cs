/*
 * Boots the app, picks a language, and moves between the login, main and game scenes behind a
 * loading screen. Awake chooses the language, switches the atlases, loads login and records it as
 * the current scene. Start creates the CapsApplication, and the Unity callbacks forward frame,
 * pause and quit events to it. Each changeSceneTo method sets the loading text and icon keys for
 * the (current, target) pair, updates m_currentScene at once, then starts a coroutine. The
 * coroutine loads the "loading" scene, cleans up, adds the target additively and hides the loading
 * UI, with m_isChangingScene true while it runs.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using FullInspector;
using CsbMSX;

public class CapsAppLaugher : MonoBehaviour
{
	public CapsApplication mApp;

	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so Instance is null before Awake and after
	/// destruction.
	/// </summary>
	private static CapsAppLaugher m_instance;

	public MonoBehaviour m_runner;
	public bool m_usArkProductId = false;
	public Language CurLanguage = Language.English;
	public Language[] TypeStyleOnceOneWord;
	private bool m_isChangingScene = false;
	public AtlasSwitch[] m_atlas;
	public KiiCorp.Cloud.Unity.KiiInitializeBehaviour m_kiiInit;
	private string m_versionString;
	public float m_loadingTime = 0.5f;

	public static CapsAppLaugher Instance { get { return m_instance; } }

	private string m_currentScene = string.Empty;

	/// <summary>
	/// True only when CurLanguage appears in TypeStyleOnceOneWord; a null array gives false, and
	/// {English} with CurLanguage Chinese gives false.
	/// </summary>
	[HideInInspector]
	public bool mIsLanguageSplitBySpace
	{
		get
		{
			if (TypeStyleOnceOneWord == null)
				return false;

			foreach (var language in TypeStyleOnceOneWord)
			{
				if (CurLanguage == language)
					return true;
			}

			return false;
		}
	}

	/// <summary>
	/// Maps a (from, to) scene pair to a loading icon key; main→login and game→login share a key,
	/// and any unlisted pair, such as a same-scene or empty from value, gives an empty string.
	/// </summary>
	private string getLoadingIconString(string from, string to)
	{

		if (from == "login" && to == "main")
		{
			return "UiText_loading_login_map";

		}
		else if (from == "main" && to == "game")
		{
			return "UiText_loading_map_stage";
			
		}
		else if (from == "game" && to == "main")
		{
			return "UiText_loading_login_start";

		}
		else if (from == "main" && to == "login")
		{
			return "UiText_loading_maplogin_stagelogin";
			
		}
		else if (from == "game" && to == "login")
		{
			return "UiText_loading_maplogin_stagelogin";
			
		}
		else if (from == "login" && to == "game")
		{
			return "UiText_loading_login_start";
			
		}
		
		return string.Empty;
	}

	/// <summary>
	/// Uses the same pairs as getLoadingIconString but returns localized text; for game→main its
	/// key differs from the icon key.
	/// </summary>
	private string getLoadingString(string from, string to)
	{
		if (from == "login" && to == "main")
		{
			return Localization.Get("UiText_loading_login_map");

		}
		else if (from == "main" && to == "game")
		{
			return Localization.Get("UiText_loading_map_stage");
			
		}
		else if (from == "game" && to == "main")
		{
			return Localization.Get("UiText_loading_stage_map");
			
		}
		else if (from == "main" && to == "login")
		{
			return Localization.Get("UiText_loading_maplogin_stagelogin");
			
		}
		else if (from == "game" && to == "login")
		{
			return Localization.Get("UiText_loading_maplogin_stagelogin");
			
		}
		else if (from == "login" && to == "game")
		{
			return Localization.Get("UiText_loading_login_start");
			
		}
		
		return string.Empty;
	}
	
	public void changeSceneToMain(bool showIcon = true)
	{
		// m_currentScene is set before the coroutine starts, so a second call while heading to
		// main is ignored instead of starting another load.
		if (m_currentScene != "main")
		{
			UILoading.m_loadingString = getLoadingString(m_currentScene, "main");
			UILoading.m_loadingIconString = getLoadingIconString(m_currentScene, "main");
			m_currentScene = "main";
			StartCoroutine(startToChangeToMain(showIcon));
		}
	}
	
	public void changeSceneToGame(bool showIcon = true)
	{
		if (m_currentScene != "game")
		{
			UILoading.m_loadingString = getLoadingString(m_currentScene, "game");
			UILoading.m_loadingIconString = getLoadingIconString(m_currentScene, "game");
			m_currentScene = "game";
			StartCoroutine(startToChangeToGame(showIcon));
		}
	}
	
	private IEnumerator startToChangeToGame(bool showIcon)
	{
		m_isChangingScene = true;
		UILoading.Instance.show(true, true);
		yield return new WaitForSeconds(m_loadingTime);
		// The non-additive load replaces the old scene with "loading" before cleanup runs; the
		// target is then added on top of it.
		yield return Application.LoadLevelAsync("loading");
		onSceneUnload();
		yield return Application.LoadLevelAdditiveAsync("game");
		UIDrawer.Singleton.init();
		onSceneChanged();
		yield return null;
		LoadingState.hide();
		m_isChangingScene = false;
	}
	
	public void changeSceneToLogin()
	{
		if (m_currentScene != "login")
		{
			UILoading.m_loadingString = getLoadingString(m_currentScene, "login");
			UILoading.m_loadingIconString = getLoadingIconString(m_currentScene, "login");
			m_currentScene = "login";
			StartCoroutine(startToChangeToLogin());
		}
	}
	
	private IEnumerator startToChangeToLogin()
	{
		m_isChangingScene = true;
		UILoading.Instance.show(true, true);
		yield return new WaitForSeconds(m_loadingTime);
		yield return Application.LoadLevelAsync("loading");
		onSceneUnload();
		yield return Application.LoadLevelAdditiveAsync("login");
		// The flow is set after the login scene is added, before onSceneChanged notifies the
		// application.
		GlobalVars.CurAppFlow = TAppFlow.LoginScreen;
		onSceneChanged();
		yield return null;
		LoadingState.hide();
		m_isChangingScene = false;
	}
	
	/// <summary>
	/// Clears timers and login state, frees unused assets, writes two save files and destroys game
	/// logic; it runs after the old scene is gone and before the new one is added.
	/// </summary>
	private void onSceneUnload()
	{
		Timer.clear();
		LoginManager.Instance.clearWhenUnloadScene();
		Resources.UnloadUnusedAssets();
		SaveDataInJson.Instance.SaveFile("ArkEncodingData");
		SaveDataInJson.Instance.SaveFile("ArkEncodingIntArrayData");
		GameLogic.destroy();
	}
	
	public void onSceneChanged()
	{
		mApp.onChangeScene();
		// Resetting the count keeps touches from the previous scene from carrying into the new
		// one.
		UIButton.m_touchCount = 0;
	}
	
	/// <summary>
	/// Needs Map flow, a logged-in social platform, network reachability and a full login. Every
	/// true result stores the current UTC time, so calling it has a side effect.
	/// </summary>
	public bool checkInvite()
	{
		if (GlobalVars.CurAppFlow != TAppFlow.Map)
			return false;

		if (!SocialManager.Instance.CurrentPlatform.IsLogin
		    || Application.internetReachability == NetworkReachability.NotReachable)
		{
			return false;
		}
		
		if (!LoginManager.Instance.IsFullLogin)
		{
			return false;
		}
				
		// Check the date, if it's at least a week, return true, and set the date to today's date, else return false;
		if (PlayerPrefs.HasKey("fbInvite"))
		{
			// The stored value is written by ToString below and read back with Parse.
			var lastDate = DateTime.Parse(PlayerPrefs.GetString("fbInvite"));
			
			// A date stored 8 days ago gives 8 ≥ 7, so this returns true and restarts the
			// seven-day wait.
			if (DateTime.UtcNow.Subtract(lastDate).TotalDays >= 7d)
			{
				PlayerPrefs.SetString("fbInvite", DateTime.UtcNow.ToString());
				return true;
			}
			
			return false;
		}
		else
		{
			// On first use more than 5 stages are needed: 6 passes, 5 does not.
			if (GlobalVars.AvailabeStageCount > 5)
			{
				PlayerPrefs.SetString("fbInvite", DateTime.UtcNow.ToString());
				return true;
			}
			
			return false;
		}
	}
	
	private void onDoInvite()
	{
		SocialManager.Instance.CurrentPlatform.inviteFriends();
	}
	
	private IEnumerator startToChangeToMain(bool showIcon)
	{
		m_isChangingScene = true;
		UILoading.Instance.show(true, true);
		yield return new WaitForSeconds(m_loadingTime);
		yield return Application.LoadLevelAsync("loading");
		onSceneUnload();
		yield return Application.LoadLevelAdditiveAsync("main");
		UIDrawer.Singleton.clear();
		onSceneChanged();
		yield return null;
		LoadingState.hide();
		// Expects the main scene to contain camera3DAnchor with a CameraAttach component.
		var camera_attach = GameObject.Find("camera3DAnchor").GetComponent<CameraAttach>();
		camera_attach.PlayStartMove();
	
		if (Instance.checkInvite() && UIInvitePopup.Instance != null)
		{
			UIInvitePopup.Instance.show();
		}
		
		// Cleared only after the invite check, so Update cannot force a login switch in the
		// meantime.
		m_isChangingScene = false;
	}

	private void Awake()
	{
		// Debug builds overwrite the Kii initializer's credential fields before anything else
		// runs.
		if (Debug.isDebugBuild)
		{
			m_kiiInit.AppID = "YOUR_KII_APP_ID";
			m_kiiInit.AppKey = "YOUR_KII_APP_KEY";
		}

		m_instance = this;
		useGUILayout = false;
		Application.LoadLevel("login");
		m_currentScene = "login";
		
		// "zh" with country "TW" gives Chinese_th, other "zh" gives Chinese, and every other
		// system language gives English.
		if (PluginManager.SystemLanguage == "zh")
		{
			if (PluginManager.SystemCountry == "TW")
			{
				CurLanguage = Language.Chinese_th;
			}
			else
			{
				CurLanguage = Language.Chinese;
			}
		}
		else
		{
			CurLanguage = Language.English;
		}
		
		foreach (var atlas in m_atlas)
		{
			atlas.switchTex(CurLanguage);
			// Dropping the English atlas reference lets the UnloadUnusedAssets call below free it.
			atlas.m_enAtlas = null;
		}
		
		Resources.UnloadUnusedAssets();
		// The handler is subscribed before restoring, so restored purchases reach checkPurchase.
		Unibiller.onPurchaseCompleteEvent += DataManager.Instance.checkPurchase;
		Unibiller.restoreTransactions();
	}

	void Start()
	{
		// mApp exists only from Start on, which is why the quit and pause handlers check for null.
		mApp = new CapsApplication();
		mApp.mCoroutineStarter = this;
		
		DontDestroyOnLoad(GameObject.Find("GlobalObject"));
		
		mApp.Init();
		
		GlobalVars.CurLanguage = CurLanguage;
		
		if (Debug.isDebugBuild)
		{
			m_versionString = Resources.Load<TextAsset>("version").text;
		}
		
		Notify.mInstance.Init();
		asdfewq.qqsdfwerfdss();
	}
	
	void Update()
	{
		mApp.Update();
		
		// A device change forces a return to login unless the flow is KreyaStrServer or a scene
		// change is already running.
		if (LoginManager.Instance.IsChangeDevice
		    && GlobalVars.CurAppFlow != TAppFlow.KreyaStrServer
		    && !m_isChangingScene)
		{
			changeSceneToLogin();
		}
		
		// Do login when game is in main scene and first login fail!
		if (GlobalVars.CurAppFlow == TAppFlow.Map && LoginManager.Instance.UpdateFailCount == 1)
		{
			// Raising the count to 2 before retrying makes this fire once; later counts never
			// equal 1 here.
			LoginManager.Instance.UpdateFailCount += 1;
			LoginManager.Instance.updateUser(false);
		}
	}
	
	void FixedUpdate()
	{
		mApp.FixedUpdate();
	}
	
	void OnLevelWasLoaded(int level) 
	{
	}
	
	void OnApplicationQuit()
	{
		if (mApp != null)
		{
			mApp.OnApplicationQuit();
		}
	}
	
	public void OnApplicationPause(bool pause)
	{
		if (mApp != null)
		{
			mApp.OnApplicationPause(pause);
		}
	}
	
	void OnDestroy()
	{
		m_instance = null;
	}
	
	void OnGUI()
	{
		if (Debug.isDebugBuild)
		{
			GUI.contentColor = Color.black;
			// m_versionString is loaded only in debug builds, matching this check; the label sits
			// 20 pixels above the bottom edge.
			GUI.Label(new Rect(0, Screen.height - 20, 300, 20), m_versionString);
		}
	}
}
