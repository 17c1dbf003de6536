/*
 * Positions the stage tutorial hand, shows the item's texture and the owned count from
 * DataManager, and on click tells the stage info panel to finish its tutorial.
 */
using UnityEngine;

public class StageToturialUI : MonoBehaviour {
	public Transform m_handTran;
	public UISprite m_icon;
	public UINumWithBg m_num;
	public Transform m_startHand;
	public UIStageInfo m_info;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	}	

	public void setup(Vector3 v, DataItem item)
	{
		m_handTran.localPosition = v;
		m_icon.spriteName = item.m_texture;
		m_num.setNum(DataManager.Instance.getItemNumber(item.m_id));
	}
	
	public void onClick()
	{
		m_info.finishToturial();
	}
}
