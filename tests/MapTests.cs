/*
 * Drives the map scene as a player would and checks what it shows and saves. MapScene.Enter runs
 * the start, applies a test's state, switches to the main scene and lets it settle. The tests then
 * tap objects, click windows and step frames through Engine, reading GlobalVars, SaveDataInJson
 * and window visibility. A shorter settle catches an animation midway, as the first test does with
 * the head between two stages. Server answers come from Kii handlers, and friends' requests from
 * FacebookStandIn.
 */
using JsonOrg;
using KiiCorp.Cloud.Storage;
using UnityEngine;
using Xunit;

/// <summary>The map as a player reaches it: the start, the player's state, then the "main" scene the start builds.</summary>
static class MapScene
{
	/// <summary>
	/// The state runs after three seconds of start-up and before the scene change, so the values it
	/// sets are in place when the main scene builds the map. settle is the time given after the
	/// load.
	/// </summary>
	public static void Enter(Action state, float settle = 2.5f)
	{
		Engine.SceneLoaded += Program.OnSceneLoaded;
		Program.BuildGlobalObject();
		Engine.Run(3f);
		state();
		CapsAppLaugher.Instance.changeSceneToMain();
		// Frames of 0.1 s are stepped until the loaded level's name is main.
		while (Application.loadedLevelName != "main")
			Engine.Frame(0.1f);
		Engine.Run(settle);
	}

	public static T Window<T>() where T : UIWindow => UIWindowManager.Singleton.GetUIWindow<T>();

	public static void Tap(UIWindow window, string button) => UICamera.Click(UIToolkits.FindChild(window.mUIObject.transform, button).gameObject);

	/// <summary>
	/// Stage(3) looks up the child "Stage3" of StageObjs.
	/// </summary>
	public static Transform Stage(int n) => GameObject.Find("StageObjs").transform.Find("Stage" + n);
}

public class MapTests : GameTest
{
	[Fact]
	public void MapShowsStarsAndMovesTheHeadToANewStageThenOpensIt()
	{
		MapScene.Enter(() =>
		{
			// Three stages are open with the head on stage 2, so the map moves the head to the new
			// stage 3. Stage 1 has three stars and stage 2 has one.
			GlobalVars.AvailabeStageCount = 3;
			GlobalVars.HeadStagePos = 2;
			GlobalVars.StageStarArray[0] = 3;
			GlobalVars.StageStarArray[1] = 1;
		}, 0.3f);
		Transform head = GameObject.Find("HeadObj").transform;
		float z = head.localPosition.z;
		// After 0.3 s the head is still between stages 2 and 3, at least one unit from each, and
		// the new position is not yet saved.
		Assert.InRange(z, MapScene.Stage(2).localPosition.z + 1, MapScene.Stage(3).localPosition.z - 1);
		Assert.Equal(0, SaveDataInJson.Instance.GetInt("HeadStagePos"));

		Run(1f);
		// One second later the head rests 3 units above stage 3, and position 3 is saved.
		Assert.Equal(MapScene.Stage(3).localPosition + new Vector3(0, 3, 0), head.localPosition);
		Assert.Equal(3, SaveDataInJson.Instance.GetInt("HeadStagePos"));
		Assert.True(MapScene.Stage(3).GetComponentInChildren<ParticleSystem>().isPlaying);
		bool Star(int stage, int n) => UIToolkits.FindChild(MapScene.Stage(stage), "Star" + n).gameObject.activeSelf;
		Assert.True(Star(1, 3));
		Assert.True(Star(2, 1));
		Assert.False(Star(2, 2));
		Assert.False(Star(3, 1));
		// Only open stages show a number. Stage 4 is beyond the three open ones, so its number is
		// hidden and its collider is off.
		Assert.True(UIToolkits.FindChild(MapScene.Stage(3), "Number").gameObject.activeSelf);
		Assert.False(UIToolkits.FindChild(MapScene.Stage(4), "Number").gameObject.activeSelf);
		Assert.False(MapScene.Stage(4).GetComponent<BoxCollider>().enabled);
		Assert.False(MapScene.Window<UIStageInfo>().Visible);

		Run(1.2f);
		Assert.True(MapScene.Window<UIStageInfo>().Visible);
		Assert.Equal(3, GlobalVars.CurStageNum);
		Assert.Equal("Level 3", MapScene.Window<UIStageInfo>().GetChildComponent<UILabel>("Title").text);
	}

