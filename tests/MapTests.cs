using System.Reflection;
using JsonOrg;
using KiiCorp.Cloud.Storage;
using UnityEngine;
using Xunit;

/// <summary>
/// The "main" scene is not written: this builds what it holds (the map windows, the panels the code
/// reaches through Instance, the 3D map objects and MapController) when CapsAppLaugher loads it.
/// </summary>
static class MainScene
{
	/// <summary>Starts the game as the program does, applies the player state, then goes to the map.</summary>
	public static void Enter(Action state, float settle = 2.5f)
	{
		Engine.SceneLoaded += Program.OnSceneLoaded;
		Engine.SceneLoaded += scene => { if (scene == "main") Build(); };
		Program.BuildGlobalObject();
		Engine.Run(3f);
		state();
		CapsAppLaugher.Instance.changeSceneToMain();
		while (Application.loadedLevelName != "main")
			Engine.Frame(0.1f);
		Engine.Run(settle);
	}

	public static T Window<T>() where T : UIWindow => UIWindowManager.Singleton.GetUIWindow<T>();

	public static void Tap(UIWindow window, string button) => UICamera.Click(UIToolkits.FindChild(window.mUIObject.transform, button).gameObject);

	public static Transform Stage(int n) => GameObject.Find("StageObjs").transform.Find("Stage" + n);

	static void Build()
	{
		UIWindowManager wm = UIWindowManager.Singleton;
		UIMapHeart heart = wm.CreateWindow<UIMapHeart>(false, false);
		// Fields the view format cannot hold: the tutorial hand and the skill button it points at.
		heart.m_stUI.m_startHand = Node("hand", heart.m_stUI.gameObject).transform;
		heart.m_stUI.m_skillBtn = heart.GetChildComponent<UIButton>("MainSkillBtn").gameObject;
		wm.CreateWindow<UIStageInfo>(false, false);
		wm.CreateWindow<UINoMoreHearts>(false, false);
		wm.CreateWindow<UIFriendStageInfo>(false, false);
		wm.CreateWindow<UIArchivement>(false, false);

		GameObject prefabs = Node("prefabs");
		prefabs.SetActive(false);
		Make<UISkill>("UISkill", null, s =>
		{
			s.m_prefab = Make<UISkillCell>("SkillCell", prefabs, c => Add<UIPlaySound>(c.m_StrengthenBtn.gameObject).audioClip = new AudioClip()).gameObject;
			Add<UISlider>(s.progressBar.gameObject);
			Add<UIPanel>(s.m_View);
			s.m_tutorial.m_moonPanel.gameObject.SetActive(false);
			s.m_tutorial.gameObject.SetActive(false);
		});
		Make<UIInventory>("UIInventory", null, i => i.m_prefab = i.m_prefabMoonScrap = Make<UIItemCell>("ItemCell", prefabs).gameObject);
		Make<UIStorePanel>("UIStorePanel", null, s => { s.m_prefab = Make<UIStoreCell>("StoreCell", prefabs).gameObject; Node("okBtn", s.gameObject); });
		Make<UIBuyItem>("UIBuyItem");
		Make<UIUnlockItem>("UIUnlockItem");
		Make<UIUnlockStage>("UIUnlockStage", null, u => u.m_textureName = "UnlockStageBg");

		Node("Camera", null, typeof(UICamera), typeof(Camera));
		GameObject target = Node("CameraTarget");
		Node("Camera3D", target, typeof(Camera), typeof(TweenPosition));
		Make<CameraAttach>("camera3DAnchor", null, a => a.m_attach = target.transform);
		Make<CameraRay>("CameraRay", null, r => r.m_rayTestCamera = new Camera[0]);
		Node("Map3D");
		GameObject stageObj = StageObj("StageObj", typeof(StageNumber3D));
		StageObj("StoryStageObj", typeof(MeshAtlas));
		GameObject stages = Node("StageObjs");
		for (int i = 1; i <= GlobalVars.TotalStageCount; i++)
			Node("Stage" + i, stages, typeof(BoxCollider)).transform.localPosition = new Vector3(0, 0, 60 * i);
		GameObject first = (GameObject)UnityEngine.Object.Instantiate(stageObj);
		first.name = "StageObj";
		first.transform.parent = Stage(1);
		Node("Point", Node("HeadObj"));
		Node("mission01_windmill2", null, typeof(Animator));
		Node("LevelHelpEffect02", Node("LevelHelpEffect", null, typeof(ParticleSystem)));
		Add<MapController>(Node("MapController"));
	}

