/*
 * Shows the pre-game buffs when a level starts. Once setCanShowBuff has set all three flags,
 * Update calls GameLogic.initItem with this panel and gets back a colour block coordinate. It then
 * pauses time and moves, launches each assigned FlyIcon m_flySpaceTime apart, and applies the
 * colour block just before its icon lands. init resets this state for the next level.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class UIBuff : MonoBehaviour {

	public FlyIcon[] m_flyBuffs;
	public UISprite[] m_icons;
	public Transform m_scoreAnchor;
	public Transform m_stepAnchor;
	public Transform m_colorAnchor;
	public Color m_scoreBuffColor;
	public Color m_normalColor;
	public TweenScale m_bgEffect;
	public UILabel m_score;
	public float m_flySpaceTime=0.5f;
	

	private int m_x;
	private int m_y;
	private bool m_hasShow;
	private bool m_hasBuff;
	private bool m_hasColor;
	
	/// <summary>
	/// v is a viewport point on the camera named "CameraUI". It is converted to the anchor parent's
	/// space with z set to 0.
	/// </summary>
	public void setColorPos(Vector3 v)
	{
		Camera camera=null;
		foreach (Camera c in Camera.allCameras) {
			if(c.name == "CameraUI")
			{
				camera = c;
				break;
			}
		}

		v = camera.ViewportToWorldPoint(v);
		v = m_colorAnchor.parent.InverseTransformPoint(v);
		v.z = 0;
		m_colorAnchor.localPosition = v;
	}
	
	public void setColorBlock(int x, int y)
	{
		m_x=x;
		m_y=y;
	}
	
	private void refreshBlock()
	{
		GameLogic.Singleton.setColorBlock(m_x,m_y);
	}
	
	private void refreshTime()
	{
		// Adds 20 to the time limit of both the saved and the playing stage data. refreshStep does
		// the same with 7 steps and also updates the bottom bar.
		GlobalVars.CurStageData.TimeLimit+=20;
		GameLogic.Singleton.PlayingStageData.TimeLimit+=20;
	}
	
	private void refreshStep()
	{
		GlobalVars.CurStageData.StepLimit+=7;
		GameLogic.Singleton.PlayingStageData.StepLimit+=7;
		UIWindowManager.Singleton.GetUIWindow<UIGameBottom>().OnChangeStep(GameLogic.Singleton.PlayingStageData.StepLimit);
	}
	
	private void refreshScore()
	{
		m_score.color = m_scoreBuffColor;
	}
	
	/// <summary>
	/// Indexed by ShowBuffFlag cast to int, so the flag values must be 0..2.
	/// </summary>
	private bool[] m_canShowFlag = new bool[3];// 道具信息是否下发 染色道具大爆炸 时间 步骤
	
	public void setCanShowBuff(ShowBuffFlag flag)
	{
		m_canShowFlag[(int)flag] = true;
	}
	
	public void init()
	{
		m_hasShow = false;
		m_hasBuff = false;
		for(int i=0;i<m_canShowFlag.Length;i++)
		{
			m_canShowFlag[i] = false;
		}
		m_score.color = m_normalColor;
		m_hasColor = false;
		for (int i=0;i<m_flyBuffs.Length;i++)
		{
			m_flyBuffs[i].m_target = null;
		}
		m_bgEffect.gameObject.SetActive(false);
	}
	
	private bool canShow()
	{
		for(int i=0;i<m_canShowFlag.Length;i++)
		{
			if(!m_canShowFlag[i])
				return false;
		}
		return true;
	}

	// Update is called once per frame
	void Update () {
		// m_hasShow limits the sequence to once per init.
		if(!m_hasShow && canShow())
		{
			int x=-1;
			int y=-1;
			GameLogic.Singleton.initItem(this, out x, out y);
			
			if(m_hasBuff)
			{
				m_bgEffect.PlayForward();
				m_bgEffect.ResetToBeginning();
				m_bgEffect.gameObject.SetActive(true);
				m_bgEffect.Play(true);
			}

			GameLogic.Singleton.PauseTime = true;
			GameLogic.Singleton.m_blockMove = true;
			
			setColorBlock(x,y);
			StartCoroutine(startFly());


			if(m_hasColor)
				StartCoroutine(changeColor());
			
			
			m_hasShow = true;
		}
	}
	
	// 染色
	private IEnumerator changeColor()
	{
		// index is the launch order of the colour icon among the assigned icons. With flyTime 1.0,
		// spacing 0.5 and icons 0 and 2 assigned (colour at 2), index is 1 and t is 0.8+0.5 = 1.3
		// s. That is 0.2 s before the icon lands at 1.5 s.
		float t = m_flyBuffs[0].m_flyTime - 0.2f;
		int index=-1;
		for (int i=0;i<m_flyBuffs.Length;i++)
		{
			if(m_flyBuffs[i].m_target != null)
			{
				index++;
				if(m_flyBuffs[i].m_target == m_colorAnchor)
					break;
				
			}
		}
		t+=index*m_flySpaceTime;
		yield return new WaitForSeconds(t);
		refreshBlock();
	}
	
	private IEnumerator startFly()
	{
		
		// 下发了啥道具 让他们飞
		for (int i=0;i<m_flyBuffs.Length;i++)
		{
			if(m_flyBuffs[i].m_target!=null)
			{
				m_flyBuffs[i].startFly();
				yield return new WaitForSeconds(m_flySpaceTime);
			}
		}
		
		// 时间步数道具 在出现之后占时间
		if(!m_hasBuff)
		{
			GameLogic.Singleton.PauseTime = false;
			GameLogic.Singleton.m_blockMove = false;
		}
		
		
		// 步骤道具飞完了才能操作
		yield return new WaitForSeconds(m_flyBuffs[0].m_flyTime-m_flySpaceTime);
		m_bgEffect.Play(false);
		yield return new WaitForSeconds(m_flySpaceTime);
		
		if(m_hasBuff)
		{
			GameLogic.Singleton.PauseTime = false;
			GameLogic.Singleton.m_blockMove = false;
		}
	}	
	
	// i 代表第i个道具
	public void flyToTarget(int i, PurchasedItem item)
	{
		// i indexes both m_flyBuffs and m_icons. Unknown items return before m_hasBuff is set and
		// leave the target null, so startFly skips that slot. Step and time items share
		// m_stepAnchor. The colour item has no finish callback, because changeColor applies it on
		// a timer. The icon's sprite name is the item's enum name.
		Transform target=null;
		m_flyBuffs[i].m_deactiveWhenFinish=true;
		if(item==PurchasedItem.ItemPreGame_AddEatColor)
		{
			target = m_colorAnchor;
			m_hasColor = true;
		}
		else if(item == PurchasedItem.ItemPreGame_AddStep ||item==PurchasedItem.ItemPreGame_PlusTime)
		{
			target= m_stepAnchor;
			if(item == PurchasedItem.ItemPreGame_AddStep)
				m_flyBuffs[i].m_finishCallback = refreshStep;
			else
				m_flyBuffs[i].m_finishCallback = refreshTime;
		}
		else if(item == PurchasedItem.ItemPreGame_ExtraScore)
		{
			target = m_scoreAnchor;
			m_flyBuffs[i].m_finishCallback = refreshScore;
		}
		else
		{
			return;
		}
		m_icons[i].spriteName = item.ToString();
		m_hasBuff = true;
		m_flyBuffs[i].m_target = target;
	}
}