	[Fact]
	public void StageClickChecksHeartsAndStoryLockAndDragIsClampedAndWindmillCounts()
	{
		MapScene.Enter(() => GlobalVars.AvailabeStageCount = GlobalVars.HeadStagePos = 15);
		Transform target = GameObject.Find("CameraTarget").transform;
		// Each pass presses at y 0, moves by step ten times one 0.1 s frame apart (±9600 px in
		// all), releases and settles for 3 s. The camera target then rests at its clamp: z about
		// 2634 after the negative drag and about 59 after the positive one.
		foreach (float step in new[] { -960f, 960f })
		{
			Engine.SetMouse(new Vector3(300, 0, 0), true);
			Engine.Frame(0.1f);
			for (int i = 1; i <= 10; i++)
			{
				Engine.SetMouse(new Vector3(300, step * i, 0), true);
				Engine.Frame(0.1f);
			}
			Engine.SetMouse(new Vector3(300, step * 10, 0), false);
			Run(3f);
			Assert.InRange(target.localPosition.z, step < 0 ? 2634f : 59f, step < 0 ? 2635f : 60f);
		}

		// With no hearts and the refill time just reset, tapping stage 5 opens the no-more-hearts
		// window in place of the stage info.
		GlobalVars.HeartCount = 0;
		GlobalVars.GetHeartTime = DateTime.UtcNow;
		Program.Tap(MapScene.Stage(5).gameObject);
		UINoMoreHearts hearts = MapScene.Window<UINoMoreHearts>();
		Assert.True(hearts.Visible);
		Assert.False(MapScene.Window<UIStageInfo>().Visible);
		// A heart given before closing lets the close go on to the stage info for stage 5.
		GlobalVars.HeartCount = 1;
		MapScene.Tap(hearts, "CloseBtn");
		Assert.False(hearts.Visible);
		Assert.True(MapScene.Window<UIStageInfo>().Visible);
		Assert.Equal(5, GlobalVars.CurStageNum);

		MapScene.Tap(MapScene.Window<UIStageInfo>(), "CloseBtn");
		// Stage 10 is locked, so it opens the unlock window rather than the stage info.
		MapController.Instance.OnStageClicked(10);
		Assert.True(UIUnlockStage.Instance.m_isShow);
		Assert.False(MapScene.Window<UIStageInfo>().Visible);
		UIUnlockStage.Instance.onClose();

		// Two taps on the windmill count 2 and save it. After 12 s the animation speed is back at
		// 1 while the count stays 2, and the achievement board shows 2 of 5.
		Program.Tap(GameObject.Find("mission01_windmill1"));
		Program.Tap(GameObject.Find("mission01_windmill1"));
		Assert.Equal(2, GlobalVars.WindMillRotaion);
		Assert.Equal(2, SaveDataInJson.Instance.GetInt("WindMillRotationSpeed"));
		Run(12f);
		Assert.Equal(1f, GameObject.Find("mission01_windmill2").GetComponent<Animator>().speed);
		Assert.Equal(2, GlobalVars.WindMillRotaion);
		MapScene.Tap(MapScene.Window<UIMapHeart>(), "ArchivementBtn");
		Run(1f);
		UIArchivement board = MapScene.Window<UIArchivement>();
		Assert.Equal("2/5", UIToolkits.FindComponent<UILabel>(UIToolkits.FindChild(board.mUIObject.transform, "WindMill"), "ProgressLabel").text);
	}

	[Fact]
	public void TheFlatMapOpensAClickedStage()
	{
		MapScene.Enter(() =>
		{
			// With the 3D map off, the stage buttons are in the UIMap window, and a tap opens both
			// stage info windows.
			GlobalVars.Use3DMap = false;
			GlobalVars.AvailabeStageCount = GlobalVars.HeadStagePos = 3;
		});
		MapScene.Tap(MapScene.Window<UIMap>(), "Stage2");
		Assert.Equal(2, GlobalVars.CurStageNum);
		Assert.True(MapScene.Window<UIStageInfo>().Visible);
		Assert.True(MapScene.Window<UIFriendStageInfo>().Visible);
	}

	[Fact]
	public void MapMeshKeepsItsTwoUVSetsApart()
	{
		GameObject map = new GameObject("Map");
		// The fields are set while the object is inactive, and the mesh is read only after
		// activation.
		map.SetActive(false);
		map.AddComponent<MeshFilter>();
		CustomMesh curve = map.AddComponent<CustomMesh>();
		curve.m_cells = 1;
		curve.m_yMax = 0.5f;
		curve.m_hasSecondUV = true;
		map.SetActive(true);
		Mesh mesh = map.GetComponent<MeshFilter>().sharedMesh;
		// Vertex 7 has first-set v 0.5, matching m_yMax, and second-set v 1.
		Assert.Equal(new Vector2(1f, 0.5f), mesh.uv[7]);
		Assert.Equal(new Vector2(1f, 1f), mesh.uv2[7]);
	}

