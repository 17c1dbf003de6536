/*
 * Singleton for two overlays: a text tip that hides itself after m_duration, and a counted loading
 * indicator that shows a success or error sprite for m_loadResultTime before tweening out.
 */
using System.Collections;
using UnityEngine;

public class UITip : MonoBehaviour
{
	private static UITip m_instance;
	public GameObject m_tipAnchor;
	
	public GameObject m_loadAnchor;
	public GameObject m_loadIcon;
	public UILabel m_tipText;
	public UISprite m_loadResult;
	public ShowSimpleUIEffect m_loadTween;
	public float m_duration = 3f;
	public float m_loadResultTime = 2f;
	
	private int m_loadCount;
	private bool m_isSuccess;

	public static UITip Instance {
		get{ return m_instance;}
	}

	void Awake ()
	{
		m_instance = this;
		m_loadAnchor.SetActive (false);
		m_tipAnchor.SetActive (false);
		m_loadTween.CreateEffect ();
	}
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	IEnumerator startToHide ()
	{
		yield return new WaitForSeconds (m_duration);
		this.hide ();
	}
	
	public void show (string text)
	{
		m_tipAnchor.SetActive (true);
		m_tipText.text = text;
		// Restarting the coroutine by name resets the timer, so each repeated tip gets the full
		// duration.
		StopCoroutine ("startToHide");
		StartCoroutine ("startToHide");
	}
	
	public void hide ()
	{
		StopCoroutine ("startToHide");
		m_tipAnchor.SetActive (false);
	}

	public void showLoad ()
	{
		// Each showLoad must be matched by one hideLoad; two shows and one hide leave the spinner
		// running.
		m_loadCount++;
		m_loadAnchor.SetActive (true);
		m_loadResult.gameObject.SetActive (false);
		m_loadIcon.SetActive(true);
		m_loadTween.ShowEffect ();
		// A new load that starts during the result display stops the pending hide.
		StopCoroutine ("startHideLoad");
	}

	void OnDestroy ()
	{
		m_instance = null;
		StopAllCoroutines();
	}

	public void clearCount ()
	{
		m_loadCount = 0;
	    
	}
	
	public void hideLoad (bool isSuccess)
	{
		m_loadCount--;
		// Clamped at zero so that extra hideLoad calls do not push later counts negative.
		if (m_loadCount <= 0) {
			m_loadCount = 0;
			m_isSuccess = isSuccess;
			StartCoroutine ("startHideLoad");
		} 
	}
	
	public bool IsFinishLoad {
		// True while the result sprite is visible, which is after the last load has ended.
		get{ return m_loadResult.gameObject.activeSelf;}
	}

	IEnumerator startHideLoad ()
	{
		m_loadResult.gameObject.SetActive (true);
		m_loadIcon.SetActive (false);
		m_loadResult.spriteName = m_isSuccess ? "Loadingsucceed" : "error";
		yield return new WaitForSeconds (m_loadResultTime);
		
		m_loadTween.HideEffect (doHideLoad);
	}
	
	void doHideLoad ()
	{
		m_loadAnchor.SetActive (false);
	}
}
