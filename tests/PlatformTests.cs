/*
 * Drives the game's store, purchase checks, LJ channel orders, notifications, push tags, cheat
 * panel and some in-game animations through the test engine. It then asserts on gold, save keys,
 * recorded native calls and the requests the game sent. A module initializer points LJSDK_SERVER,
 * PAY_SERVER and PAY_RESTORE_SERVER at a free loopback port before any game type loads. Serve
 * starts one HttpListener on that port on first use; later calls only swap the answer function and
 * clear the request log. A test sets the answer, triggers game code, then polls with RunUntil,
 * which steps engine frames until a condition holds, and reads the paths received through
 * Requests.
 */
using System.Net;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;
using UnityEngine;
using Xunit;

/// <summary>
/// Store, notifications, push tags, the LJ channel and pay servers, the cheat panel and in-game pieces (jobs 7, 20-25).
/// </summary>
public class PlatformTests : GameTest
{
	/// <summary>
	/// Created on the first Serve call and never stopped here, so every later test in the class
	/// reuses the same listener and port.
	/// </summary>
	static HttpListener s_server;
	/// <summary>
	/// Read by the listener loop for each request, so replacing it changes the replies without
	/// restarting the listener.
	/// </summary>
	static Func<string, string, string> s_answer;
	/// <summary>
	/// Path and query of each request since the last Serve call, in arrival order. Every access
	/// locks the list because the listener loop adds to it from a pool thread.
	/// </summary>
	static readonly List<string> s_requests = new List<string>();

	// LJSDK reads LJSDK_SERVER once into a static readonly field, so it is set before any game type is touched.
	[ModuleInitializer]
	internal static void PointLJServerHere()
	{
		// A preset LJSDK_SERVER is kept as is, and then the two pay variables are not set here
		// either.
		if (Environment.GetEnvironmentVariable("LJSDK_SERVER") != null)
			return;
		// Binding to port 0 lets the system pick a free port. The probe stops at once so that
		// Serve's HttpListener can take the same port later.
		var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		Environment.SetEnvironmentVariable("LJSDK_SERVER", "http://127.0.0.1:" + port + "/LJ/");
		// Both pay servers share the LJ host and port under the paths /pay and /restore, so one
		// listener answers all three.
		Environment.SetEnvironmentVariable("PAY_SERVER", Root + "pay");
		Environment.SetEnvironmentVariable("PAY_RESTORE_SERVER", Root + "restore");
	}

	static string Root => new Uri(Environment.GetEnvironmentVariable("LJSDK_SERVER")).GetLeftPart(UriPartial.Authority) + "/";

	/// <summary>Plays the server on this machine: answer(path and query, form body) gives the reply text.</summary>
	static void Serve(Func<string, string, string> answer)
	{
		// Set before the early return so that a new answer also reaches a listener that is already
		// running.
		s_answer = answer;
		lock (s_requests) s_requests.Clear();
		if (s_server != null)
			return;
		s_server = new HttpListener();
		s_server.Prefixes.Add(Root);
		s_server.Start();
		// The loop handles one request at a time: it awaits a context, replies, and only then
		// waits for the next one.
		Task.Run(async () =>
		{
			while (true)
			{
				HttpListenerContext context = await s_server.GetContextAsync();
				string url = context.Request.Url.PathAndQuery;
				// The whole body is URL-decoded in one piece, so an answer sees text such as
				// data={...} with the JSON readable after the "data=" prefix.
				string body = WebUtility.UrlDecode(new StreamReader(context.Request.InputStream).ReadToEnd());
				// Logged before the answer runs, so an answer that calls Requests() counts the
				// current request as well.
				lock (s_requests) s_requests.Add(url);
				string text;
				// A throwing answer turns into an empty reply with status 500; tests use this to
				// make the server look down.
				try { text = s_answer(url, body); }
				catch (Exception e) { text = ""; context.Response.StatusCode = 500; Console.WriteLine(e); }
				byte[] reply = Encoding.UTF8.GetBytes(text);
				context.Response.OutputStream.Write(reply);
				context.Response.Close();
			}
		});
	}

	static string[] Requests()
	{
		lock (s_requests) return s_requests.ToArray();
	}

