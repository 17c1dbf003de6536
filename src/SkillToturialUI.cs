/*
 * Shows a starter hand on the skill button once the available stage count exceeds m_levelLimit and
 * no tutorial key is saved yet. Clicking sets the key to 1, opens the skill UI, clears both global
 * purchase callbacks, and hides itself. Awake places the hand on the button, and setup can
 * override its local position.
 */
using UnityEngine;

public class SkillToturialUI : MonoBehaviour {
	public Transform m_startHand;
	public GameObject m_skillBtn;
	public int m_levelLimit = 35;
	// Use this for initialization
	void Awake () {
		m_startHand.transform.position = m_skillBtn.transform.position;
	}

	public void setup(Vector3 v)
	{
		m_startHand.localPosition = v;
	}
	
	/// <summary>Shown once skills open (past m_levelLimit stages), until the skill tutorial starts.</summary>
	public void startTouturial()
	{
		// Any saved value, even one from a finished run, keeps this hidden.
		bool show = GlobalVars.AvailabeStageCount > m_levelLimit && !SaveDataInJson.Instance.HasKeyInt("skill_toturial");
		gameObject.SetActive(show);
		m_startHand.gameObject.SetActive(show);
	}
	
	// 结束新手引导
	public void finishToturial()
	{
		gameObject.SetActive(false);
		m_startHand.gameObject.SetActive(false);
	}
	
	public void onClick()
	{
		SaveDataInJson.Instance.SetInt("skill_toturial",1);
		UISkill.Instance.show();
		
		GlobalVars.OnCancelFunc = null;
		GlobalVars.OnPurchaseFunc = null;
		
		finishToturial();
	}
}