	[Fact]
	public void GoldKeyBoughtOnTheServerUnlocksTheStoryStage()
	{
		MapScene.Enter(() => GlobalVars.AvailabeStageCount = GlobalVars.HeadStagePos = 10);
		JsonObject sent = null;
		Kii.SetHandler("buy_gold_key", arg => { sent = arg; return "{\"gold\":120,\"level\":10}"; });
		MapController.Instance.OnStageClicked(10);
		UIUnlockStage unlock = UIUnlockStage.Instance;
		Assert.True(unlock.m_isShow);
		// Before the buy the player has no gold key: "0/1" at a price of 30, and the gold-key
		// unlock button is hidden.
		Assert.Equal("0/1", unlock.m_goldNumText.text);
		Assert.Equal("30", unlock.m_btnPrice.text);
		Assert.False(unlock.m_unlockBtns[1].gameObject.activeSelf);

		unlock.onGoldKey();
		Assert.Equal("30", unlock.m_goldKeyPrice.text);
		unlock.doBuyGoldKey();
		// The wait window shows while the buy_gold_key call is out. After a second the handler has
		// seen level "10", and the answer's gold 120 and unlock count are applied.
		Assert.True(MapScene.Window<UIWait>().Visible);
		Run(1f);
		Assert.Equal("10", sent.GetString("level"));
		Assert.Equal(120, DataManager.Instance.Gold);
		Assert.Equal(10, GlobalVars.getUnlockStageCount());
		Assert.False(MapScene.Window<UIWait>().Visible);
		Assert.False(unlock.m_isShow);

		Run(2.5f);
		Assert.True(MapScene.Window<UIStageInfo>().Visible);
		MapScene.Tap(MapScene.Window<UIStageInfo>(), "CloseBtn");
		MapController.Instance.OnStageClicked(10);
		Assert.True(MapScene.Window<UIStageInfo>().Visible);
		Assert.False(unlock.m_isShow);
	}

	[Fact]
	public void BronzeKeysFromFriendsAndSearchLevelsUnlockToo()
	{
		MapScene.Enter(() =>
		{
			GlobalVars.AvailabeStageCount = GlobalVars.HeadStagePos = 30;
			SaveDataInJson.Instance.SetInt("unlockStageNum", 10);
		});
		// Signed in as the full login (job 5) leaves it: friends' key requests are read.
		FacebookStandIn.SignIn("me", "Me", ("f1", "Ann"), ("f2", "Bob"), ("f3", "Cy"));
		LoginManager.Instance.IsFullLogin = true;
		FacebookStandIn.AddRequest("f1", "giveKey_20");
		FacebookStandIn.AddRequest("f2", "giveKey_20");
		FacebookStandIn.AddRequest("f3", "giveKey_10");
		UIUnlockStage unlock = UIUnlockStage.Instance;
		MapController.Instance.OnStageClicked(20);
		Run(0.3f);
		// A key counts only for the stage its request names. Two giveKey_20 and one giveKey_10
		// make 2 of 3, and the bronze button stays hidden until a third giveKey_20 arrives.
		Assert.Equal("2/3", unlock.m_bronzeNumText.text);
		Assert.False(unlock.m_unlockBtns[0].gameObject.activeSelf);
		unlock.onClose();
		FacebookStandIn.AddRequest("f3", "giveKey_20");
		MapController.Instance.OnStageClicked(20);
		Run(0.3f);
		Assert.Equal("3/3", unlock.m_bronzeNumText.text);
		Assert.True(unlock.m_unlockBtns[0].gameObject.activeSelf);
		unlock.onUnlockBronze();
		Assert.Equal(UnlockUseage.bronze, GlobalVars.m_unlockData.m_useage);
		Assert.Equal(20, GlobalVars.getUnlockStageCount());
		Run(2.5f);
		Assert.True(MapScene.Window<UIStageInfo>().Visible);
		MapScene.Tap(MapScene.Window<UIStageInfo>(), "CloseBtn");

		SaveDataInJson.Instance.SetInt("unlockItemNumber", 1);
		// lastSearchTime is stored as a local DateTime string. One hour ago leaves a timer
		// starting at 23: with the start button off, while two days ago enables it.
		SaveDataInJson.Instance.SetString("lastSearchTime", DateTime.Now.AddHours(-1).ToString());
		MapController.Instance.OnStageClicked(30);
		Assert.Equal("1/3", unlock.m_itemNumText.text);
		UIUnlockSearch search = unlock.m_searchPanel;
		unlock.onItem();
		Assert.True(search.m_isShow && search.gameObject.activeInHierarchy);
		Assert.True(search.m_timerObj.activeSelf);
		Assert.StartsWith("23:", search.m_timer.text);
		Assert.False(search.m_startBtn.isEnabled);
		SaveDataInJson.Instance.SetString("lastSearchTime", DateTime.Now.AddDays(-2).ToString());
		search.onClickClose();
		unlock.onItem();
		Assert.True(search.m_startBtn.isEnabled);
		Assert.False(search.m_timer.gameObject.activeInHierarchy);
		search.onClickStart();
		Assert.Equal(UnlockUseage.item, GlobalVars.m_unlockData.m_useage);
		// Starting the search sets item usage and opens the stage info for a play limited to 25
		// steps.
		Assert.Equal(25, GlobalVars.CurStageData.StepLimit);
		Assert.True(MapScene.Window<UIStageInfo>().Visible);
		MapScene.Tap(MapScene.Window<UIStageInfo>(), "CloseBtn");

		SaveDataInJson.Instance.SetInt("unlockItemNumber", 3);
		MapController.Instance.OnStageClicked(30);
		// With three items the item unlock button shows, and unlocking removes both the item count
		// and the last search time from the save.
		Assert.True(unlock.m_unlockBtns[2].gameObject.activeSelf);
		unlock.onUnlockItem();
		Assert.Equal(30, GlobalVars.getUnlockStageCount());
		Assert.False(SaveDataInJson.Instance.HasKeyInt("unlockItemNumber"));
		Assert.False(SaveDataInJson.Instance.HasKeyInt("lastSearchTime"));
	}