	static GameObject StageObj(string name, Type number)
	{
		GameObject o = Node(name);
		Node("Number", o, number);
		Node("Point", o, typeof(MeshAtlas));
		Node("labelBg", o, typeof(MeshAtlas));
		for (int j = 1; j <= 3; j++)
			Node("Star" + j, o);
		return o;
	}

	static GameObject Node(string name, GameObject parent = null, params Type[] types)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.parent = parent.transform;
		foreach (Type t in types)
			Add(go, t);
		return go;
	}

	static T Add<T>(GameObject go) where T : Component => go.AddComponent<T>();

	static Component Add(GameObject go, Type t) =>
		(Component)typeof(GameObject).GetMethod("AddComponent", Type.EmptyTypes).MakeGenericMethod(t).Invoke(go, null);

	/// <summary>
	/// A scene object holding T whose empty public references get parts of their own, as the scene's
	/// inspector links would: a child per GameObject/component (three per array), reusing an owner
	/// for a back reference; fix runs before it wakes.
	/// </summary>
	public static T Make<T>(string name, GameObject parent = null, Action<T> fix = null) where T : Component
	{
		GameObject go = Node(name, parent);
		go.SetActive(false);
		T c = Add<T>(go);
		Wire(c, new List<Component> { c });
		fix?.Invoke(c);
		go.SetActive(true);
		return c;
	}

	static void Wire(Component c, List<Component> owners)
	{
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			Type t = f.FieldType, e = t.IsArray ? t.GetElementType() : t;
			if (f.GetValue(c) != null || !(e == typeof(GameObject) || e == typeof(Material) || typeof(Component).IsAssignableFrom(e)))
				continue;
			if (t.IsArray)
			{
				Array a = Array.CreateInstance(e, e.IsAbstract ? 0 : 3);
				for (int i = 0; i < a.Length; i++)
					a.SetValue(Part(c, f.Name + i, e, owners), i);
				f.SetValue(c, a);
			}
			else
				f.SetValue(c, owners.FirstOrDefault(e.IsInstanceOfType) ?? Part(c, f.Name, e, owners));
		}
	}

	static object Part(Component owner, string name, Type type, List<Component> owners)
	{
		if (type == typeof(Material))
			return new Material(null);
		if (type.IsAbstract)
			return null;
		GameObject go = Node(name, owner.gameObject);
		if (type == typeof(GameObject))
			return go;
		if (type == typeof(Transform))
			return go.transform;
		Component part = Add(go, type);
		if (part is FlyIcon fly)
		{
			Add<UISprite>(go);
			fly.m_tweens = new UITweener[] { Add<TweenPosition>(go) };
		}
		if (part is UINumWithBg)
			Node("Label", go, typeof(UILabel));
		Wire(part, owners.Append(part).ToList());
		return part;
	}
}

