// Stand-in for the Unity engine (UnityEngine): the frame loop (Engine) and Time, Input, Screen, Debug, Random, SystemInfo.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> s_objects = new List<GameObject>();
		static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		static readonly List<Object> s_toDestroy = new List<Object>();
		static List<Action> s_next = new List<Action>();
		static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();
		internal static int s_frame;

		public static event Action<string> SceneLoaded;
		public static bool QuitRequested { get; internal set; }

		/// <summary>The active objects at the top of the scene, for the host's screen.</summary>
		public static IEnumerable<GameObject> Roots => s_objects.Where(g => g.m_transform.m_parent == null && g.activeInHierarchy).ToArray();

		public static void NextFrame(Action a) => s_next.Add(a);
		public static void PressKey(KeyCode k) => Input.s_pressed.Add(k);
		public static void ClickGUI(string buttonText) => GUI.s_clicked = buttonText;
		/// <summary>For one GUI pass, the text field that shows <paramref name="shown"/> holds <paramref name="typed"/>.</summary>
		public static void TypeGUI(string shown, string typed) => GUI.s_typed = (shown, typed);

		public static void SetMouse(Vector3 position, bool button0Down)
		{
			Input.mousePosition = position;
			Input.s_mouse = button0Down;
			Physics.s_pointed = null;
		}

		/// <summary>Presses (down) or releases the pointer over an object; rays then hit its collider.</summary>
		public static void Touch(GameObject target, bool down)
		{
			Input.s_mouse = down;
			Physics.s_pointed = target.GetComponent<Collider>();
		}

		public static void Run(float seconds, float step = 0.1f)
		{
			for (float t = 0; t < seconds - 1e-4f; t += step) Frame(step);
		}

		public static void Frame(float seconds)
		{
			s_frame++;
			Time.Advance(seconds);
			var actions = s_next;
			s_next = new List<Action>();
			foreach (var a in actions)
			{
				try { a(); }
				catch (Exception e) { Debug.LogException(e); }
			}
			s_behaviours.RemoveAll(b => b.m_destroyed);
			var list = s_behaviours.ToArray();
			foreach (var b in list)
				if (Live(b) && !b.m_started)
				{
					b.m_started = true;
					if (Call(b, "Start") is IEnumerator routine) StartCoroutine(b, routine, null);
				}
			Each(list, "Update");
			foreach (var c in s_coroutines.ToArray())
			{
				if (c.m_done) continue;
				if (!Alive(c.m_owner) || !c.m_owner.gameObject.activeInHierarchy) c.m_done = true;
				else if (c.m_frame < s_frame && c.Ready) c.Step();
			}
			s_coroutines.RemoveAll(c => c.m_done);
			Each(list, "LateUpdate");
			Each(list, "OnGUI");
			GUI.s_clicked = null;
			GUI.s_typed = default;
			// Runs once a frame here, after OnGUI, while Unity calls FixedUpdate on a fixed
			// timestep before Update, zero or more times a frame.
			Each(list, "FixedUpdate");
			FlushDestroy();
			Input.EndFrame();
		}

		public static void Reset()
		{
			foreach (var g in s_objects.ToArray())
				if (g.m_transform.m_parent == null) DestroyNow(g);
			s_objects.Clear();
			s_behaviours.Clear();
			s_coroutines.Clear();
			s_toDestroy.Clear();
			s_next.Clear();
			s_frame = 0;
			Time.Clear();
			Input.Clear();
			Physics.s_pointed = null;
			PlayerPrefs.s_data = null;
			Debug.isDebugBuild = false;
			QuitRequested = false;
			Application.loadedLevelName = "";
			Resources.s_cache.Clear();
		}

		public static void SendApplicationQuit()
		{
			foreach (var b in s_behaviours.ToArray()) if (Alive(b) && b.gameObject.activeInHierarchy) Call(b, "OnApplicationQuit");
			PlayerPrefs.Save();
		}

		public static void SendApplicationPause(bool pause)
		{
			foreach (var b in s_behaviours.ToArray()) if (Alive(b) && b.gameObject.activeInHierarchy) Call(b, "OnApplicationPause", pause);
		}

		static bool Alive(Object o) => Object.Alive(o);
		static bool Live(MonoBehaviour b) => Alive(b) && b.enabled && b.gameObject.activeInHierarchy;

		static void Each(MonoBehaviour[] list, string method)
		{
			foreach (var b in list) if (b.m_started && Live(b)) Call(b, method);
		}

		internal static MethodInfo FindMethod(Type type, string name)
		{
			if (!s_methods.TryGetValue((type, name), out var m))
			{
				for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
				s_methods[(type, name)] = m;
			}
			return m;
		}

		internal static object Call(MonoBehaviour b, string name, object arg = null)
		{
			var m = FindMethod(b.GetType(), name);
			if (m == null) return null;
			try { return m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg }); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			catch (ArgumentException e) { Debug.LogException(e); }
			return null;
		}

		internal static void Wake(MonoBehaviour b)
		{
			if (!b.m_awoken)
			{
				b.m_awoken = true;
				s_behaviours.Add(b);
				Call(b, "Awake");
			}
			if (b.enabled && Alive(b) && b.gameObject.activeInHierarchy) Call(b, "OnEnable");
		}

		internal static void Activation(GameObject g, bool on)
		{
			if (g.m_template) return;
			foreach (var c in g.m_components.ToArray())
				if (c is MonoBehaviour b && Alive(b))
				{
					if (on) Wake(b);
					else if (b.m_awoken && b.enabled) Call(b, "OnDisable");
				}
			foreach (var t in g.m_transform.m_children.ToArray())
				if (t.gameObject.m_active) Activation(t.gameObject, on);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine(owner, routine, name);
			s_coroutines.Add(c);
			c.Step();
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, string name)
		{
			foreach (var c in s_coroutines) if (c.m_owner == owner && (name == null || c.m_name == name)) c.m_done = true;
		}

		internal static void Destroy(Object o)
		{
			if (o is GameObject g && g.m_template || o is Component c && c.gameObject.m_template) DestroyNow(o);
			else s_toDestroy.Add(o);
		}

		static void FlushDestroy()
		{
			var list = s_toDestroy.ToArray();
			s_toDestroy.Clear();
			foreach (var o in list) DestroyNow(o);
		}

		static void DestroyNow(Object o)
		{
			if (!Alive(o) || o is Transform) return;
			if (o is GameObject g)
			{
				bool active = g.activeInHierarchy;
				foreach (var c in g.m_components.ToArray()) DestroyComponent(c, active);
				foreach (var t in g.m_transform.m_children.ToArray()) DestroyNow(t.gameObject);
				g.m_transform.m_parent?.m_children.Remove(g.m_transform);
				g.m_transform.m_parent = null;
				g.m_transform.m_destroyed = g.m_destroyed = true;
				s_objects.Remove(g);
			}
			else if (o is Component c)
			{
				c.gameObject.m_components.Remove(c);
				DestroyComponent(c, c.gameObject.activeInHierarchy);
			}
			else o.m_destroyed = true;
		}

		static void DestroyComponent(Component c, bool active)
		{
			if (c is Transform) return;
			if (c is MonoBehaviour b && b.m_awoken && !b.m_destroyed)
			{
				if (active && b.enabled) Call(b, "OnDisable");
				Call(b, "OnDestroy");
			}
			c.m_destroyed = true;
		}

		internal static GameObject Clone(GameObject src)
		{
			var map = new Dictionary<Object, Object>();
			var copy = CloneTree(src, map);
			copy.name = src.name + "(Clone)";
			foreach (var pair in map)
				if (pair.Value is Component c && !(c is Transform)) Repoint(c, map);
			if (copy.activeInHierarchy) Activation(copy, true);
			return copy;
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			var g = new GameObject(src.name) { layer = src.layer, m_active = src.m_active };
			map[src] = g;
			map[src.m_transform] = g.m_transform;
			g.m_transform.localPosition = src.m_transform.localPosition;
			g.m_transform.localRotation = src.m_transform.localRotation;
			g.m_transform.localScale = src.m_transform.localScale;
			foreach (var c in src.m_components)
			{
				if (c is Transform || c.m_destroyed) continue;
				// Copies every field shallowly and Repoint then redirects references into the
				// copy, while Unity's Instantiate copies only serialized fields, so fields it does
				// not serialize keep their values here but not in Unity.
				var n = (Component)c.CloneShallow();
				n.m_gameObject = g;
				if (n is MonoBehaviour b) b.m_awoken = b.m_started = false;
				g.m_components.Add(n);
				map[c] = n;
			}
			foreach (var t in src.m_transform.m_children)
			{
				var child = CloneTree(t.gameObject, map);
				child.m_transform.m_parent = g.m_transform;
				g.m_transform.m_children.Add(child.m_transform);
			}
			return g;
		}

		static void Repoint(Component c, Dictionary<Object, Object> map)
		{
			for (var t = c.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					var v = f.GetValue(c);
					if (v is Object o && map.TryGetValue(o, out var n)) f.SetValue(c, n);
					else if (v is Array arr)
					{
						var a = (Array)arr.Clone();
						for (int i = 0; i < a.Length; i++) if (a.GetValue(i) is Object e && map.TryGetValue(e, out var ne)) a.SetValue(ne, i);
						f.SetValue(c, a);
					}
					else if (v is IList list && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
					{
						var l = (IList)Activator.CreateInstance(v.GetType(), v);
						for (int i = 0; i < l.Count; i++)
							if (l[i] is Object e && map.TryGetValue(e, out var ne)) l[i] = ne;
							else if (l[i] is EventDelegate d) l[i] = d.Copy(x => map.TryGetValue(x, out var nx) ? nx : x);
						f.SetValue(c, l);
					}
				}
		}

		internal static void LoadScene(string name, bool additive)
		{
			if (!additive)
				foreach (var g in s_objects.ToArray())
					if (g.m_transform.m_parent == null && !g.m_keep) DestroyNow(g);
			Application.loadedLevelName = name;
			SceneLoaded?.Invoke(name);
		}

		internal static AsyncOperation LoadSceneAsync(string name, bool additive)
		{
			var op = new AsyncOperation();
			NextFrame(() => { op.isDone = true; LoadScene(name, additive); });
			return op;
		}

		internal static IEnumerable<T> Live<T>() where T : Component =>
			s_objects.Where(g => !g.m_destroyed && g.activeInHierarchy).SelectMany(g => g.m_components.OfType<T>());
	}

	public static class Time
	{
		internal static double s_time, s_real;
		public static float time => (float)s_time;
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		/// <summary>
		/// Moves only by the seconds passed to Engine.Frame, not by wall-clock time as in Unity.
		/// </summary>
		public static float realtimeSinceStartup => (float)s_real;
		public static float timeScale { get; set; } = 1f;

		internal static void Advance(float seconds)
		{
			unscaledDeltaTime = seconds;
			deltaTime = seconds * timeScale;
			s_time += deltaTime;
			s_real += seconds;
		}

		internal static void Clear()
		{
			s_time = s_real = 0;
			deltaTime = unscaledDeltaTime = 0;
			timeScale = 1f;
		}
	}

	public static class Input
	{
		internal static readonly HashSet<KeyCode> s_pressed = new HashSet<KeyCode>();
		internal static bool s_mouse, s_mouseBefore;

		public static Vector3 mousePosition { get; internal set; }

		public static bool GetKeyDown(KeyCode key) => s_pressed.Contains(key) || key == KeyCode.Mouse0 && s_mouse && !s_mouseBefore;
		public static bool GetKey(KeyCode key) => s_pressed.Contains(key) || key == KeyCode.Mouse0 && s_mouse;
		/// <summary>
		/// A key given to Engine.PressKey counts as down, held and up in the same frame and is gone
		/// the next, while in Unity down and up fall on separate frames.
		/// </summary>
		public static bool GetKeyUp(KeyCode key) => s_pressed.Contains(key) || key == KeyCode.Mouse0 && !s_mouse && s_mouseBefore;
		public static bool GetMouseButton(int button) => button == 0 && s_mouse;

		internal static void EndFrame()
		{
			s_pressed.Clear();
			s_mouseBefore = s_mouse;
		}

		internal static void Clear()
		{
			EndFrame();
			s_mouse = s_mouseBefore = false;
			mousePosition = Vector3.zero;
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 640 by 960, where Unity reports the real window or device screen size.
		/// </summary>
		public static int width => 640;
		public static int height => 960;
	}

	public static class Debug
	{
		public static bool isDebugBuild;
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogError(object message) => Console.WriteLine("Error: " + message);
		public static void LogException(Exception exception) => Console.WriteLine("Exception: " + exception);
	}

	public static class Random
	{
		static readonly System.Random s_random = new System.Random();
		/// <summary>
		/// With max at or below min this returns min, while Unity's integer Range still picks a
		/// number between the two bounds when max is below min.
		/// </summary>
		public static int Range(int min, int max) => max <= min ? min : s_random.Next(min, max);
		public static float Range(float min, float max) => min + (float)s_random.NextDouble() * (max - min);
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier
		{
			get
			{
				// Unity derives this from the device; here a random id is written once to a
				// device_id file under persistentDataPath and read back afterwards.
				string file = Path.Combine(Application.persistentDataPath, "device_id");
				if (!File.Exists(file)) File.WriteAllText(file, Guid.NewGuid().ToString("N"));
				return File.ReadAllText(file).Trim();
			}
		}
	}
}
