using UnityEngine;

/// <summary>
/// The in-game bottom bar: score, moves left, and the pre-game item buffs that fly in (UIBuff).
/// </summary>
public class UIGameBottom : UIWindow
{
	public static UILabel m_scoreDrawer;

	public UIBuff m_uiBuff;

	private UILabel m_step;

	public override void OnCreate()
	{
		base.OnCreate();
		m_scoreDrawer = GetChildComponent<UILabel>("Score");
		m_step = GetChildComponent<UILabel>("Step");

		// The view carries no inspector links, so the buff's parts are joined here.
		m_uiBuff = GetChildComponent<UIBuff>("Buff");
		Transform buff = m_uiBuff.transform;
		m_uiBuff.m_score = m_scoreDrawer;
		m_uiBuff.m_normalColor = m_scoreDrawer.color;
		m_uiBuff.m_scoreBuffColor = new Color(1f, 0.8f, 0f);
		m_uiBuff.m_scoreAnchor = UIToolkits.FindChild(buff, "ScoreAnchor");
		m_uiBuff.m_stepAnchor = UIToolkits.FindChild(buff, "StepAnchor");
		m_uiBuff.m_colorAnchor = UIToolkits.FindChild(buff, "ColorAnchor");
		m_uiBuff.m_bgEffect = UIToolkits.FindComponent<TweenScale>(buff, "BuffBg");
		m_uiBuff.m_flyBuffs = new FlyIcon[3];
		m_uiBuff.m_icons = new UISprite[3];
		for (int i = 0; i < 3; i++)
		{
			FlyIcon fly = UIToolkits.FindComponent<FlyIcon>(buff, "Fly" + i);
			fly.m_tweens = fly.GetComponents<UITweener>();
			fly.m_flyTime = 1f;
			m_uiBuff.m_flyBuffs[i] = fly;
			m_uiBuff.m_icons[i] = UIToolkits.FindComponent<UISprite>(fly.transform, "Icon");
		}
	}

	public override void OnShow()
	{
		base.OnShow();
		m_uiBuff.init();
		OnChangeStep(GlobalVars.CurStageData.StepLimit);
	}

	public void OnChangeStep(int step)
	{
		m_step.text = step.ToString();
	}
}
