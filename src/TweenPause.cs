/*
 * After m_delay, plays the tween, then loops forever: it runs for m_playTime, disables the tween
 * for m_pauseTime, and re-enables it. stop leaves the tween in whichever enabled state it was in.
 */
using UnityEngine;
using System.Collections;

public class TweenPause : MonoBehaviour {
	public float m_delay;
	public float m_playTime;
	public float m_pauseTime;
	public UITweener m_tween;
	
	
	public void play()
	{
		StartCoroutine(startPlay());
	}

	public void stop()
	{
		StopAllCoroutines();
	}
	
	private IEnumerator startPlay()
	{
		yield return new WaitForSeconds(m_delay);
		m_tween.Play(true);
		while(true)
		{
			yield return new WaitForSeconds(m_playTime);
			m_tween.enabled = false;
			yield return new WaitForSeconds(m_pauseTime);
			m_tween.enabled = true;
		}
	}
}
