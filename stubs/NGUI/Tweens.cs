// Stand-in for the NGUI interface plugin: tweens advanced by the engine's frames (Time.deltaTime).
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Style { Once, Loop, PingPong }

	public static UITweener current;

	public Style style = Style.Once;
	public float duration = 1f;
	public float delay;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	private float mFactor;
	private float mDirection = 1f;
	private bool mPlayed;
	private bool mStarted;
	private float mStartTime;

	public float tweenFactor
	{
		get { return mFactor; }
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	// Idle until Play, as a prefab's unchecked tween: code reads enabled as "playing" (UIMapHeart).
	void Awake()
	{
		enabled = mPlayed;
	}

	// Runs only after Play: a view cannot mark a tween disabled, so one loaded from a view waits.
	void Update()
	{
		if (!mPlayed)
			return;
		if (!mStarted)
		{
			mStarted = true;
			mStartTime = Time.time + delay;
		}
		if (Time.time < mStartTime)
			return;
		// Advances by Time.deltaTime, so timeScale slows or stops the tween, while NGUI's
		// UITweener ignores the time scale by default and runs on real time.
		mFactor += (duration > 0f ? Time.deltaTime / duration : 1f) * mDirection;
		if (style == Style.Loop && (mFactor > 1f || mFactor < 0f))
		{
			mFactor -= Mathf.Floor(mFactor);
		}
		else if (style == Style.PingPong && (mFactor > 1f || mFactor < 0f))
		{
			mFactor = mFactor > 1f ? 2f - mFactor : -mFactor;
			mDirection = -mDirection;
		}
		else if (style == Style.Once && (mDirection > 0f ? mFactor >= 1f : mFactor <= 0f))
		{
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);
			enabled = false;
			UITweener before = current;
			current = this;
			try
			{
				EventDelegate.Execute(onFinished);
			}
			finally
			{
				current = before;
			}
			return;
		}
		Sample(mFactor, false);
	}

	public void Sample(float factor, bool isFinished)
	{
		OnUpdate(Mathf.Clamp01(factor), isFinished);
	}

	public void Play(bool forward = true)
	{
		mDirection = forward ? 1f : -1f;
		mPlayed = true;
		enabled = true;
	}

	public void PlayForward()
	{
		Play(true);
	}

	public void PlayReverse()
	{
		Play(false);
	}

	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = mDirection < 0f ? 1f : 0f;
		Sample(mFactor, false);
	}

	public void AddOnFinished(EventDelegate.Callback callback)
	{
		EventDelegate.Add(onFinished, callback);
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.localPosition = from * (1f - factor) + to * factor;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.localScale = from * (1f - factor) + to * factor;
	}
}

public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.localRotation = Quaternion.Euler(from * (1f - factor) + to * factor);
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		float a = Mathf.Lerp(from, to, factor);
		UIWidget w = GetComponent<UIWidget>();
		if (w != null)
			w.alpha = a;
		else if (GetComponent<UIPanel>() != null)
			GetComponent<UIPanel>().alpha = a;
	}
}

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		UIWidget w = GetComponent<UIWidget>();
		if (w != null)
			w.color = Color.Lerp(from, to, factor);
	}
}
