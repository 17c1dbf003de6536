// Stand-in for the Unity engine (UnityEngine): the object model (Object, GameObject, Component, Transform).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		internal bool m_destroyed;
		string m_name;

		public virtual string name { get => m_name; set => m_name = value; }

		internal static bool Alive(Object o) => (object)o != null && !o.m_destroyed;
		public static implicit operator bool(Object o) => Alive(o);
		public static bool operator ==(Object a, Object b) => (object)a == null ? !Alive(b) : (object)b == null ? !Alive(a) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => o is Object x ? this == x : o == null && !Alive(this);
		public override int GetHashCode() => base.GetHashCode();

		internal Object CloneShallow() => (Object)MemberwiseClone();

		public static Object Instantiate(Object original)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			// Only GameObjects can be cloned in this stub: a Component passed here fails the cast
			// and throws InvalidCastException, whereas Unity's Instantiate also accepts a
			// component, clones its GameObject and returns the copied component.
			return Engine.Clone((GameObject)original);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			var go = (GameObject)Instantiate(original);
			go.transform.position = position;
			go.transform.rotation = rotation;
			return go;
		}

		public static void Destroy(Object obj) => Engine.Destroy(obj);

		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.m_keep = true;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly Transform m_transform;
		internal readonly List<Component> m_components = new List<Component>();
		internal bool m_active = true, m_template, m_keep;
		/// <summary>
		/// layer is a plain field here that takes any int, whereas Unity's layer property accepts
		/// only 0 to 31 and logs an error for other values.
		/// </summary>
		public int layer;

		public GameObject(string name) : this(name, false) { }

		internal GameObject(string name, bool template)
		{
			this.name = name;
			m_template = template;
			m_transform = new Transform { m_gameObject = this };
			m_components.Add(m_transform);
			if (!template) Engine.s_objects.Add(this);
		}

		public Transform transform => m_transform;
		public GameObject gameObject => this;
		public bool activeSelf => m_active;
		public bool activeInHierarchy => m_active && (m_transform.m_parent == null || m_transform.m_parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (m_active == value) return;
			bool before = activeInHierarchy;
			m_active = value;
			if (before != activeInHierarchy) Engine.Activation(this, !before);
		}

		public T GetComponent<T>()
		{
			foreach (var c in m_components) if (c is T t && !c.m_destroyed) return t;
			return default;
		}

		public Component GetComponent(Type type)
		{
			foreach (var c in m_components) if (type.IsInstanceOfType(c) && !c.m_destroyed) return c;
			return null;
		}

		public T[] GetComponents<T>() => m_components.Where(c => c is T && !c.m_destroyed).Cast<T>().ToArray();

		public T GetComponentInChildren<T>()
		{
			var all = GetComponentsInChildren<T>(false);
			return all.Length > 0 ? all[0] : default;
		}

		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var list = new List<T>();
			Collect(this, includeInactive, list);
			return list.ToArray();
		}

		static void Collect<T>(GameObject g, bool inactive, List<T> list)
		{
			if (!inactive && !g.activeInHierarchy) return;
			foreach (var c in g.m_components) if (c is T t && !c.m_destroyed) list.Add(t);
			foreach (var ch in g.m_transform.m_children) Collect(ch.gameObject, inactive, list);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type componentType)
		{
			var c = (Component)Activator.CreateInstance(componentType, true);
			c.m_gameObject = this;
			m_components.Add(c);
			if (c is MonoBehaviour b && !m_template && activeInHierarchy) Engine.Wake(b);
			return c;
		}

		public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool found = false;
			if (activeInHierarchy)
				foreach (var c in m_components.ToArray())
					if (c is MonoBehaviour b && !b.m_destroyed && Engine.FindMethod(b.GetType(), methodName) != null)
					{
						found = true;
						Engine.Call(b, methodName, value);
					}
			if (!found && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			string[] parts = name.TrimStart('/').Split('/');
			foreach (var g in Engine.s_objects.ToArray())
			{
				if (g.m_destroyed || g.name != parts[0] || !g.activeInHierarchy) continue;
				if (parts.Length == 1) return g;
				if (g.m_transform.m_parent != null) continue;
				var t = g.m_transform.Find(string.Join("/", parts, 1, parts.Length - 1));
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject m_gameObject;

		public GameObject gameObject => m_gameObject;
		public Transform transform => m_gameObject?.m_transform;
		public override string name { get => m_gameObject.name; set => m_gameObject.name = value; }

		public T GetComponent<T>() => m_gameObject.GetComponent<T>();
		public T[] GetComponents<T>() => m_gameObject.GetComponents<T>();
		public T GetComponentInChildren<T>() => m_gameObject.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>() => m_gameObject.GetComponentsInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive) => m_gameObject.GetComponentsInChildren<T>(includeInactive);
		public void SendMessage(string methodName, SendMessageOptions options) => m_gameObject.SendMessage(methodName, null, options);

		public Renderer renderer => GetComponent<Renderer>();
		public Camera camera => GetComponent<Camera>();
	}

	public class Behaviour : Component
	{
		bool m_enabled = true;

		public bool enabled
		{
			get => m_enabled;
			set
			{
				if (m_enabled == value) return;
				m_enabled = value;
				if (this is MonoBehaviour b && b.m_awoken && !m_destroyed && gameObject.activeInHierarchy)
					Engine.Call(b, value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class Transform : Component
	{
		internal Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();
		Vector3 m_pos, m_scale = Vector3.one;
		Quaternion m_rot = Quaternion.identity;

		public Transform parent { get => m_parent; set => SetParent(value); }

		void SetParent(Transform p)
		{
			if (p == m_parent) return;
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			bool before = gameObject.activeInHierarchy;
			m_parent?.m_children.Remove(this);
			m_parent = p;
			p?.m_children.Add(this);
			position = pos;
			rotation = rot;
			var ps = p == null ? Vector3.one : p.lossyScale;
			m_scale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			if (before != gameObject.activeInHierarchy) Engine.Activation(gameObject, !before);
		}

		static float Div(float a, float b) => b == 0 ? 0 : a / b;

		public int childCount => m_children.Count;
		/// <summary>
		/// An index out of range throws ArgumentOutOfRangeException from the list here, whereas
		/// Unity throws a UnityException for a child out of bounds.
		/// </summary>
		public Transform GetChild(int index) => m_children[index];
		public Transform root => m_parent == null ? this : m_parent.root;

		public Transform Find(string name)
		{
			Transform t = this;
			foreach (var part in name.Split('/'))
			{
				t = t.m_children.Find(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}

		public Transform FindChild(string name) => Find(name);

		public Vector3 localPosition { get => m_pos; set => m_pos = value; }
		public Vector3 localScale { get => m_scale; set => m_scale = value; }

		public Quaternion localRotation
		{
			get => m_rot;
			set => m_rot = value.x == 0 && value.y == 0 && value.z == 0 && value.w == 0 ? Quaternion.identity : value;
		}


		/// <summary>
		/// World scale here is the plain product of the local scales up the hierarchy, with
		/// rotation ignored, whereas Unity derives lossyScale from the world matrix, so the two
		/// differ under rotated parents with non-uniform scale.
		/// </summary>
		public Vector3 lossyScale => m_parent == null ? m_scale : Vector3.Scale(m_parent.lossyScale, m_scale);

		public Quaternion rotation
		{
			get => m_parent == null ? m_rot : m_parent.rotation * m_rot;
			set => localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value;
		}

		public Vector3 position
		{
			get => m_parent == null ? m_pos : m_parent.TransformPoint(m_pos);
			set => m_pos = m_parent == null ? value : m_parent.InverseTransformPoint(value);
		}

		public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
		public Vector3 TransformDirection(Vector3 d) => rotation * d;
		public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			var v = Quaternion.Inverse(rotation) * (p - position);
			var s = lossyScale;
			return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
		}
	}
}