public class MapTests : GameTest
{
	[Fact]
	public void MapShowsStarsAndMovesTheHeadToANewStageThenOpensIt()
	{
		MainScene.Enter(() =>
		{
			GlobalVars.AvailabeStageCount = 3;
			GlobalVars.HeadStagePos = 2;
			GlobalVars.StageStarArray[0] = 3;
			GlobalVars.StageStarArray[1] = 1;
		}, 0.3f);
		Transform head = GameObject.Find("HeadObj").transform;
		float z = head.localPosition.z;
		Assert.InRange(z, MainScene.Stage(2).localPosition.z + 1, MainScene.Stage(3).localPosition.z - 1);
		Assert.Equal(0, SaveDataInJson.Instance.GetInt("HeadStagePos"));

		Run(1f);
		Assert.Equal(MainScene.Stage(3).localPosition + new Vector3(0, 3, 0), head.localPosition);
		Assert.Equal(3, SaveDataInJson.Instance.GetInt("HeadStagePos"));
		Assert.True(MainScene.Stage(3).GetComponentInChildren<ParticleSystem>().isPlaying);
		bool Star(int stage, int n) => UIToolkits.FindChild(MainScene.Stage(stage), "Star" + n).gameObject.activeSelf;
		Assert.True(Star(1, 3));
		Assert.True(Star(2, 1));
		Assert.False(Star(2, 2));
		Assert.False(Star(3, 1));
		Assert.True(UIToolkits.FindChild(MainScene.Stage(3), "Number").gameObject.activeSelf);
		Assert.False(UIToolkits.FindChild(MainScene.Stage(4), "Number").gameObject.activeSelf);
		Assert.False(MainScene.Stage(4).GetComponent<BoxCollider>().enabled);
		Assert.False(MainScene.Window<UIStageInfo>().Visible);

		Run(1.2f);
		Assert.True(MainScene.Window<UIStageInfo>().Visible);
		Assert.Equal(3, GlobalVars.CurStageNum);
		Assert.Equal("Level 3", MainScene.Window<UIStageInfo>().GetChildComponent<UILabel>("Title").text);
	}

	[Fact]
	public void StageClickChecksHeartsAndStoryLockAndDragIsClampedAndWindmillCounts()
	{
		MainScene.Enter(() => GlobalVars.AvailabeStageCount = GlobalVars.HeadStagePos = 15);
		Transform target = GameObject.Find("CameraTarget").transform;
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

		GlobalVars.HeartCount = 0;
		MapController.Instance.OnStageClicked(5);
		UINoMoreHearts hearts = MainScene.Window<UINoMoreHearts>();
		Assert.True(hearts.Visible);
		Assert.False(MainScene.Window<UIStageInfo>().Visible);
		GlobalVars.HeartCount = 1;
		MainScene.Tap(hearts, "CloseBtn");
		Assert.False(hearts.Visible);
		Assert.True(MainScene.Window<UIStageInfo>().Visible);
		Assert.Equal(5, GlobalVars.CurStageNum);

		MainScene.Tap(MainScene.Window<UIStageInfo>(), "CloseBtn");
		MapController.Instance.OnStageClicked(10);
		Assert.True(UIUnlockStage.Instance.m_isShow);
		Assert.False(MainScene.Window<UIStageInfo>().Visible);
		UIUnlockStage.Instance.onClose();

		MethodInfo tapWindmill = typeof(Map3D).GetMethod("OnWindMillTaped", BindingFlags.NonPublic | BindingFlags.Instance);
		tapWindmill.Invoke(MapController.Instance.Map, null);
		tapWindmill.Invoke(MapController.Instance.Map, null);
		Assert.Equal(2, GlobalVars.WindMillRotaion);
		Assert.Equal(2, SaveDataInJson.Instance.GetInt("WindMillRotationSpeed"));
		Run(12f);
		Assert.Equal(1f, GameObject.Find("mission01_windmill2").GetComponent<Animator>().speed);
		Assert.Equal(2, GlobalVars.WindMillRotaion);
		MainScene.Tap(MainScene.Window<UIMapHeart>(), "ArchivementBtn");
		Run(1f);
		UIArchivement board = MainScene.Window<UIArchivement>();
		Assert.Equal("2/5", UIToolkits.FindComponent<UILabel>(UIToolkits.FindChild(board.mUIObject.transform, "WindMill"), "ProgressLabel").text);
	}

