/*
 * Runs a three-stage skill tutorial and saves its progress under the "skill_toturial" key. Stage 1
 * shows the moon panel and grants moon scrap. Stage 2 points the hand at the upgrade button, and
 * stage 3 points it at the equip button. After equipping, the key becomes 4 and a masked material
 * cuts out highlight rectangles that mask clicks step through. startTutorial must run first,
 * because it stores the upgrade and equip transforms and the cell that every later step uses.
 */
using UnityEngine;
using System.Collections;

public class SkillPanelTutorial : MonoBehaviour {
	// 幻影之月教学	
	public MoonTutorialPanel m_moonPanel;
	public UILabel m_moonText;
	public GameObject m_hand;
	public GameObject m_upgradeBtn;
	public GameObject m_equipBtn;
	public UILabel m_bottomTip;
	
	public int m_moonNumber = 200;
	public float m_tutorialShowTime = 0.5f;
	// 强化装备按钮教学
	private Transform m_equipTrans;
	private Transform m_upgradeTrans;
	private UISkillCell m_skillCell;
	public Material m_mat;
	public UITexture m_mask;
	public Transform m_skillIcon;
	public float m_flyTime;
	public Color m_maskColor;
	private int m_clickCount =0;
	// 拖动装备按钮教学
	public UISprite[] m_maskSprites;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	/// <summary>
	/// Resumes at whatever stage was saved. A missing key leaves step at 0, so the panel stays
	/// hidden until the key is set to 1 elsewhere. A saved value of 4 or more also returns, which
	/// marks the tutorial as done. The icon is positioned before this check, so it moves even when
	/// the method returns early.
	/// </summary>
	public void startTutorial(Transform upgrade, Transform equip, UISkillCell cell)
	{
		m_upgradeTrans = upgrade;
		m_equipTrans = equip;
		m_skillCell = cell;

		m_skillIcon.position = cell.m_icon.transform.position;
		int step=0;
		if (SaveDataInJson.Instance.HasKeyInt("skill_toturial"))
			step = SaveDataInJson.Instance.GetInt("skill_toturial");

		if(step < 1 || step >3)
		{
			return;
		}
		gameObject.SetActive(true);
		m_mask.color = m_maskColor;
		// Both cut-out rects are zeroed, and the click counter is reset, so mask clicks do nothing
		// until startFly has run.
		m_mat.SetVector("_Rect1", Vector4.zero);
		m_mat.SetVector("_Rect2", Vector4.zero);
		m_clickCount = 0;
		m_skillIcon.gameObject.SetActive(false);
		if(step==1)
		{
			StartCoroutine(startMoon());
		}
		else if(step==2)
		{
			startUpgrade();
		}
		else if(step==3)
		{
			startEquip();
		}
	}
	
	// 幻影之月
	private IEnumerator startMoon()
	{
		// The mask stays transparent for m_tutorialShowTime seconds and is then restored together
		// with the moon panel.
		m_mask.color = new Color(0,0,0,0);
		yield return new WaitForSeconds(m_tutorialShowTime);
		m_moonPanel.gameObject.SetActive(true);
		m_mask.color = m_maskColor;
		m_moonPanel.show();
	}
	
	public void onFinishMoon()
	{
		// The key moves to 2 before the reward is granted. m_moonNumber (200 by default) is added
		// to the player's moon scrap, saved through saveAntiCheat, and shown on the label. The
		// upgrade stage then starts directly, without another startTutorial call.
		SaveDataInJson.Instance.SetInt("skill_toturial", 2);
		m_moonPanel.gameObject.SetActive(false);
		GlobalVars.m_Player.m_MoonScrap.RealValue += m_moonNumber;
		SaveDataInJson.Instance.saveAntiCheat("PlayerMoonScrap", GlobalVars.m_Player.m_MoonScrap);
		m_moonText.text = GlobalVars.m_Player.m_MoonScrap.RealValue.ToString();
		
		startUpgrade();
	}
	
	
	// 强化第一个装备
	private void startUpgrade()
	{
		m_hand.SetActive(true);
		m_skillIcon.gameObject.SetActive(true);
		m_hand.transform.position = m_upgradeTrans.position;
		m_upgradeBtn.transform.position = m_upgradeTrans.position;
		m_upgradeBtn.SetActive(true);
		m_bottomTip.gameObject.SetActive(true);
		m_bottomTip.text = Localization.Get("FTUESkill_3");
	}
	
