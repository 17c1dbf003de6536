// Stand-in for the Unity engine (UnityEngine): rendering, physics, particles, animation, GUI, Android and social calls as plain value holders.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum KeyCode { None = 0, Escape = 27, Mouse0 = 323 }
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

	[AttributeUsage(AttributeTargets.All)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

	public class Texture : Object { }

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public int width { get; }
		public int height { get; }
		/// <summary>
		/// Every pixel reads as transparent black (0,0,0,0), whereas Unity returns the colour
		/// stored in the texture.
		/// </summary>
		public Color GetPixel(int x, int y) => new Color(0, 0, 0, 0);
	}

	public class RenderTexture : Texture { }

	public class Shader : Object { }

	public class AudioClip : Object { }

	public class Material : Object
	{
		readonly Dictionary<string, object> m_values = new Dictionary<string, object>();
		public Material(Shader shader) { this.shader = shader; }
		public Shader shader { get; set; }
		public Texture mainTexture { get; set; }
		public void SetVector(string propertyName, Vector4 vector) => m_values[propertyName] = vector;
		public void SetTexture(string propertyName, Texture texture) => m_values[propertyName] = texture;
		public void SetColor(string propertyName, Color color) => m_values[propertyName] = color;
		public Color GetColor(string propertyName) => m_values.TryGetValue(propertyName, out var c) ? (Color)c : default;
	}

	public class Mesh : Object
	{
		// As Unity's, a mesh keeps copies of the arrays set on it and hands out copies.
		Vector3[] m_vertices, m_normals;
		Vector2[] m_uv, m_uv2;
		Color[] m_colors;
		int[] m_triangles;
		static T[] Copy<T>(T[] a) => (T[])a?.Clone();
		public Vector3[] vertices { get => Copy(m_vertices); set => m_vertices = Copy(value); }
		public Vector3[] normals { get => Copy(m_normals); set => m_normals = Copy(value); }
		public Vector2[] uv { get => Copy(m_uv); set => m_uv = Copy(value); }
		public Vector2[] uv1 { get => uv2; set => uv2 = value; }
		public Vector2[] uv2 { get => Copy(m_uv2); set => m_uv2 = Copy(value); }
		public Color[] colors { get => Copy(m_colors); set => m_colors = Copy(value); }
		public int[] triangles { get => Copy(m_triangles); set => m_triangles = Copy(value); }
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }
	}

	public class Renderer : Component
	{
		Material m_material;
		public Material sharedMaterial { get => m_material; set => m_material = value; }
		/// <summary>
		/// Unity gives each renderer its own copy of the shared material on first access, but this
		/// stub returns the same object as sharedMaterial and creates one with a null shader if
		/// none is set.
		/// </summary>
		public Material material { get => m_material ??= new Material(null); set => m_material = value; }
	}

	public class MeshRenderer : Renderer { }
	public class ParticleSystemRenderer : Renderer { }

	public class Camera : Behaviour
	{
		public static Camera[] allCameras => Engine.Live<Camera>().Where(c => c.enabled).ToArray();
		public CameraClearFlags clearFlags { get; set; }
		public float fieldOfView { get; set; } = 60f;
		/// <summary>
		/// The ray ignores the screen point and always points along world forward from the camera
		/// position, whereas Unity casts it through that pixel using the camera's rotation and
		/// projection.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 position) => new Ray(transform.position, Vector3.forward);

		static float Aspect => (float)Screen.width / Screen.height;

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			var v = position - transform.position;
			return new Vector3(v.x / (2 * Aspect) + 0.5f, v.y / 2 + 0.5f, v.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position) =>
			transform.position + new Vector3((position.x - 0.5f) * 2 * Aspect, (position.y - 0.5f) * 2, position.z);
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class BoxCollider : Collider { }

	public struct Ray
	{
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
		public Vector3 origin { get; }
		public Vector3 direction { get; }
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Transform transform => collider?.transform;
	}

	/// <summary>Nothing is rendered, so a ray hits the collider that the pointer was last pressed over (Engine.Touch).</summary>
	public static class Physics
	{
		internal static Collider s_pointed;

		public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray, out hitInfo, float.MaxValue);

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			bool hit = Object.Alive(s_pointed) && s_pointed.enabled && s_pointed.gameObject.activeInHierarchy;
			hitInfo = new RaycastHit { collider = hit ? s_pointed : null };
			return hit;
		}

		public static RaycastHit[] RaycastAll(Ray ray) => Raycast(ray, out var hit) ? new[] { hit } : new RaycastHit[0];
	}

	public static class LayerMask
	{
		/// <summary>
		/// Every name gives -1 here, whereas Unity returns -1 only for a layer name that is not
		/// defined.
		/// </summary>
		public static int NameToLayer(string layerName) => -1;
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public float startSize { get; set; } = 1f;
		public float startSpeed { get; set; } = 5f;
		public void Play(bool withChildren) => isPlaying = true;
		public void Stop() => isPlaying = false;
	}

	public class Animator : Behaviour
	{
		public float speed { get; set; } = 1f;
		public void Play(string stateName) { }
	}

	// Holds no keys, as a curve left unset in a view.
	public class AnimationCurve
	{
		public int length => 0;
		public float Evaluate(float time) => 0f;
	}

	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest) { }
	}

	public static class RenderSettings
	{
		public static bool fog { get; set; }
		public static Color fogColor { get; set; }
		public static float fogStartDistance { get; set; }
		public static float fogEndDistance { get; set; }
	}

	public class GUIStyle
	{
		public int fontSize { get; set; }
	}

	public class GUISkin
	{
		public GUIStyle button { get; } = new GUIStyle();
	}

	public static class GUI
	{
		public static Color contentColor { get; set; } = Color.white;
		public static GUISkin skin { get; } = new GUISkin();
		internal static string s_clicked;
		/// <summary>
		/// A button reports a click only when its text equals s_clicked, not on user input as in
		/// Unity.
		/// </summary>
		public static bool Button(Rect position, string text) => text == s_clicked;
		public static void Label(Rect position, string text) { }
		internal static (string shown, string typed) s_typed;
		public static string TextField(Rect position, string text) => text == s_typed.shown ? s_typed.typed : text;
		public static bool Toggle(Rect position, bool value, string text) => value;
	}

	public static class GUILayout
	{
		public static void Label(string text) { }
	}

	public class AndroidJavaObject : IDisposable
	{
		public static List<(string method, object[] args)> Calls = new List<(string, object[])>();
		public AndroidJavaObject(string className, params object[] args) { }
		public void Call(string methodName, params object[] args) => Calls.Add((methodName, args));
		public T Call<T>(string methodName, params object[] args) => default;
		public T GetStatic<T>(string fieldName) => typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(fieldName) : default;
		public void CallStatic(string methodName, params object[] args) { }
		// The device's language and country answer this machine's locale setting (LANG=zh_TW.UTF-8: "zh", "TW").
		public T CallStatic<T>(string methodName, params object[] args)
		{
			string[] locale = (Environment.GetEnvironmentVariable("LANG") ?? "").Split('.')[0].Split('_');
			if (methodName == "getLanguage")
				return (T)(object)locale[0];
			if (methodName == "getCountry")
				return (T)(object)(locale.Length > 1 ? locale[1] : "");
			return default;
		}
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		void Authenticate(Action<bool> callback);
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
	}
}

namespace UnityEngine
{
	using UnityEngine.SocialPlatforms;

	public static class Social
	{
		sealed class Local : ISocialPlatform, ILocalUser
		{
			public ILocalUser localUser => this;
			/// <summary>
			/// Authentication always fails at once here.
			/// </summary>
			public void Authenticate(Action<bool> callback) => callback(false);
		}

		public static ISocialPlatform Active { get; set; } = new Local();
		public static ILocalUser localUser => Active.localUser;
	}
}