	[Fact]
	public void GoldKeyBoughtOnTheServerUnlocksTheStoryStage()
	{
		MainScene.Enter(() => GlobalVars.AvailabeStageCount = GlobalVars.HeadStagePos = 10);
		JsonObject sent = null;
		Kii.SetHandler("buy_gold_key", arg => { sent = arg; return "{\"gold\":120,\"level\":10}"; });
		MapController.Instance.OnStageClicked(10);
		UIUnlockStage unlock = UIUnlockStage.Instance;
		Assert.True(unlock.m_isShow);
		Assert.Equal("0/1", unlock.m_goldNumText.text);
		Assert.Equal("30", unlock.m_btnPrice.text);
		Assert.False(unlock.m_unlockBtns[1].gameObject.activeSelf);

		unlock.onGoldKey();
		Assert.Equal("30", unlock.m_goldKeyPrice.text);
		unlock.doBuyGoldKey();
		Assert.True(MainScene.Window<UIWait>().Visible);
		Run(1f);
		Assert.Equal("10", sent.GetString("level"));
		Assert.Equal(120, DataManager.Instance.Gold);
		Assert.Equal(10, GlobalVars.getUnlockStageCount());
		Assert.False(MainScene.Window<UIWait>().Visible);
		Assert.False(unlock.m_isShow);

		Run(2.5f);
		Assert.True(MainScene.Window<UIStageInfo>().Visible);
		MainScene.Tap(MainScene.Window<UIStageInfo>(), "CloseBtn");
		MapController.Instance.OnStageClicked(10);
		Assert.True(MainScene.Window<UIStageInfo>().Visible);
		Assert.False(unlock.m_isShow);
	}

