using System.Text.Json;
using KiiCorp.Cloud.Storage;
using UnityEngine;
using Xunit;

public class SyncTests : GameTest
{
	readonly List<JsonOrg.JsonObject> m_sent = new List<JsonOrg.JsonObject>();
	bool? m_result;

	internal static void StartGame()
	{
		Engine.SceneLoaded += Program.OnSceneLoaded;
		Program.BuildGlobalObject();
		Run(3);
	}

	/// <summary>The server's copy of the account, answered to "sync_user_new" as LoginManager reads it.</summary>
	internal static Func<JsonOrg.JsonObject, string> Server(List<JsonOrg.JsonObject> sent, Action<Dictionary<string, object>> change = null)
	{
		return request =>
		{
			sent.Add(request);
			long now = LoginManager.dateToTimeStamp(DateTime.UtcNow);
			var a = new Dictionary<string, object>
			{
				["id"] = int.Parse(request.GetString("id")), ["action"] = request.GetString("action"), ["time"] = now,
				["device"] = GlobalVars.GetDeviceID(), ["level"] = 5, ["cLevel"] = 4, ["maxHeart"] = 1, ["firstCharge"] = 1,
				["ftue"] = 1, ["gold"] = 777, ["cloudNum"] = 2, ["heart"] = 3, ["heartTime"] = now, ["unlockLevel"] = 0,
				["unlockLevelInGame"] = 0, ["unlockStage"] = 0, ["moon"] = 10, ["exp"] = 0, ["skillFtue"] = 1,
				["items"] = "1|2|3|4", ["scores"] = "900|800|700|600|500", ["stars"] = "3|2|1|1|1", ["fails"] = "0|1|0|0|0",
				["skill"] = "2|1|0|0|0|0|0|0|0|0", ["slot"] = "1|2|0",
			};
			for (int i = 0; i < 8; i++)
				a["archive" + i] = 0;
			change?.Invoke(a);
			return JsonSerializer.Serialize(a);
		};
	}

	void StartWithSave()
	{
		StartGame();
		SaveDataInJson.Instance.saveAntiCheat("gold", new AntiCheat(0) { RealValue = 120 });
		GlobalVars.AvailabeStageCount = 2;
		GlobalVars.HeartCount = 4;
	}

	void AutoLogin()
	{
		LoginManager.Instance.autoLogin(string.Empty, ok => m_result = ok);
		Run(2);
	}

	static string LoadResult => UITip.Instance.m_loadResult.spriteName;

	[Fact]
	public void TheStartSyncsTheSaveOnceAndAppliesTheServersAccount()
	{
		Kii.SetHandler("sync_user_new", Server(m_sent));
		StartGame();

		var sent = Assert.Single(m_sent);
		Assert.Equal("login", sent.GetString("action"));
		Assert.Equal(GlobalVars.GetDeviceID(), sent.GetString("user"));
		Assert.Equal("150", sent.GetString("gold"));
		Assert.Equal("5", sent.GetString("heart"));

		Assert.True(LoginManager.Instance.IsKiiLogin);
		Assert.Equal(777, DataManager.Instance.Gold);
		Assert.Equal(3, GlobalVars.HeartCount);
		Assert.Equal(6, GlobalVars.MaxHeartCount);
		Assert.Equal(5, GlobalVars.AvailabeStageCount);
		Assert.Equal(5, SaveDataInJson.Instance.GetInt("StageAvailableCount"));
		Assert.Equal(new[] { 3, 2, 1, 1, 1, 0 }, GlobalVars.StageStarArray.Take(6));
		Assert.Equal(900, GlobalVars.StageScoreArray[0]);
		Assert.Equal(2, DataManager.Instance.getItemNumber(DataManager.Instance.m_useItems[1]));
		Assert.Equal(2, SkillManager.m_Skills[0].m_curLevel);
		Assert.Equal(1, SkillManager.m_Skills[1].m_curLevel);
		Assert.Equal((SkillType)2, GlobalVars.m_Player.m_SkillSlot[1]);
		Assert.Equal("Loadingsucceed", LoadResult);
		Assert.False(UIChangeDevice.Instance.m_tween.gameObject.activeSelf);
	}