	[Fact]
	public void MapHudShowsHeartsCoinsAndRefillTimeAndOpensItsPanels()
	{
		MapScene.Enter(() =>
		{
			GlobalVars.AvailabeStageCount = GlobalVars.HeadStagePos = 36;
			GlobalVars.HeartCount = 3;
			GlobalVars.GetHeartTime = DateTime.UtcNow.AddSeconds(-125);
		});
		UIMapHeart hud = MapScene.Window<UIMapHeart>();
		Assert.True(hud.Visible);
		Assert.Equal("3", hud.GetChildComponent<UILabel>("HeartNum").text);
		Assert.Equal("150", hud.GetChildComponent<UILabel>("MoneyNumber").text);
		// The refill timer shows 30 minutes less the 125 s already passed (27:55), with a few
		// seconds allowed for time passing during the entry.
		Assert.Matches("^27:5[0-5]$", hud.GetChildComponent<UILabel>("Time").text);
		Assert.False(hud.GetChildComponent<UILabel>("FullText").gameObject.activeSelf);

		MapScene.Tap(hud, "HeartBtn");
		Assert.True(MapScene.Window<UINoMoreHearts>().Visible);
		MapScene.Tap(hud, "bagBtn");
		Assert.True(UIInventory.Instance.m_isShow);
		MapScene.Tap(hud, "StoreBtn");
		Assert.True(UIStorePanel.Instance.IsShow);
		MapScene.Tap(hud, "MainSkillBtn");
		Assert.True(UISkill.Instance.IsShow);
		MapScene.Tap(hud, "ArchivementBtn");
		Assert.True(MapScene.Window<UIArchivement>().Visible);

		// Five hearts is full here, so the full text replaces the timer.
		GlobalVars.HeartCount = 5;
		Run(0.2f);
		Assert.True(hud.GetChildComponent<UILabel>("FullText").gameObject.activeSelf);
		Assert.False(UIToolkits.FindChild(hud.mUIObject.transform, "TimeNumber").gameObject.activeSelf);
		Assert.Equal("5", hud.GetChildComponent<UILabel>("HeartNum").text);
	}