	[Fact]
	public void BronzeKeysFromFriendsAndSearchLevelsUnlockToo()
	{
		MainScene.Enter(() =>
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
		Assert.True(MainScene.Window<UIStageInfo>().Visible);
		MainScene.Tap(MainScene.Window<UIStageInfo>(), "CloseBtn");

		SaveDataInJson.Instance.SetInt("unlockItemNumber", 1);
		SaveDataInJson.Instance.SetString("lastSearchTime", DateTime.Now.AddHours(-1).ToString());
		MapController.Instance.OnStageClicked(30);
		Assert.Equal("1/3", unlock.m_itemNumText.text);
		UIUnlockSearch search = unlock.m_searchPanel;
		unlock.onItem();
		Assert.True(search.m_isShow);
		Assert.True(search.m_timerObj.activeSelf);
		Assert.StartsWith("23:", search.m_timer.text);
		Assert.False(search.m_startBtn.isEnabled);
		SaveDataInJson.Instance.SetString("lastSearchTime", DateTime.Now.AddDays(-2).ToString());
		search.onClickClose();
		unlock.onItem();
		Assert.True(search.m_startBtn.isEnabled);
		search.onClickStart();
		Assert.Equal(UnlockUseage.item, GlobalVars.m_unlockData.m_useage);
		Assert.Equal(25, GlobalVars.CurStageData.StepLimit);
		Assert.True(MainScene.Window<UIStageInfo>().Visible);
		MainScene.Tap(MainScene.Window<UIStageInfo>(), "CloseBtn");

		SaveDataInJson.Instance.SetInt("unlockItemNumber", 3);
		MapController.Instance.OnStageClicked(30);
		Assert.True(unlock.m_unlockBtns[2].gameObject.activeSelf);
		unlock.onUnlockItem();
		Assert.Equal(30, GlobalVars.getUnlockStageCount());
		Assert.False(SaveDataInJson.Instance.HasKeyInt("unlockItemNumber"));
		Assert.False(SaveDataInJson.Instance.HasKeyInt("lastSearchTime"));
	}

	[Fact]
	public void MapHudShowsHeartsCoinsAndRefillTimeAndOpensItsPanels()
	{
		MainScene.Enter(() =>
		{
			GlobalVars.AvailabeStageCount = GlobalVars.HeadStagePos = 36;
			GlobalVars.HeartCount = 3;
			GlobalVars.GetHeartTime = DateTime.UtcNow.AddSeconds(-125);
		});
		UIMapHeart hud = MainScene.Window<UIMapHeart>();
		Assert.True(hud.Visible);
		Assert.Equal("3", hud.GetChildComponent<UILabel>("HeartNum").text);
		Assert.Equal("150", hud.GetChildComponent<UILabel>("MoneyNumber").text);
		Assert.Matches("^27:5[0-5]$", hud.GetChildComponent<UILabel>("Time").text);
		Assert.False(hud.GetChildComponent<UILabel>("FullText").gameObject.activeSelf);

		MainScene.Tap(hud, "HeartBtn");
		Assert.True(MainScene.Window<UINoMoreHearts>().Visible);
		MainScene.Tap(hud, "bagBtn");
		Assert.True(UIInventory.Instance.m_isShow);
		MainScene.Tap(hud, "StoreBtn");
		Assert.True(UIStorePanel.Instance.IsShow);
		MainScene.Tap(hud, "MainSkillBtn");
		Assert.True(UISkill.Instance.IsShow);
		MainScene.Tap(hud, "ArchivementBtn");
		Assert.True(MainScene.Window<UIArchivement>().Visible);

		GlobalVars.HeartCount = 5;
		Run(0.2f);
		Assert.True(hud.GetChildComponent<UILabel>("FullText").gameObject.activeSelf);
		Assert.False(UIToolkits.FindChild(hud.mUIObject.transform, "TimeNumber").gameObject.activeSelf);
		Assert.Equal("5", hud.GetChildComponent<UILabel>("HeartNum").text);
	}

	[Fact]
	public void BagListsUnlockedItemsAndANewStageGivesItsItemOnce()
	{
		MainScene.Enter(() =>
		{
			GlobalVars.AvailabeStageCount = 8;
			GlobalVars.HeadStagePos = 7;
			DataManager.Instance.giveItem("ItemPreGame_AddStep", 2);
		}, 3f);
		UIUnlockItem gift = UIUnlockItem.Instance;
		Assert.True(MainScene.Window<UIStageInfo>().Visible);
		Assert.True(gift.m_anchor.activeSelf);
		Assert.Equal("You got 3 x Color Bomb as a gift!", gift.m_giveTip.text);
		gift.onClick();
		Run(0.5f);
		Assert.False(gift.m_anchor.activeSelf);
		Assert.Equal(3, DataManager.Instance.getItemNumber("ItemPreGame_AddEatColor"));
		Assert.Equal(8, SaveDataInJson.Instance.GetInt("unlockLevel"));
		UIMapHeart hud = MainScene.Window<UIMapHeart>();
		Assert.True(UIToolkits.FindChild(hud.mUIObject.transform, "UIhualan").gameObject.activeSelf);

		MainScene.Tap(MainScene.Window<UIStageInfo>(), "CloseBtn");
		MapController.Instance.OnStageClicked(8);
		Run(0.5f);
		Assert.False(gift.m_anchor.activeSelf);
		Assert.Equal(3, DataManager.Instance.getItemNumber("ItemPreGame_AddEatColor"));

		string Bag() => string.Join(", ", UIInventory.Instance.m_grid.GetComponentsInChildren<UIItemCell>()
			.Select(c => c.m_name.text + " " + c.m_number.GetComponentInChildren<UILabel>().text));
		MainScene.Tap(hud, "bagBtn");
		Run(0.1f);
		Assert.False(UIToolkits.FindChild(hud.mUIObject.transform, "UIhualan").gameObject.activeSelf);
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
		MainScene.Enter(() =>
		{
			GlobalVars.AvailabeStageCount = GlobalVars.HeadStagePos = 11;
			GlobalVars.StageStarArray[0] = 3;
			GlobalVars.StageStarArray[1] = 2;
			GlobalVars.StageStarArray[2] = 3;
			GlobalVars.CurStageNum = 10;
		});
		UIMemoryBox box = UIWindowManager.Singleton.CreateWindow<UIMemoryBox>(true, false);
		Assert.Equal("2/3", box.GetChildComponent<UILabel>("StarLabel").text);
		Assert.Equal("A little boat set out across the lake.\nThe water was calm.\n\n"
			+ "Get 3 stars on stage 2 to unlock this memory.\n\n"
			+ "On the far shore a light was waiting.\n\n", box.GetChildComponent<UILabel>("StroyLabel").text);
		MainScene.Window<UIMainMenu>().HideWindow();
		MainScene.Tap(box, "CloseBtn");
		Assert.False(box.Visible);
		Assert.True(MainScene.Window<UIMainMenu>().Visible);
	}
}
