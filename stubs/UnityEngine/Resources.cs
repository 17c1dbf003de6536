// Stand-in for the Unity engine (UnityEngine): Resources read from the Resources/ folder beside the program (views, text, JSON assets).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public string text { get; }
		internal TextAsset(string text) { this.text = text; }
	}

	public class ScriptableObject : Object
	{
		/// <summary>
		/// Only the constructor runs here, unlike Unity, whose CreateInstance also calls Awake and
		/// OnEnable.
		/// </summary>
		public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();
		static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();
		static readonly JsonSerializerOptions s_json = new JsonSerializerOptions { IncludeFields = true, Converters = { new JsonStringEnumConverter() }, TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { AddSerializeFields } } };

		static void AddSerializeFields(JsonTypeInfo info)
		{
			if (info.Kind != JsonTypeInfoKind.Object) return;
			foreach (var f in info.Type.GetFields(BindingFlags.NonPublic | BindingFlags.Instance))
				if (f.IsDefined(typeof(SerializeField)))
				{
					var p = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
					p.Get = f.GetValue;
					p.Set = f.SetValue;
					info.Properties.Add(p);
				}
		}

		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

		public static Object Load(string path, Type systemTypeInstance)
		{
			var type = systemTypeInstance;
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			string name = Path.GetFileName(path);
			// Only .txt files give a TextAsset here, while Unity also imports .json, .xml, .bytes
			// and other text extensions as TextAsset.
			if (type.IsAssignableFrom(typeof(TextAsset)) && File.Exists(file + ".txt"))
				return Cached("txt:" + path, () => new TextAsset(File.ReadAllText(file + ".txt")) { name = name });
			if (type.IsAssignableFrom(typeof(GameObject)) && File.Exists(file + ".prefab"))
				return Cached("prefab:" + path, () => LoadView(File.ReadAllLines(file + ".prefab")));
			if (typeof(ScriptableObject).IsAssignableFrom(type) && File.Exists(file + ".asset"))
				return Cached(type.FullName + ":" + path, () => LoadAsset(File.ReadAllText(file + ".asset"), type, name));
			// Any path gives a new blank 2x2 texture here, even with no file behind it, while
			// Unity returns null for a missing asset.
			if (type.IsAssignableFrom(typeof(Texture2D)))
				return new Texture2D(2, 2) { name = name };
			return null;
		}

		/// <summary>
		/// Nothing is unloaded here and the operation is done at once, while Unity unloads unused
		/// assets asynchronously.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true };

		static Object Cached(string key, Func<Object> make)
		{
			if (!s_cache.TryGetValue(key, out var o)) s_cache[key] = o = make();
			return o;
		}

		static Object LoadAsset(string json, Type type, string name)
		{
			var asset = ScriptableObject.CreateInstance(type);
			asset.name = name;
			using var doc = JsonDocument.Parse(json);
			foreach (var p in doc.RootElement.EnumerateObject())
			{
				var f = type.GetField(p.Name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
				if (f != null && (f.IsPublic || f.IsDefined(typeof(SerializeField)))) f.SetValue(asset, p.Value.Deserialize(f.FieldType, s_json));
			}
			return asset;
		}

		static GameObject LoadView(string[] lines)
		{
			var nodes = new Dictionary<string, GameObject>();
			var links = new List<(Component, string, string)>();
			GameObject root = null;
			foreach (var raw in lines)
			{
				string line = raw.Trim();
				if (line.Length == 0 || line[0] == '#') continue;
				int colon = line.IndexOf(':');
				string path = colon < 0 ? line : line.Substring(0, colon).Trim();
				// "Path (inactive)": an object saved hidden in the view.
				bool inactive = path.EndsWith(" (inactive)");
				var go = Node(inactive ? path.Substring(0, path.Length - 11) : path, nodes);
				if (inactive) go.m_active = false;
				root ??= go;
				if (colon < 0) continue;
				// "Type" or "Type(field=Path/To/Object field2=...)": a component and its links to other objects of the view;
				// an event list field joins a script's method on an object: "onClick=Path/To/Object.Method".
				foreach (Match m in Regex.Matches(line.Substring(colon + 1), @"(\w+)(?:\(([^)]*)\))?"))
				{
					var t = FindType(m.Groups[1].Value);
					if (t == null) { Debug.LogError("Unknown component type " + m.Groups[1].Value + " in view " + root.name); continue; }
					if (t == typeof(Transform)) continue;
					var c = go.AddComponent(t);
					EmptyArrays(c);
					foreach (var link in m.Groups[2].Value.Split(' ', StringSplitOptions.RemoveEmptyEntries))
						links.Add((c, link.Split('=')[0], link.Split('=')[1]));
				}
			}
			foreach (var (c, field, path) in links)
			{
				var f = c.GetType().GetField(field);
				if (f.GetValue(c) is List<EventDelegate> calls)
				{
					int dot = path.LastIndexOf('.');
					string method = path.Substring(dot + 1);
					var script = nodes[root.name + "/" + path.Substring(0, dot)].m_components.First(s => s.GetType().GetMethod(method) != null);
					EventDelegate.Add(calls, (EventDelegate.Callback)Delegate.CreateDelegate(typeof(EventDelegate.Callback), script, method));
					continue;
				}
				var target = nodes[root.name + "/" + path];
				f.SetValue(c, f.FieldType == typeof(GameObject) ? target : target.GetComponent(f.FieldType));
			}
			return root;
		}

		// As Unity's serialization does for a prefab, a view's public array fields are empty, not null.
		static void EmptyArrays(Component c)
		{
			foreach (var f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
				if (f.FieldType.IsArray && f.GetValue(c) == null) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
		}

		static GameObject Node(string path, Dictionary<string, GameObject> nodes)
		{
			if (nodes.TryGetValue(path, out var go)) return go;
			int slash = path.LastIndexOf('/');
			go = new GameObject(path.Substring(slash + 1), true);
			if (slash >= 0)
			{
				var parent = Node(path.Substring(0, slash), nodes).transform;
				go.transform.m_parent = parent;
				parent.m_children.Add(go.transform);
			}
			return nodes[path] = go;
		}

		static Type FindType(string name)
		{
			if (!s_types.TryGetValue(name, out var type))
			{
				foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
				{
					Type[] types;
					try { types = asm.GetTypes(); }
					catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
					type = types.FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t));
					if (type != null) break;
				}
				s_types[name] = type;
			}
			return type;
		}
	}
}