	[Fact]
	public void BagListsUnlockedItemsAndANewStageGivesItsItemOnce()
	{
		MapScene.Enter(() =>
		{
			// The head is on 7 with 8 open, so reaching the new stage 8 opens its stage info and a
			// gift of 3 Color Bombs.
			GlobalVars.AvailabeStageCount = 8;
			GlobalVars.HeadStagePos = 7;
			DataManager.Instance.giveItem("ItemPreGame_AddStep", 2);
		}, 3f);
		UIUnlockItem gift = UIUnlockItem.Instance;
		Assert.True(MapScene.Window<UIStageInfo>().Visible);
		Assert.True(gift.m_anchor.activeSelf);
		Assert.Equal("You got 3 x Color Bomb as a gift!", gift.m_giveTip.text);
		gift.onClick();
		Run(0.5f);
		Assert.False(gift.m_anchor.activeSelf);
		Assert.Equal(3, DataManager.Instance.getItemNumber("ItemPreGame_AddEatColor"));
		Assert.Equal(8, SaveDataInJson.Instance.GetInt("unlockLevel"));
		UIMapHeart hud = MapScene.Window<UIMapHeart>();
		Assert.True(UIToolkits.FindChild(hud.mUIObject.transform, "UIhualan").gameObject.activeSelf);
		Assert.False(hud.m_stUI.gameObject.activeSelf);

		MapScene.Tap(MapScene.Window<UIStageInfo>(), "CloseBtn");
		// Clicking stage 8 again gives no second gift, so the Color Bomb count stays 3.
		MapController.Instance.OnStageClicked(8);
		Run(0.5f);
		Assert.False(gift.m_anchor.activeSelf);
		Assert.Equal(3, DataManager.Instance.getItemNumber("ItemPreGame_AddEatColor"));

		string Bag() => string.Join(", ", UIInventory.Instance.m_grid.GetComponentsInChildren<UIItemCell>()
			.Select(c => c.m_name.text + " " + c.m_number.GetComponentInChildren<UILabel>().text));
		MapScene.Tap(hud, "bagBtn");
		Run(0.1f);
		Assert.False(UIToolkits.FindChild(hud.mUIObject.transform, "UIhualan").gameObject.activeSelf);
		// With 8 stages open the bag lists only Extra Moves, though 3 Color Bombs are held. One
		// more open stage adds them to the list on the next show.
		Assert.Equal("Extra Moves 2", Bag());
		UIInventory.Instance.onClose();
		GlobalVars.AvailabeStageCount = 9;
		UIInventory.Instance.show();
		Run(0.1f);
		Assert.Equal("Color Bomb 3, Extra Moves 2", Bag());
	}

	[Fact]
	public void MemoryBoxShowsTheTextsOfThreeStarStagesAndClosesToTheMap()
	{
		MapScene.Enter(() =>
		{
			GlobalVars.AvailabeStageCount = GlobalVars.HeadStagePos = 11;
			GlobalVars.StageStarArray[0] = 3;
			GlobalVars.StageStarArray[1] = 2;
			GlobalVars.StageStarArray[2] = 3;
			GlobalVars.CurStageNum = 10;
		});
		UIMemoryBox box = MapScene.Window<UIMemoryBox>();
		box.ShowWindow();
		// Stages 1 and 3 have three stars and stage 2 has two, so 2 of the first 3 count. Stage
		// 2's memory shows its unlock hint in place of its text.
		Assert.Equal("2/3", box.GetChildComponent<UILabel>("StarLabel").text);
		Assert.Equal("A little boat set out across the lake.\nThe water was calm.\n\n"
			+ "Get 3 stars on stage 2 to unlock this memory.\n\n"
			+ "On the far shore a light was waiting.\n\n", box.GetChildComponent<UILabel>("StroyLabel").text);
		// The main menu is hidden first, so the test sees that closing the box shows it again.
		MapScene.Window<UIMainMenu>().HideWindow();
		MapScene.Tap(box, "CloseBtn");
		Assert.False(box.Visible);
		Assert.True(MapScene.Window<UIMainMenu>().Visible);
	}

	[Fact]
	public void ALevelUpShowsWhenTheMapNextShowsAndItsOkClosesIt()
	{
		MapScene.Enter(() => { });
		// A total of 450 experience reaches level 4 and raises the level-up flag. Showing the HUD
		// again consumes the flag and opens the level-up panel.
		PlayerLvlDataManager.Singleton.CalcPlayerLevel(450);
		UIMapHeart hud = MapScene.Window<UIMapHeart>();
		hud.HideWindow();
		hud.ShowWindow();
		Assert.False(GlobalVars.m_LevelUpFlag);
		Transform levelUp = UIPlayerLevelUp.Instance.transform;
		Assert.True(levelUp.gameObject.activeSelf);
		Assert.Equal("Level up! You are now level 4.", levelUp.Find("Level").GetComponent<UILabel>().text);
		UICamera.Click(levelUp.Find("OkBtn").gameObject);
		Assert.False(levelUp.gameObject.activeSelf);
	}
}
