using UnityEngine;

/// <summary>
/// Plays the tweens on its object forward to show and in reverse to hide.
/// </summary>
public class ShowSimpleUIEffect : MonoBehaviour
{
	private UITweener[] m_tweens;

	public void CreateEffect()
	{
		m_tweens = GetComponents<UITweener>();
	}

	public void ShowEffect()
	{
		if (m_tweens == null)
		{
			CreateEffect();
		}
		foreach (UITweener tween in m_tweens)
		{
			tween.ResetToBeginning();
			tween.PlayForward();
		}
	}

	public void HideEffect(UIWindow.WindowEffectFinished finished)
	{
		if (m_tweens == null)
		{
			CreateEffect();
		}
		foreach (UITweener tween in m_tweens)
		{
			tween.PlayReverse();
		}
		if (finished != null)
		{
			finished();
		}
	}
}