	static void RunUntil(Func<bool> done)
	{
		// At most 200 steps, each 0.1 s of game time plus 10 ms of real time so the listener
		// thread can reply. The final assert fails the test if done never became true.
		for (int i = 0; i < 200 && !done(); i++)
		{
			Engine.Frame(0.1f);
			Thread.Sleep(10);
		}
		Assert.True(done());
	}

	static void StartGame()
	{
		Program.BuildGlobalObject();
		Run(1);
	}

	/// <summary>The map's store cell of "Coins_1", the store's first item.</summary>
	static UIStoreCell StoreCell() => UIStorePanel.Instance.m_grid.GetComponentsInChildren<UIStoreCell>(true)[0];

	static UIWindow Buying => UIWindowManager.Singleton.GetUIWindow("UIBuying");

	[Fact]
	public void StorePurchaseEndsUnpaidAndAPaidOneIsCreditedOnceAfterThePayServerVerifiesIt()
	{
		// With no purchase set to succeed, the click ends as cancelled and gold is unchanged.
		MapScene.Enter(() => { });
		SaveDataInJson save = SaveDataInJson.Instance;
		int gold = DataManager.Instance.Gold;
		StoreCell().onClick();
		Assert.Equal("coins_60", GlobalVars.PurchasingItemName);
		Run(0.5f);
		Assert.True(GlobalVars.PurchaseCancel);
		Assert.False(GlobalVars.PurchaseSuc);
		Assert.False(Buying.Visible);
		Assert.Equal(gold, DataManager.Instance.Gold);

		// A paid purchase goes with its receipt to the pay server, which refuses the first and verifies the next:
		// only the verified one is credited, once.
		Serve((url, body) => JsonDocument.Parse(body.Substring("data=".Length)).RootElement.TryGetProperty("Token", out JsonElement token)
			? "{\"Token\":\"" + token + "\",\"VerifyStatus\":" + (Requests().Length > 1 ? "true" : "false") + "}" : "{}");
		// The answer verifies only once the log already holds more than one request, counting the
		// current one, so the first purchase is refused after a single request. The second
		// purchase then brings the total to three.
		Unibiller.TestSucceedNextPurchase = true;
		StoreCell().onClick();
		RunUntil(() => Requests().Length == 1);
		Unibiller.TestSucceedNextPurchase = true;
		StoreCell().onClick();
		RunUntil(() => Requests().Length == 3);
		// Only the verified coins_60 purchase is credited, adding 120 gold.
		Assert.Equal(gold + 120, DataManager.Instance.Gold);
		Assert.True(GlobalVars.PurchaseSuc);
		Assert.Equal(99, save.GetInt("PurchaseInTotal"));

		// During a sync the bought id is only kept; restoreIap credits it afterwards, once.
		LoginManager.Instance.IsInSyncUser = true;
		// During a sync, onPurchaseFinish adds 499 to PurchaseInTotal at once but leaves gold
		// untouched.
		PluginManager.Instance.onPurchaseFinish("coins_330");
		LoginManager.Instance.IsInSyncUser = false;
		Assert.Equal(gold + 120, DataManager.Instance.Gold);
		Assert.Equal(99 + 499, save.GetInt("PurchaseInTotal"));
		// The second restoreIap call must add nothing: gold rises by 330 only once.
		save.restoreIap();
		save.restoreIap();
		Assert.Equal(gold + 120 + 330, DataManager.Instance.Gold);
	}

	[Fact]
	public void QuitSchedulesHeartsFullAndRetentionRemindersOnlyWhenEnabled()
	{
		StartGame();
		GlobalVars.MaxHeartCount = 5;
		GlobalVars.HeartCount = 3;
		// Three of five hearts, with the last heart gained 600 s ago.
		GlobalVars.GetHeartTime = DateTime.UtcNow.AddSeconds(-600);
		Engine.SendApplicationQuit();
		// Exactly one setAlarm call. Its first argument joins four delays with '-', its second
		// numbers them 0 to 3, and its fourth also holds four entries.
		var alarm = Assert.Single(AndroidJavaObject.Calls, c => c.method == "setAlarm").args;
		Assert.Equal(new object[] { "3000-259200-604800-1209600", "0-1-2-3" }, alarm.Take(2));
		Assert.Equal(4, ((string)alarm[3]).Split('-').Length);

		// Switching mIsEnable off cancels the alarms at once and stores NotifyEnable as 0. Init
		// reads that value back, so the next quit schedules nothing.
		Notify.mInstance.mIsEnable = false;
		Assert.Equal("cancelAlarm", AndroidJavaObject.Calls.Last().method);
		Assert.Equal(0, PlayerPrefs.GetInt("NotifyEnable"));
		AndroidJavaObject.Calls.Clear();
		Notify.mInstance.Init();
		Engine.SendApplicationQuit();
		Assert.DoesNotContain(AndroidJavaObject.Calls, c => c.method == "setAlarm");
	}

