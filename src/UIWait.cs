using System;
using UnityEngine;

/// <summary>
/// The wait indicator. A timeout below zero means none; at the timeout the window hides and the
/// timeout action runs. The EndWait forms pass a result to the handler given at the start.
/// </summary>
public class UIWait : UIWindow
{
	public bool m_isShow;

	private UILabel m_label;
	private GameObject m_cancelBtn;
	private float m_timeLeft = -1f;
	private Action m_onEnd;
	private Action m_onTimeout;
	private Action m_onCancel;
	private Action<KiiState> m_onKiiState;
	private Action<RewardState, CloudReward> m_onReward;

	public override void OnCreate()
	{
		base.OnCreate();
		m_label = GetChildComponent<UILabel>("WaitLabel");
		m_cancelBtn = UIToolkits.FindChild(mUIObject.transform, "CancelBtn").gameObject;
		AddChildComponentMouseClick("CancelBtn", OnCancelClicked);
	}

	public void StartWait(float timeout, string text, Action onEnd = null, Action onTimeout = null)
	{
		Begin(timeout, text, onTimeout);
		m_onEnd = onEnd;
	}

	public void StartWaitWithParam(float timeout, string text, Action<KiiState> onEnd, Action onTimeout)
	{
		Begin(timeout, text, onTimeout);
		m_onKiiState = onEnd;
	}

	public void StartWaitRewardCode(float timeout, string text, Action<RewardState, CloudReward> onEnd, Action onTimeout)
	{
		Begin(timeout, text, onTimeout);
		m_onReward = onEnd;
	}

	private void Begin(float timeout, string text, Action onTimeout)
	{
		m_timeLeft = timeout;
		m_onTimeout = onTimeout;
		m_onEnd = null;
		m_onKiiState = null;
		m_onReward = null;
		m_label.text = text;
		ShowWindow();
	}

	public void setCancel(Action onCancel)
	{
		m_onCancel = onCancel;
	}

	public void EndWait()
	{
		Action onEnd = m_onEnd;
		HideWindow();
		if (onEnd != null)
		{
			onEnd();
		}
	}

	/// <summary>
	/// The handler decides when the window hides, so it can stay up over the work that follows.
	/// </summary>
	public void EndWait(KiiState state)
	{
		Action<KiiState> handler = m_onKiiState;
		m_onKiiState = null;
		m_timeLeft = -1f;
		if (handler != null)
		{
			handler(state);
		}
	}

	public void EndWait(RewardState state, CloudReward reward)
	{
		Action<RewardState, CloudReward> handler = m_onReward;
		HideWindow();
		if (handler != null)
		{
			handler(state, reward);
		}
	}

	public override void OnShow()
	{
		base.OnShow();
		m_isShow = true;
		m_cancelBtn.SetActive(m_onCancel != null);
	}

	public override void OnHide()
	{
		base.OnHide();
		m_isShow = false;
		m_timeLeft = -1f;
		m_onEnd = null;
		m_onKiiState = null;
		m_onReward = null;
		m_onCancel = null;
	}

	public override void OnUpdate()
	{
		base.OnUpdate();
		if (m_timeLeft < 0f)
		{
			return;
		}
		m_timeLeft -= Time.deltaTime;
		if (m_timeLeft <= 0f)
		{
			Action onTimeout = m_onTimeout;
			HideWindow();
			if (onTimeout != null)
			{
				onTimeout();
			}
		}
	}

	private void OnCancelClicked()
	{
		Action onCancel = m_onCancel;
		HideWindow();
		if (onCancel != null)
		{
			onCancel();
		}
	}
}
