using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	static UIWindowManager Windows => UIWindowManager.Singleton;

	static void StartGame()
	{
		Engine.SceneLoaded += Program.OnSceneLoaded;
		Program.BuildGlobalObject();
		Engine.Frame(0.1f);
	}

	static void Tap(UIWindow window, string button) => UICamera.Click(UIToolkits.FindChild(window.mUIObject.transform, button).gameObject);

	static float LoadingAlpha => UILoading.Instance.GetComponent<UIPanel>().alpha;

	[Fact]
	public void StartShowsLoginDropsLoadingPanelAfterTwoSecondsAndPlaysMapMusic()
	{
		string lang = Environment.GetEnvironmentVariable("LANG");
		Environment.SetEnvironmentVariable("LANG", "zh_TW.UTF-8");
		StartGame();
		Environment.SetEnvironmentVariable("LANG", lang);
		Assert.Equal(Language.Chinese_th, GlobalVars.CurLanguage);
		GameObject panel = GameObject.Find("LoadingPanel");
		Assert.NotNull(panel);
		Run(1.5f);
		Assert.Equal("login", Application.loadedLevelName);
		Assert.True(Windows.GetUIWindow<UILogin>().Visible);
		Assert.Equal("MapMusic", AudioController.LastMusic);
		Assert.True(panel != null && panel.activeInHierarchy);

		Run(1f);
		Assert.True(panel == null || !panel.activeInHierarchy);
	}

	[Fact]
	public void SceneSwitchShowsLoadingSavesBothFilesAndHidesLoadingAgain()
	{
		StartGame();
		Run(2.5f);
		SaveDataInJson.Instance.SetInt("switchMark", 7);
		SaveDataInJson.Instance.SetIntArray("switchMark", new[] { 4, 2 });

		Tap(Windows.GetUIWindow<UILogin>(), "PlayBtn");
		Run(0.3f);
		Assert.True(UILoading.Instance.gameObject.activeInHierarchy);
		Assert.True(LoadingAlpha > 0f);
		Assert.Equal("Loading the map...", UILoading.Instance.m_loadingText.text);
		Assert.DoesNotContain("switchMark", SaveDataInJson.decryptString(PlayerPrefs.GetString("ArkEncodingData", "")));

		// The map itself is not built here; the loading screen hides before the map's camera is looked up.
		Run(3f);
		Assert.Equal("main", Application.loadedLevelName);
		Assert.Equal(0f, LoadingAlpha);
		Assert.Contains("\"switchMark\":\"7\"", SaveDataInJson.decryptString(PlayerPrefs.GetString("ArkEncodingData")));
		Assert.Contains("\"switchMark\":[4,2]", SaveDataInJson.decryptString(PlayerPrefs.GetString("ArkEncodingIntArrayData")).Replace(" ", ""));

		SaveDataInJson.Instance.SetInt("switchMark", 8);
		CapsAppLaugher.Instance.changeSceneToLogin();
		Run(0.3f);
		Assert.True(LoadingAlpha > 0f);
		Assert.Equal("Back to the title...", UILoading.Instance.m_loadingText.text);
		Run(3f);
		Assert.Equal("login", Application.loadedLevelName);
		Assert.Equal(0f, LoadingAlpha);
		Assert.Contains("\"switchMark\":\"8\"", SaveDataInJson.decryptString(PlayerPrefs.GetString("ArkEncodingData")));
		Assert.True(Windows.GetUIWindow<UILogin>().Visible);
	}

	[Fact]
	public void EscapeOpensAndClosesQuitConfirmButNotWhileWaiting()
	{
		StartGame();
		Run(2.5f);
		UIQuitConfirm confirm = Windows.GetUIWindow<UIQuitConfirm>();
		Engine.PressKey(KeyCode.Escape);
		Engine.Frame(0.1f);
		Assert.True(confirm.Visible);
		Engine.PressKey(KeyCode.Escape);
		Engine.Frame(0.1f);
		Assert.False(confirm.Visible);

		Windows.GetUIWindow<UIWait>().StartWait(-1f, "wait");
		Engine.PressKey(KeyCode.Escape);
		Engine.Frame(0.1f);
		Assert.False(confirm.Visible);
		Assert.False(Engine.QuitRequested);
	}

	[Fact]
	public void MessageBoxPopupAndWaitRunTheirStoredActions()
	{
		StartGame();
		Run(0.5f);
		var log = new List<string>();

		UIMessageBox box = Windows.GetUIWindow<UIMessageBox>();
		box.SetString("sure?");
		box.SetFunc(() => log.Add("box ok"));
		box.ShowWindow();
		Assert.Equal("sure?", box.GetChildComponent<UILabel>("MessageLabel").text);
		Tap(box, "OKBtn");
		Assert.False(box.Visible);

		UIPopup.Instance.show("popup", true, () => log.Add("popup ok"), () => log.Add("popup cancel"));
		Tap(UIPopup.Instance, "CancelBtn");
		UIPopup.Instance.show("popup", false, () => log.Add("popup ok"), null);
		Tap(UIPopup.Instance, "OKBtn");
		Assert.False(UIPopup.Instance.Visible);

		UIWait wait = Windows.GetUIWindow<UIWait>();
		wait.StartWait(1f, "waiting", () => log.Add("ended"), () => log.Add("timeout"));
		Run(0.5f);
		Assert.True(wait.m_isShow);
		Run(0.7f);
		Assert.False(wait.m_isShow);
		Assert.False(wait.Visible);

		wait.StartWaitWithParam(-1f, "waiting", state => log.Add(state.ToString()), () => log.Add("timeout"));
		Run(5f);
		Assert.True(wait.m_isShow);
		wait.EndWait(KiiState.LoginSuccess);
		wait.StartWaitRewardCode(5f, "waiting", (state, reward) => log.Add(state + " " + reward.Value1), null);
		wait.EndWait(RewardState.GetRewardSuccess, new CloudReward { Value1 = "50" });
		Assert.False(wait.m_isShow);
		wait.StartWait(5f, "waiting", () => log.Add("ended"));
		wait.EndWait();

		Assert.Equal(new[] { "box ok", "popup cancel", "popup ok", "timeout", "LoginSuccess", "GetRewardSuccess 50", "ended" }, log);
	}
}
