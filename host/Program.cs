// The start: does the engine's part (what the first scene and the login and main scenes hold), runs
// frames and reads typed commands: tap <path>, type <path> <text>, key <KeyCode>, show <Window>,
// wait <seconds>, quit.
using System;
using System.Collections.Generic;
using System.Linq;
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
		plugin.m_iapProudcts = new IapProduct[0];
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
		if (scene != "login")
			return;
		GameObject facebook = new GameObject("FacebookPanel");
		facebook.SetActive(false);
		FacebookPanel panel = facebook.AddComponent<FacebookPanel>();
		panel.m_anchor = Child(facebook, "Anchor");
		panel.m_tween = panel.m_anchor.AddComponent<ShowSimpleUIEffect>();
		EventDelegate.Set(Child(panel.m_anchor, "LoginBtn").AddComponent<UIButton>().onClick, panel.onClickFacebook);
		EventDelegate.Set(Child(panel.m_anchor, "CloseBtn").AddComponent<UIButton>().onClick, panel.onClick);
		facebook.SetActive(true);
		new GameObject("LoginInit").AddComponent<LoginInit>();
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
	/// A path from a root object, or from a window: "UILogin/PlayBtn".
	/// </summary>
	static GameObject Find(string path)
	{
		GameObject found = GameObject.Find(path);
		string[] parts = path.Split('/', 2);
		UIWindow window = UIWindowManager.Singleton.GetUIWindow(parts[0]);
		if (found == null && window != null)
			found = parts.Length == 1 ? window.mUIObject : window.mUIObject.transform.Find(parts[1])?.gameObject;
		if (found == null)
			Console.WriteLine("no object " + path);
		return found;
	}

	static void PrintScreen()
	{
		StringBuilder screen = new StringBuilder("--- scene " + Application.loadedLevelName + "\n");
		foreach (UIWindow window in UIWindowManager.Singleton.Windows)
			if (window.Visible)
				PrintObject(screen, window.mUIObject);
		// The panels that are scene objects show what of them is active.
		foreach (GameObject root in Engine.Roots)
			if (root.name != "UIRoot" && root.name != "UISceneRoot" && Labels(root).Any())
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
			screen.Append("  (" + button.name + ")\n");
	}
}