	[Fact]
	public void PushTagsSayPaidAndChurnedFromTheSave()
	{
		Program.BuildGlobalObject();
		// A nonzero PurchaseInTotal gives the tag paid = yes, and a lastPlayTime 11 hours back
		// gives churned = yes.
		SaveDataInJson.Instance.SetInt("PurchaseInTotal", 99);
		SaveDataInJson.Instance.SetString("lastPlayTime", DateTime.Now.AddHours(-11).ToString());
		Engine.Frame(0.1f);
		Assert.Equal("yes", GameThrive.Tags["paid"]);
		Assert.Equal("yes", GameThrive.Tags["churned"]);

		// A later start: the start stamped lastPlayTime, and no purchase is kept any more.
		SaveDataInJson.Instance.DeleteKey("PurchaseInTotal", "ArkEncodingData");
		// The new PluginManager is added while its object is inactive, so m_adjust is assigned
		// before activation runs its startup.
		GameObject again = new GameObject("Plugin");
		again.SetActive(false);
		again.AddComponent<PluginManager>().m_adjust = again.AddComponent<Adjust>();
		again.SetActive(true);
		Engine.Frame(0.1f);
		// Both tags turn to no: the first start stamped lastPlayTime with the current time, and
		// the purchase total has been deleted.
		Assert.Equal("no", GameThrive.Tags["paid"]);
		Assert.Equal("no", GameThrive.Tags["churned"]);
	}

	[Fact]
	public void CoinsTheNativeStoreLeftAreCreditedPerPackAndOnlyOnce()
	{
		Program.BuildGlobalObject();
		Engine.Frame(0.1f);
		SaveDataInJson.Instance.SetInt("firstCharge", 1);
		int gold = DataManager.Instance.Gold;
		// Two coins_330 packs are left over. The first giveCunsumeItem credits 2 × 330 = 660, and
		// the second call must credit nothing more.
		PlayerPrefs.SetInt("coins_330", 2);
		PluginManager.Instance.giveCunsumeItem();
		PluginManager.Instance.giveCunsumeItem();
		Assert.Equal(gold + 660, DataManager.Instance.Gold);
	}

	[Fact]
	public void LJOrderCheckFailsOnNoResultOrRetriedItemAndRefusesAPaidAnswerWithAWrongSign()
	{
		MapScene.Enter(() => { });
		GameObject global = GameObject.Find("GlobalObject");
		// Enabling LJSDK and sending onLoginSuccess to GlobalObject routes the store through the
		// LJ channel.
		LJSDK.Instance.enabled = true;
		global.SendMessage("onLoginSuccess", "{\"username\":\"u\",\"uid\":\"1\",\"channelid\":\"c\",\"productcode\":\"p\",\"token\":\"t\",\"channeluid\":\"cu\",\"customparams\":\"\",\"channellabel\":\"l\"}");
		int gold = DataManager.Instance.Gold;
		MapScene.Tap(MapScene.Window<UIMapHeart>(), "StoreBtn");
		Assert.Equal("￥6", StoreCell().m_price.text);
		Assert.False(StoreCell().m_discountBg.gameObject.activeSelf);
		StoreCell().onClick();
		// The LJ pay call gets 600 as its first argument and Root + LJ/paycallback as its fifth.
		object[] pay = Assert.Single(AndroidJavaObject.Calls, c => c.method == "pay").args;
		Assert.Equal(600, pay[0]);
		Assert.Equal(Root + "LJ/paycallback", pay[4]);
		// The order id is the text before the first comma of the fourth argument.
		string order = ((string)pay[3]).Split(',')[0];
		Assert.True(Buying.Visible);

		// Each answer must fail the purchase: "no result", a retried item, and a paid answer whose
		// sign does not match.
		foreach (string answer in new[] { "no result", "has retried item", "has payed,coins_60,0123456789abcdef0123456789abcdef" })
		{
			// The flags are reset so that each round's RunUntil waits for that round's own
			// failure.
			GlobalVars.PurchaseFailed = GlobalVars.PurchaseCancel = false;
			Serve((url, body) => answer);
			global.SendMessage("onPaySuccess", "");
			RunUntil(() => GlobalVars.PurchaseFailed);
			Assert.True(GlobalVars.PurchaseCancel);
			// Serve cleared the log, so each round shows exactly one checkorder request for the
			// same order.
			Assert.Equal(new[] { "/LJ/checkorder?order=" + order }, Requests());
		}
		Assert.Equal(gold, DataManager.Instance.Gold);
		// None of the three answers adds anything to the save's buyed list.
		Assert.Empty((System.Collections.ArrayList)SaveDataInJson.Instance.m_ht["buyed"]);
	}

