using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds windows from their views in Resources/ and keeps them by name. Windows created with
/// keepOnLoad live under "UIRoot", which survives scene loads; the others live under
/// "UISceneRoot" and go with their scene.
/// </summary>
public class UIWindowManager
{
	public enum Anchor
	{
		Center,
		Top,
		Bottom,
		Left,
		Right,
	}

	public static UIWindowManager Singleton;

	private Dictionary<string, UIWindow> m_windows = new Dictionary<string, UIWindow>();
	private GameObject m_keptRoot;
	private GameObject m_sceneRoot;

	public UIWindowManager()
	{
		Singleton = this;
		// Windows that every scene reaches and no scene creates.
		CreateWindow<UIWait>(false, true);
		CreateWindow<UIPopup>(false, true);
		CreateWindow<UIMainMenu>(false, true);
		CreateWindow<UIWindow>("UIBuying", Anchor.Center, false, true);
	}

	public T CreateWindow<T>(bool show, bool keepOnLoad) where T : UIWindow, new()
	{
		return CreateWindow<T>(typeof(T).Name, Anchor.Center, show, keepOnLoad);
	}

	public T CreateWindow<T>(Anchor anchor, bool show, bool keepOnLoad) where T : UIWindow, new()
	{
		return CreateWindow<T>(typeof(T).Name, anchor, show, keepOnLoad);
	}

	/// <summary>
	/// A window already created under this name is returned as it is, so a scene that runs its
	/// set-up again gets the windows it kept.
	/// </summary>
	public T CreateWindow<T>(string prefabName, Anchor anchor, bool show, bool keepOnLoad = false) where T : UIWindow, new()
	{
		T window = GetUIWindow(prefabName) as T;
		if (window != null)
		{
			return window;
		}
		GameObject view = Resources.Load(prefabName) as GameObject;
		GameObject obj = NGUITools.AddChild(GetAnchor(anchor, keepOnLoad), view);
		obj.name = prefabName;
		obj.SetActive(false);
		window = new T();
		window.mUIObject = obj;
		m_windows[prefabName] = window;
		window.OnCreate();
		if (show)
		{
			window.ShowWindow();
		}
		return window;
	}

	private GameObject GetAnchor(Anchor anchor, bool keepOnLoad)
	{
		GameObject root = keepOnLoad ? m_keptRoot : m_sceneRoot;
		if (root == null)
		{
			root = new GameObject(keepOnLoad ? "UIRoot" : "UISceneRoot");
			if (keepOnLoad)
			{
				Object.DontDestroyOnLoad(root);
				m_keptRoot = root;
			}
			else
			{
				m_sceneRoot = root;
			}
		}
		Transform anchorTrans = root.transform.Find(anchor.ToString());
		if (anchorTrans == null)
		{
			anchorTrans = new GameObject(anchor.ToString()).transform;
			anchorTrans.parent = root.transform;
		}
		return anchorTrans.gameObject;
	}

	public T GetUIWindow<T>() where T : UIWindow
	{
		foreach (UIWindow window in Windows)
		{
			if (window.GetType() == typeof(T))
			{
				return (T)window;
			}
		}
		return null;
	}

	public UIWindow GetUIWindow(string name)
	{
		UIWindow window;
		if (m_windows.TryGetValue(name, out window) && window.mUIObject != null)
		{
			return window;
		}
		return null;
	}

	/// <summary>
	/// The live windows; those whose scene has been unloaded are dropped.
	/// </summary>
	public List<UIWindow> Windows
	{
		get
		{
			List<UIWindow> live = new List<UIWindow>();
			List<string> gone = new List<string>();
			foreach (KeyValuePair<string, UIWindow> pair in m_windows)
			{
				if (pair.Value.mUIObject == null)
				{
					gone.Add(pair.Key);
				}
				else
				{
					live.Add(pair.Value);
				}
			}
			foreach (string name in gone)
			{
				m_windows.Remove(name);
			}
			return live;
		}
	}

	public void OnUpdate()
	{
		foreach (UIWindow window in Windows)
		{
			if (window.Visible)
			{
				window.OnUpdate();
			}
		}
	}
}