	[Fact]
	public void AnErrorAnswerOrAnUnreachableServerLeavesLocalDataAndEndsWithTheError()
	{
		StartWithSave();
		AutoLogin();
		Assert.False(m_result);
		Assert.Contains("unreachable", LoginManager.Instance.Error);
		Assert.Equal("error", LoadResult);

		m_result = null;
		Kii.SetHandler("sync_user_new", request => "{\"err\":\"no such user\"}");
		AutoLogin();
		Assert.False(m_result);
		Assert.Equal("no such user", LoginManager.Instance.Error);
		Assert.Equal("error", LoadResult);

		Assert.False(LoginManager.Instance.IsKiiLogin);
		Assert.Equal(120, DataManager.Instance.Gold);
		Assert.Equal(4, GlobalVars.HeartCount);
		Assert.Equal(2, GlobalVars.AvailabeStageCount);
		Assert.Equal(0, SaveDataInJson.Instance.GetInt("socialSuccess"));
	}

	[Fact]
	public void ADeviceErrorAtTheStartAppliesNothingAndAsksThePlayer()
	{
		Kii.SetHandler("sync_user_new", Server(m_sent, a => a["dev_error"] = 1));
		StartGame();

		Assert.True(LoginManager.Instance.IsChangeDevice);
		Assert.Equal("change device", LoginManager.Instance.Error);
		Assert.False(LoginManager.Instance.IsKiiLogin);
		Assert.Equal(150, DataManager.Instance.Gold);
		Assert.True(UIChangeDevice.Instance.m_tween.gameObject.activeSelf);
		Assert.Equal("login", Application.loadedLevelName);
	}

	[Fact]
	public void AServerClockTwoHoursOffAtTheStartRaisesTheClockAlertOnceCounted()
	{
		long twoHoursOn = LoginManager.dateToTimeStamp(DateTime.UtcNow.AddHours(2));
		Kii.SetHandler("sync_user_new", Server(m_sent, a => a["time"] = twoHoursOn));
		StartGame();

		GameObject alert = UICheckTime.Instance.m_anchor1;
		Assert.True(LoginManager.Instance.IsKiiLogin);
		Assert.True(alert.activeSelf);
		Assert.Equal(1, PlayerPrefs.GetInt("isCheat"));
		Assert.Equal(1, SaveDataInJson.Instance.GetInt("cheatN"));

		UICamera.Click(GameObject.Find("UICheckTime/Anchor/CloseBtn"));
		Assert.False(alert.activeSelf);
		GlobalVars.CurAppFlow = TAppFlow.Map;
		LoginManager.Instance.updateUser(true);
		Run(2);
		Assert.True(LoginManager.Instance.NeedShowLocalTimeAlert);
		Assert.False(alert.activeSelf);
		Assert.Equal(1, SaveDataInJson.Instance.GetInt("cheatN"));

		// The map sends the player back to the login screen, which shows the alert once.
		CapsAppLaugher.Instance.changeSceneToMain();
		Run(6);
		Assert.Equal("login", Application.loadedLevelName);
		Assert.True(UICheckTime.Instance.m_anchor1.activeSelf);
		Assert.False(LoginManager.Instance.NeedShowLocalTimeAlert);
	}

	[Theory]
	[InlineData("bind failed")]
	[InlineData("_bind_error")]
	public void AFailedBindLeavesThePlayerAnonymousAcrossARestart(string error)
	{
		StartGame();
		FacebookStandIn.SignIn("fb_ann", "Ann");
		Kii.SetHandler("sync_user_new", request => "{\"err\":\"" + error + "\"}");
		LoginManager.Instance.manuLogin(string.Empty, ok => m_result = ok, true);
		Run(3);

		Assert.False(m_result);
		Assert.Equal(GlobalVars.GetDeviceID(), LoginManager.Instance.UserName);
		Assert.Equal(GlobalVars.GetDeviceID(), SaveDataInJson.Instance.GetString("user_name"));
		Assert.Equal(1, PlayerPrefs.GetInt("anonymous"));
		new LoginManager(CapsApplication.Singleton.mCoroutineStarter);
		Assert.False(LoginManager.Instance.CanLogout);
	}
}