	[Fact]
	public void LJRestoreHidesTheBuyingWindowWithNoOpenOrderOrWhenItsCheckFails()
	{
		StartGame();
		Serve((url, body) => "no result");
		// With LJSDK disabled, RestoreOrder leaves the window hidden and sends no request.
		LJSDK.Instance.RestoreOrder();
		Assert.False(Buying.Visible);

		LJSDK.Instance.enabled = true;
		// Once enabled, RestoreOrder shows the window and asks getorder with the device id. The
		// answer "no result" means there is no open order, so the window closes.
		LJSDK.Instance.RestoreOrder();
		Assert.True(Buying.Visible);
		RunUntil(() => !Buying.Visible);
		string getOrder = "/LJ/getorder?id=" + SystemInfo.deviceUniqueIdentifier;
		Assert.Equal(new[] { getOrder }, Requests());

		// An open order whose check answers "no result", then one whose check server stays down for the five tries.
		foreach (bool down in new[] { false, true })
		{
			// getorder now returns the open order o1, and the check either answers "no result" or
			// throws, which the listener turns into a 500 reply.
			Serve((url, body) => url == getOrder ? "o1" : down ? throw new IOException() : "no result");
			LJSDK.Instance.RestoreOrder();
			Assert.True(Buying.Visible);
			RunUntil(() => { Run(0.4f); return !Buying.Visible; }); // half a second a step: the check waits 3 s between its tries
			// One getorder plus one check gives 2 requests; one getorder plus five failed check
			// tries gives 6.
			Assert.Equal(down ? 6 : 2, Requests().Length);
		}
	}

