// The start: does the engine's part (what the first scene and the login and main scenes hold), runs
// frames and reads typed commands: tap <path>, type <path> <text>, key <KeyCode>, show <Window>,
// wait <seconds>, quit.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using KiiCorp.Cloud.Unity;
using UnityEngine;

public static class Program
{
	static int Main()
	{
		Engine.SceneLoaded += OnSceneLoaded;
		BuildGlobalObject();
		Engine.Run(3f);
		PrintScreen();
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
		{
			string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				continue;
			if (words[0] == "quit")
				break;
			try
			{
				switch (words[0])
				{
					case "tap": Tap(Find(words[1])); break;
					case "type":
						string[] args = words[1].Split(' ', 2);
						Find(args[0]).GetComponent<UILabel>().text = args.Length > 1 ? args[1] : "";
						break;
					case "key": Engine.PressKey(Enum.Parse<KeyCode>(words[1])); break;
					case "show": UIWindowManager.Singleton.GetUIWindow(words[1]).ShowWindow(); break;
					case "wait": Engine.Run(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture)); break;
					default: Console.WriteLine("commands: tap <path>, type <path> <text>, key <KeyCode>, show <Window>, wait <seconds>, quit"); break;
				}
			}
			catch (Exception e)
			{
				Console.WriteLine("cannot do '" + line + "': " + e.Message);
			}
			Engine.Run(1f);
			PrintScreen();
		}
		Engine.SendApplicationQuit();
		return 0;
	}

	public static void BuildGlobalObject()
	{
		// The game's tables and saves write numbers and dates the invariant way.
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		GameObject global = new GameObject("GlobalObject");
		global.SetActive(false);
		UnityEngine.Object.DontDestroyOnLoad(global);
		global.AddComponent<ArcMsgRecieverAndroid>();
		KiiInitializeBehaviour kii = global.AddComponent<KiiInitializeBehaviour>();
		DataManager data = global.AddComponent<DataManager>();
		data.m_allItems = Resources.Load<ItemDataBase>("ItemDataBase");
		data.m_toturialDB = Resources.Load<ToturialDB>("ToturialDB");
		data.m_levelBg = Resources.Load<LevelBGConfig>("LevelBGConfig");
		data.m_fogSettings = Resources.Load<FogSettings>("FogSettings");
		data.m_const = Resources.Load<Const>("Const");
		data.m_useItems = new[] { "ItemPreGame_AddEatColor", "ItemPreGame_AddStep", "ItemPreGame_ExtraScore", "ItemPreGame_PlusTime" };
		data.m_itemsVisible = new[] { true, true, true, true };
		data.m_storeItems = new[] { "Coins_1", "Coins_2", "Coins_3", "Coins_4" };
		data.m_maxHeartItem = new string[0];
		global.AddComponent<Notify>();
		PluginManager plugin = global.AddComponent<PluginManager>();
		plugin.m_adjust = global.AddComponent<Adjust>();
		// The native store's products: the coin packs' product ids and store prices (in hundredths).
		plugin.m_iapProudcts = data.m_storeItems.Select(id => data.m_allItems.m_items.First(i => i.m_id == id))
			.Select(i => new IapProduct { m_id = i.m_productId, m_price = (i.m_storePrice / 100f).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) }).ToArray();
		plugin.m_adjustTokens = new AdjustToken[0];
		global.AddComponent<LJSDK>().enabled = false;
		global.AddComponent<CheatManager>();

		GameObject loadingObj = Child(global, "UILoading");
		loadingObj.AddComponent<UIPanel>();
		UILoading loading = loadingObj.AddComponent<UILoading>();
		loading.m_tween = new[] { loadingObj.AddComponent<TweenAlpha>() };
		loading.m_textures.Add("Achievement");
		loading.m_bg = Child(loadingObj, "Bg");
		loading.m_tutorial = Child(loadingObj, "Tutorial");
		loading.m_fatherAnchor = loading.m_tutorial.transform;
		loading.m_loadingText = Child(loadingObj, "Text").AddComponent<UILabel>();
		loading.m_loadingIcon = Child(loadingObj, "Icon").AddComponent<UISprite>();
		LoadingState state = global.AddComponent<LoadingState>();
		state.m_loading = loading;
		state.m_tween = loading.m_tween[0];

		GameObject tipObj = Child(global, "UITip");
		UITip tip = tipObj.AddComponent<UITip>();
		tip.m_tipAnchor = Child(tipObj, "Tip");
		tip.m_tipText = Child(tip.m_tipAnchor, "Text").AddComponent<UILabel>();
		tip.m_loadAnchor = Child(tipObj, "Load");
		tip.m_loadTween = tip.m_loadAnchor.AddComponent<ShowSimpleUIEffect>();
		tip.m_loadIcon = Child(tip.m_loadAnchor, "Icon");
		tip.m_loadResult = Child(tip.m_loadAnchor, "Result").AddComponent<UISprite>();

		// Notices that the account sync and the map reach in any scene.
		GameObject bind = Child(global, "UIFacebookBind");
		UIFacebookBind bindPanel = bind.AddComponent<UIFacebookBind>();
		bindPanel.m_anchor = Child(bind, "Anchor");
		bindPanel.m_tween = bindPanel.m_anchor.AddComponent<ShowSimpleUIEffect>();
		Label(bindPanel.m_anchor, "This game is now saved to your Facebook account.");
		Button(bindPanel.m_anchor, "PolicyBtn", bindPanel.onPolicy);
		Button(bindPanel.m_anchor, "OKBtn", bindPanel.onClick);
		GameObject invite = Child(global, "UIInvitePopup");
		UIInvitePopup invitePopup = invite.AddComponent<UIInvitePopup>();
		invitePopup.m_tween = Child(invite, "Anchor").AddComponent<ShowSimpleUIEffect>();
		Label(invitePopup.m_tween.gameObject, "Invite your friends to play!");
		Button(invitePopup.m_tween.gameObject, "OKBtn", invitePopup.onOk);
		Button(invitePopup.m_tween.gameObject, "CloseBtn", invitePopup.onClose);

		Child(global, "LoadingPanel");
		CapsAppLaugher app = global.AddComponent<CapsAppLaugher>();
		app.m_kiiInit = kii;
		app.m_atlas = new AtlasSwitch[0];
		global.SetActive(true);
	}

	public static void OnSceneLoaded(string scene)
	{
		if (scene == "main")
			MainScene.Build();
		if (scene == "game")
			BuildGameScene();
		if (scene != "login")
			return;
		GameObject facebook = new GameObject("FacebookPanel");
		facebook.SetActive(false);
		FacebookPanel panel = facebook.AddComponent<FacebookPanel>();
		panel.m_anchor = Child(facebook, "Anchor");
		panel.m_tween = panel.m_anchor.AddComponent<ShowSimpleUIEffect>();
		Button(panel.m_anchor, "LoginBtn", panel.onClickFacebook);
		Button(panel.m_anchor, "CloseBtn", panel.onClick);
		facebook.SetActive(true);

		GameObject checkTime = new GameObject("UICheckTime");
		checkTime.SetActive(false);
		UICheckTime check = checkTime.AddComponent<UICheckTime>();
		check.m_anchor1 = Child(checkTime, "Anchor");
		check.m_tween1 = check.m_anchor1.AddComponent<ShowSimpleUIEffect>();
		Label(check.m_anchor1, "The clock of this device is wrong. Quit and set it, or clear this device's data and log in again.");
		Button(check.m_anchor1, "QuitBtn", check.onClickQuit);
		Button(check.m_anchor1, "PlayBtn", check.onPlay);
		Button(check.m_anchor1, "CloseBtn", check.onClickPage2);
		checkTime.SetActive(true);

		GameObject changeDevice = new GameObject("UIChangeDevice");
		changeDevice.SetActive(false);
		UIChangeDevice change = changeDevice.AddComponent<UIChangeDevice>();
		change.m_tween = Child(changeDevice, "Anchor").AddComponent<ShowSimpleUIEffect>();
		Label(change.m_tween.gameObject, "This account is played on another device. Play it on this one?");
		Button(change.m_tween.gameObject, "OKBtn", change.onOK);
		Button(change.m_tween.gameObject, "CloseBtn", change.onClose);
		changeDevice.SetActive(true);

		new GameObject("LoginInit").AddComponent<LoginInit>();
		// The window manager comes with the first frame, so the e-mail login is created on a frame.
		Timer.AddDelayFunc(0f, delegate { UIWindowManager.Singleton.CreateWindow<UILoginWithEmail>(false, false); });
	}

	/// <summary>
	/// The game scene: the board stand-in playing on a copy of the stage's data, the bars above and
	/// below it, the touch input and the share panel, hidden until shown. The board starts the stage
	/// as the real one would: it sends the items taken along, starts and shows no tutorial, and UIBuff
	/// flies them in.
	/// </summary>
	static void BuildGameScene()
	{
		GameLogic logic = new GameObject("GameLogic").AddComponent<GameLogic>();
		logic.PlayingStageData = (StageData)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(GlobalVars.CurStageData, null);
		GameObject camera = new GameObject("CameraUI");
		new GameObject("GameRay").AddComponent<GameRay>().m_rayTestCamera = new[] { camera.AddComponent<Camera>() };
		camera.AddComponent<UICamera>();
		UIWindowManager.Singleton.CreateWindow<UIGameHead>(UIWindowManager.Anchor.Top, true, false);
		UIBuff buff = UIWindowManager.Singleton.CreateWindow<UIGameBottom>(UIWindowManager.Anchor.Bottom, true, false).m_uiBuff;
		for (int i = 0; i < UIStageInfo.m_takenItems.Count; i++)
			buff.flyToTarget(i, UIStageInfo.m_takenItems[i]);
		foreach (ShowBuffFlag flag in Enum.GetValues<ShowBuffFlag>())
			buff.setCanShowBuff(flag);
		MainScene.Make<SharePanelUI>("SharePanelUI", null, s =>
		{
			Button(s.m_tween.gameObject, "ShareBtn", s.onClickShare);
			Button(s.m_bottomTween.gameObject, "ShareBtn", s.onClickShareBottom);
			Button(s.m_storyBoard, "CloseBtn", s.closeStory);
			s.hideAll();
		});
	}

	static void Button(GameObject parent, string name, EventDelegate.Callback method)
	{
		EventDelegate.Set(Child(parent, name).AddComponent<UIButton>().onClick, method);
	}

	static void Label(GameObject parent, string text)
	{
		Child(parent, "Text").AddComponent<UILabel>().text = text;
	}

	/// <summary>
	/// A tap: an NGUI click, or on an object with a Collider and no button (the 3D map), a press and
	/// release over it, which the engine's rays then hit.
	/// </summary>
	public static void Tap(GameObject target)
	{
		if (target.GetComponent<Collider>() == null || target.GetComponent<UIButton>() != null)
		{
			UICamera.Click(target);
			return;
		}
		Engine.Touch(target, true);
		Engine.Frame(0.1f);
		Engine.Touch(target, false);
		Engine.Frame(0.1f);
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		return child;
	}

	/// <summary>
	/// A path from a root object, or from a window: "UILogin/PlayBtn"; a lone name is any active object
	/// so named. "name#k" is the k-th (from 1) of the siblings that share the name.
	/// </summary>
	static GameObject Find(string path)
	{
		string[] parts = path.Split('/');
		GameObject found = parts.Length == 1 && !path.Contains('#') ? GameObject.Find(path) : Engine.Roots.FirstOrDefault(r => r.name == parts[0]);
		found ??= UIWindowManager.Singleton.GetUIWindow(parts[0])?.mUIObject;
		for (int i = 1; found != null && i < parts.Length; i++)
		{
			string[] part = parts[i].Split('#');
			found = Named(found.transform, part[0]).ElementAtOrDefault(part.Length > 1 ? int.Parse(part[1]) - 1 : 0)?.gameObject;
		}
		if (found == null)
			Console.WriteLine("no object " + path);
		return found;
	}

	/// <summary>The children of parent with the name, in the list's order.</summary>
	static List<Transform> Named(Transform parent, string name) =>
		Enumerable.Range(0, parent.childCount).Select(parent.GetChild).Where(c => c.name == name).ToList();

	/// <summary>The path tap takes, with "#k" where siblings share a name.</summary>
	static string PathOf(GameObject root, Transform t)
	{
		if (t == root.transform)
			return root.name;
		List<Transform> same = Named(t.parent, t.name);
		return PathOf(root, t.parent) + "/" + t.name + (same.Count > 1 ? "#" + (same.IndexOf(t) + 1) : "");
	}

	static void PrintScreen()
	{
		StringBuilder screen = new StringBuilder("--- scene " + Application.loadedLevelName + "\n");
		foreach (UIWindow window in UIWindowManager.Singleton.Windows)
			if (window.Visible)
				PrintObject(screen, window.mUIObject);
		// The panels that are scene objects show what of them is active.
		foreach (GameObject root in Engine.Roots)
			if (root.name != "UIRoot" && root.name != "UISceneRoot" && (Labels(root).Any() || root.GetComponentInChildren<UIButton>() != null))
				PrintObject(screen, root);
		Console.Write(screen);
	}

	/// <summary>The labels with text that are shown: active, and in no panel faded out.</summary>
	static IEnumerable<UILabel> Labels(GameObject root) =>
		root.GetComponentsInChildren<UILabel>().Where(l => !string.IsNullOrEmpty(l.text) && !Faded(l.transform));

	static bool Faded(Transform t) => t != null && (t.GetComponent<UIPanel>()?.alpha == 0f || Faded(t.parent));

	static void PrintObject(StringBuilder screen, GameObject root)
	{
		screen.Append("[" + root.name + "]\n");
		foreach (UILabel label in Labels(root))
			screen.Append("  " + label.name + ": " + label.text + "\n");
		foreach (UIButton button in root.GetComponentsInChildren<UIButton>())
			screen.Append("  (" + PathOf(root, button.transform) + ")\n");
	}
}
