/*
 * Animates a star. The idle rotation runs while the star is enabled, and a click hands off to the
 * up tween and then the down tween. When the whole animation ends, onTweenOver shows the effect,
 * restarts the shake, fires m_callback, and hides m_totalAnchor after m_delay seconds.
 */
using UnityEngine;
using System.Collections;

public class StarTween : MonoBehaviour {
	public TweenRotation m_rot;
	public TweenRotation m_upTween;
	public TweenRotation m_downTween;
	public float m_delay;
	public GameObject m_totalAnchor;
	public GameObject m_effect;
	public UITweenShake m_shake;
	public System.Action m_callback;
	
	void Awake()
	{
	}
	
	// Use this for initialization
	void Start () {
		
	}
	
	public void onShakeOver()
	{
		m_shake.transform.localPosition = Vector3.zero;
	}
	
	public void onTweenOver()
	{
		m_effect.SetActive(true);
		m_shake.ResetToBeginning();
		m_shake.Play(true);
		StartCoroutine(startDisapper());
	}
	
	private IEnumerator startDisapper()
	{
		// The callback fires before the wait, not after the anchor is hidden.
		if(m_callback!=null)
			m_callback();
		yield return new WaitForSeconds(m_delay);
		m_totalAnchor.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void OnEnable()
	{
		m_rot.enabled = true;
		m_effect.SetActive(false);
	}
	
	public void onClick()
	{
		m_rot.enabled = false;
		Vector3 localE = transform.localRotation.eulerAngles;
		// eulerAngles reports 0..360, so 350 becomes -10, and the up tween starts from the
		// equivalent signed angle.
		if(localE.z > 180)
		{
			localE.z-=360;
		}
		else if(localE.z < -180)
		{
			localE.z+=360;
		}
		m_upTween.from = localE;
		m_upTween.ResetToBeginning();
		m_upTween.Play();
	}
	
	public void onUpOver()
	{
		m_downTween.ResetToBeginning();
		m_downTween.Play();
	}
	
	void OnDisable()
	{
	}
}
