// Stand-in for the NGUI interface plugin: buttons, event delegates and the click entry point.
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate
{
	public delegate void Callback();

	private readonly Callback mCallback;

	public EventDelegate(Callback call)
	{
		mCallback = call;
	}

	public static void Set(List<EventDelegate> list, Callback callback)
	{
		list.Clear();
		list.Add(new EventDelegate(callback));
	}

	public static void Add(List<EventDelegate> list, Callback callback)
	{
		foreach (EventDelegate d in list)
			if (d.mCallback == callback)
				return;
		list.Add(new EventDelegate(callback));
	}

	/// <summary>In a copied object tree a delegate on a copied script calls the copy, as NGUI's serialized target does.</summary>
	internal EventDelegate Copy(System.Func<Object, Object> map) =>
		mCallback?.Target is Object target && map(target) != target ? new EventDelegate((Callback)System.Delegate.CreateDelegate(typeof(Callback), map(target), mCallback.Method)) : this;

	public static void Execute(List<EventDelegate> list)
	{
		foreach (EventDelegate d in list.ToArray())
			if (d.mCallback != null)
				d.mCallback();
	}
}

public class UIButton : MonoBehaviour
{
	public static UIButton current;
	public static int m_touchCount;

	public List<EventDelegate> onClick = new List<EventDelegate>();
	private string mNormalSprite;

	public bool isEnabled
	{
		get
		{
			Collider c = GetComponent<Collider>();
			// With no collider this gives the behaviour's enabled flag, while NGUI's UIButton then
			// reports false, since it counts a button as enabled only when a collider on it is
			// enabled.
			return enabled && (c == null || c.enabled);
		}
		set
		{
			Collider c = GetComponent<Collider>();
			if (c != null)
				c.enabled = value;
			else
				enabled = value;
		}
	}

	public string normalSprite
	{
		get { return mNormalSprite; }
		set
		{
			mNormalSprite = value;
			UISprite s = GetComponent<UISprite>();
			if (s != null)
				s.spriteName = value;
		}
	}
}

public class UICamera : MonoBehaviour
{
	public static void Click(GameObject go)
	{
		if (go == null || !go.activeInHierarchy)
			return;
		Collider c = go.GetComponent<Collider>();
		if (c != null && !c.enabled)
			return;
		UIButton b = go.GetComponent<UIButton>();
		if (b != null && b.enabled)
		{
			UIButton.current = b;
			try
			{
				EventDelegate.Execute(b.onClick);
			}
			finally
			{
				UIButton.current = null;
			}
		}
		go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
	}
}

public class UIForwardEvents : MonoBehaviour
{
	public GameObject target;
}

public class UIPlaySound : MonoBehaviour
{
	public AudioClip audioClip;
	public float volume = 1f;
}