	[Fact]
	public void PayServerCheckAtTheSettingCreditsOnlyAVerifiedAnswerWithTheSentToken()
	{
		StartGame();
		// Sets the pay URLs here too, because the module initializer leaves them unset when
		// LJSDK_SERVER came from outside.
		Environment.SetEnvironmentVariable("PAY_SERVER", Root + "pay");
		Environment.SetEnvironmentVariable("PAY_RESTORE_SERVER", Root + "restore");
		string token = null;
		var sent = new List<JsonElement>();
		Serve((url, body) =>
		{
			JsonElement data = JsonDocument.Parse(body.Substring("data=".Length)).RootElement;
			lock (sent) sent.Add(data);
			if (!data.TryGetProperty("Token", out JsonElement sentToken))
				return "{}";
			// The sent Token is echoed back unless token is set; in that case the reply carries
			// that value instead.
			return "{\"Token\":\"" + (token ?? sentToken.GetString()) + "\",\"VerifyStatus\":true}";
		});
		var item = new PurchasableItem { Id = "coins_60", localizedPriceString = "$0.99" };
		GlobalVars.PurchasingItemName = "coins_60";
		int gold = DataManager.Instance.Gold;
		// This sends a check with the product id, then a confirm with the receipt, both to /pay.
		// Gold rises by 120 after the verified answer.
		DataManager.Instance.checkPurchase(item, "receipt-1");
		RunUntil(() => { lock (sent) return sent.Count == 2; });
		Assert.Equal(new[] { "/pay", "/pay" }, Requests());
		Assert.Equal("check", sent[0].GetProperty("opid").GetString());
		Assert.Equal("coins_60", sent[0].GetProperty("ProductID").GetString());
		Assert.Equal("confirm", sent[1].GetProperty("opid").GetString());
		Assert.Equal("receipt-1", sent[1].GetProperty("Receipt").GetString());
		RunUntil(() => DataManager.Instance.Gold == gold + 120);

		// From here the verified answer carries a token different from the one sent. The window
		// closes, no request follows within the next half second, and gold stays as it was.
		token = "1";
		Buying.ShowWindow();
		DataManager.Instance.checkPurchase(item, "receipt-2");
		RunUntil(() => !Buying.Visible);
		Run(0.5f);
		Assert.Equal(3, Requests().Length);
		Assert.Equal(gold + 120, DataManager.Instance.Gold);

		// A restore is posted to /restore with opid "restore" and this device's id.
		DataManager.Instance.restoreFromServer();
		RunUntil(() => { lock (sent) return sent.Count == 4; });
		Assert.Equal("/restore", Requests()[3]);
		Assert.Equal("restore", sent[3].GetProperty("opid").GetString());
		Assert.Equal(GlobalVars.GetDeviceID(), sent[3].GetProperty("DeviceID").GetString());
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void CheatButtonsChangeMoneyHeartsAndStageInADebugBuildOnly(bool debugBuild)
	{
		// The whole test runs once as a debug build and once as a release build.
		Debug.isDebugBuild = debugBuild;
		StartGame();
		int gold = DataManager.Instance.Gold;
		GlobalVars.HeartCount = 2;
		GlobalVars.AvailabeStageCount = GlobalVars.HeadStagePos = 12;
		// Holding the mouse near the top-left corner for 1.2 s comes before the cheat buttons are
		// clicked.
		Engine.SetMouse(new Vector3(10, Screen.height - 10, 0), true);
		Run(1.2f);
		Engine.SetMouse(Vector3.zero, false);
		foreach (string button in new[] { "add\nmoney", "add one\nheart", "set \nstage" })
		{
			Engine.ClickGUI(button);
			Engine.Frame(0.1f);
		}
		// An emptied money field reads as 0 and the rest of the panel still works.
		Engine.TypeGUI("10000", "");
		// With the money field emptied, a further heart click still works.
		Engine.ClickGUI("add one\nheart");
		Engine.Frame(0.1f);
		// In a debug build: gold rises by 10000 from the one money click, hearts go from 2 to 4
		// after two heart clicks, and set stage puts HeadStagePos at 0. AvailabeStageCount stays
		// at 12 in both builds.
		Assert.Equal(debugBuild ? gold + 10000 : gold, DataManager.Instance.Gold);
		Assert.Equal(debugBuild ? 4 : 2, GlobalVars.HeartCount);
		Assert.Equal(debugBuild ? 0 : 12, GlobalVars.HeadStagePos);
		Assert.Equal(12, GlobalVars.AvailabeStageCount);
	}

	[Fact]
	public void AMovesItemTakenIntoAStageFliesInAndAddsItsMoves()
	{
		MapScene.Enter(() =>
		{
			GlobalVars.AvailabeStageCount = GlobalVars.HeadStagePos = 5;
			DataManager.Instance.giveItem("ItemPreGame_AddStep", 1);
		});
		Program.Tap(MapScene.Stage(5).gameObject);
		UIStageInfo info = MapScene.Window<UIStageInfo>();
		// Item1 takes the held add-moves item into the stage.
		MapScene.Tap(info, "Item1");
		MapScene.Tap(info, "PlayBtn");
		for (int i = 0; i < 20 && Application.loadedLevelName != "game"; i++)
			Engine.Frame(0.1f);
		Engine.Frame(0.1f);
		GameLogic logic = GameLogic.Singleton;
		UILabel steps = MapScene.Window<UIGameBottom>().GetChildComponent<UILabel>("Step");
		// The counter first shows 22, with time paused and moves blocked while the item flies.
		Assert.Equal("22", steps.text);
		Assert.True(logic.PauseTime && logic.m_blockMove);
		Run(4);
		// After 4 s it shows 29, the playing and current stage data both hold the higher limit,
		// the item is used up and play resumes.
		Assert.Equal("29", steps.text);
		Assert.Equal(29, logic.PlayingStageData.StepLimit);
		Assert.Equal(29, GlobalVars.CurStageData.StepLimit);
		Assert.Equal(0, DataManager.Instance.getItemNumber("ItemPreGame_AddStep"));
		Assert.False(logic.PauseTime || logic.m_blockMove);
	}

	[Fact]
	public void PaceValueIsGoalLeftMinusMovesLeftPlusOneHeldForHalfASecond()
	{
		var pace = new ISlotView();
		// Before any game exists, GetValue returns 1.
		Assert.Equal(1f, pace.GetValue());
		Run(0.6f);
		Engine.SceneLoaded += Program.OnSceneLoaded;
		StartGame();
		// A score stage with stars at 1000, 2000 and 3000 and a limit of 20 moves.
		GlobalVars.CurStageData = new StageData { Target = GameTarget.GetScore, StarScore = new[] { 1000, 2000, 3000 }, StepLimit = 20 };
		CapsAppLaugher.Instance.changeSceneToGame();
		Run(1.5f);
		GameLogic logic = GameLogic.Singleton;
		logic.PlayingStageData.StepLimit = 10;
		logic.m_progress = 200;
		// With 10 of 20 moves left and progress 200 of 1000: (1 − 0.2) − 0.5 + 1 = 1.3.
		Assert.Equal(1.3f, pace.GetValue(), 4);
		logic.m_progress = 800;
		// Progress 800 would give 0.2 − 0.5 + 1 = 0.7, but the old value is held until half a
		// second has passed.
		Assert.Equal(1.3f, pace.GetValue(), 4);
		Run(0.6f);
		Assert.Equal(0.7f, pace.GetValue(), 4);
		// Half the moves are used: 1 − 10/20 = 0.5.
		Assert.Equal(0.5f, pace.GetUsedProgress(), 4);
		logic.PlayingStageData.StepLimit = 0;
		Run(0.6f);
		Assert.Equal(1.19f, pace.GetValue(), 4);
	}

	[Fact]
	public void TweenCurveReachesItsEndAndFiresFinishOnce()
	{
		TweenCurve tween = new GameObject("Fly").AddComponent<TweenCurve>();
		tween.m_from = new Vector3(0, 10, 5);
		tween.m_to = new Vector3(100, 50, 0);
		tween.m_curveYMax = 1f;
		// An empty curve for the arc.
		tween.m_track = new AnimationCurve();
		tween.duration = 1f;
		int finished = 0;
		EventDelegate.Add(tween.onFinished, () => finished++);
		tween.ResetToBeginning();
		tween.Play(true);
		Run(0.5f);
		Assert.InRange(tween.transform.localPosition.x, 30f, 70f);
		Assert.Equal(0, finished);
		Run(1f);
		// The end point takes x from m_to while y and z keep their values from m_from, and finish
		// fires once as the tween disables itself.
		Assert.Equal(new Vector3(100, 10, 5), tween.transform.localPosition);
		Assert.Equal(1, finished);
		Assert.False(tween.enabled);
	}

	[Fact]
	public void AFlyIconStartedAgainMidFlightFliesItsFullTimeAndItsTweenLeavesUnsetCurvesAlone()
	{
		GameObject go = new GameObject("Fly");
		go.transform.localPosition = new Vector3(5, 6, 0);
		TweenUI tween = go.AddComponent<TweenUI>();
		// All three curves share one empty curve.
		tween.m_posCurve = tween.m_scaleCurve = tween.m_alphaCurve = new AnimationCurve();
		tween.duration = 0.5f;
		FlyIcon fly = go.AddComponent<FlyIcon>();
		fly.m_tweens = new UITweener[] { tween };
		fly.m_flyTime = 1f;
		int finished = 0;
		fly.m_finishCallback = () => finished++;
		fly.startFly();
		Run(0.6f);
		// Restarted 0.6 s into a 1 s flight.
		fly.startFly();
		Run(0.6f);
		// 1.2 s after the first start the icon is still shown and unfinished, because the restart
		// began a full new second.
		Assert.True(go.activeSelf);
		Assert.Equal(0, finished);
		// The 0.5 s tween has ended without moving or scaling the icon, since its curves are
		// empty.
		Assert.False(tween.enabled);
		Assert.Equal(new Vector3(5, 6, 0), go.transform.localPosition);
		Assert.Equal(Vector3.one, go.transform.localScale);
		// 1.2 s after the restart the icon hides, and the callback runs once.
		Run(0.6f);
		Assert.False(go.activeSelf);
		Assert.Equal(1, finished);
	}
}