	/// <summary>
	/// Forwards the click to the cell's strengthen handler. The key stays at 2 until doUpgrade
	/// reports success.
	/// </summary>
	public void onClickUpgrade()
	{
		m_hand.SetActive(false);
		m_upgradeBtn.SetActive(false);
		m_skillCell.onStrengthenClicked();
		
		m_mask.color = new Color(0,0,0,0);
		m_bottomTip.gameObject.SetActive(false);
	}	

	// 强化成功
	public void doUpgrade()
	{
		// Acts only while the key is 2, so upgrades made after the tutorial has moved on are
		// ignored.
		if(SaveDataInJson.Instance.GetInt("skill_toturial")==2)
		{
			m_skillIcon.gameObject.SetActive(false);
			
			SaveDataInJson.Instance.SetInt("skill_toturial", 3);
			startEquip();
		}
	}

	// 卸载装备
	private void startEquip()
	{
		m_hand.SetActive(true);
		m_mask.color = m_maskColor;
		m_equipBtn.SetActive(true);
		m_hand.transform.position = m_equipTrans.position;
		m_equipBtn.transform.position = m_equipTrans.position;
		m_bottomTip.gameObject.SetActive(true);
		m_bottomTip.text = Localization.Get("FTUESkill_4");
	}
	
	public void onClickEquip()
	{
		m_hand.SetActive(false);
		m_equipBtn.SetActive(false);
		// Sets 4 before unloading, so any later startTutorial call returns at its range check.
		SaveDataInJson.Instance.SetInt("skill_toturial", 4);
		m_bottomTip.gameObject.SetActive(false);
		
		m_skillCell.onUnloadClicked();
		m_mask.color = new Color(0,0,0,0);

		StartCoroutine(startFly());
	}
	
	// 拖动装备
	private IEnumerator startFly()
	{
		// Waits m_flyTime seconds before showing the drag hint and the first cut-out.
		yield return new WaitForSeconds(m_flyTime);
		m_bottomTip.gameObject.SetActive(true);
		m_bottomTip.text = Localization.Get("FTUESkill_5");
		
		m_mat.SetVector("_Rect1", maskSpriteToRect(m_maskSprites[0]));
		m_mask.material=null;
		m_mask.material = m_mat;
		// The counter becomes 1, which enables the first branch of onClickMask.
		m_clickCount++;
		m_mask.color = m_maskColor;
	}

	
	/// <summary>
	/// With the count at 1, shows hint 6 and cuts out rects from sprites 1 and 2, then moves to 2.
	/// With the count at 2, hides the panel. With the count at 0 (before startFly), nothing
	/// happens.
	/// </summary>
	void onClickMask()
	{
		if(m_clickCount == 1)
		{
			m_bottomTip.text = Localization.Get("FTUESkill_6");
			
			m_mat.SetVector("_Rect1", maskSpriteToRect(m_maskSprites[1]));
			m_mat.SetVector("_Rect2", maskSpriteToRect(m_maskSprites[2]));
			m_mask.material=null;
			m_mask.material = m_mat;
			m_mask.color = m_maskColor;
			m_clickCount++;
		}
		else if(m_clickCount == 2)
		{
			finish();
		}
	}
		
	/// <summary>
	/// Turns a sprite's local bounds into 0..1 mask coordinates centred on the mask. For example,
	/// position (100,50), size 80x40 and mask 800x600 give bounds (60,30,140,70). Dividing and
	/// adding 0.5 gives (0.575,0.55,0.675,0.617). Half sizes use integer division, so width 81
	/// yields 40.
	/// </summary>
	private Vector4 maskSpriteToRect(UISprite s)
	{
		Vector4 v = Vector4.zero;
		Vector3 p = s.transform.localPosition;
		v.x = p.x - s.width/2;
		v.y = p.y - s.height/2;
		v.z = p.x + s.width/2;
		v.w = p.y + s.height/2;
		
		v.x /= m_mask.width;
		v.y /= m_mask.height;
		v.z /= m_mask.width;
		v.w /= m_mask.height;
		v = v + new Vector4(0.5f,0.5f,0.5f,0.5f);

		return v;
	}
	

	private void finish()
	{
		gameObject.SetActive(false);
	}
}
