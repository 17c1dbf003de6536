/*
 * Drives one skill card in the skill screen. setup reads the skill's level and config from
 * SkillManager, plus the player's stage count and level, then sets labels, sprites and which
 * buttons show. onUnloadClicked moves the skill between its slot and the first empty slot, saves,
 * and redraws the board through the shared UISkill instance; on equip it also sends the shared fly
 * icon to that slot's target. onStrengthenClicked either asks to confirm a level-up when the
 * player has enough moon scrap, or opens the buy dialog with a pack sized to the shortfall. Skill
 * arrays are indexed by the enum value minus one, so valid skills start at 1.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class UISkillCell : MonoBehaviour
{
	public GameObject m_SkillLevelUpPartical;
	public GameObject m_EquipedSign;
        
	public UISprite m_icon;
	public UISprite m_MoonScrap;
	public UILabel m_skillname;
	public UILabel m_des;
	public UILabel m_skillRate;
	public UIButton m_EquipBtn;
	public UILabel m_Equip;
	public UIButton m_StrengthenBtn;
	public UILabel m_Strengthen;
	public UILabel m_needMoonScrap;
	public UILabel m_skillLevel;
	public GameObject[] flyTarget;
	public UIForwardEvents m_drag;
	public UIForwardEvents m_dragEquip;
	public GameObject m_StrengthenbtnActive;
	public GameObject m_StrengthenbtnInactive;
	public UILabel m_Requirement;
	public GameObject m_LevelNum;

	public string m_wordColor = "ffffff";
	public string m_numColor = "ffffff";
	/// <summary>
	/// Skill shown by this card. setup sets it and every click handler reads it, so the handlers
	/// assume setup has run.
	/// </summary>
	public SkillType m_skill;
	public float m_effectTime = 1f;
	private FlyIcon m_flyIcon;
	public UIPlaySound playsoundScripts;
	/// <summary>
	/// Recomputed on each strengthen click by comparing the next level's cost with the player's
	/// current scrap.
	/// </summary>
	private bool m_isEnoughMoonScrap;
	/// <summary>
	/// True once more than 35 stages are available; it gates strengthening and equipping in setup
	/// and onStrengthenClicked.
	/// </summary>
	private bool m_isSkillUnlocked;
	private bool m_isLevelEnoughToUnlocked;
	public void Awake ()
	{
	}

	public void Start ()
	{
		// Copies the fly icon and the first three slot targets from the screen singleton, so
		// UISkill.Instance must exist by now and flyTarget needs at least three entries.
		m_flyIcon = UISkill.Instance.m_flyIcon;
		for (int i = 0; i < 3; i++) {
			flyTarget [i] = UISkill.Instance.flyTarget [i];
		}
	}

	/// <summary>
	/// Returns the next-level rate text: empty at level 0, the max label at level 10, otherwise the
	/// formatted percentage (for example, GetData(true) of 0.15 gives 15).
	/// </summary>
	string GetRateString(SkillType st)
	{
		if (SkillManager.m_Skills [((int)st)-1].m_curLevel == 0) {
			return string.Empty;
		}
		if (SkillManager.m_Skills [((int)st)-1].m_curLevel == 10) {
			return Localization.Get("Max_SkillRate");
		}
		return string.Format (Localization.Get("Next_LevelSkillRate"),
			SkillManager.m_Skills[((int)st)-1].GetData(true) * 100f);
	}


	public void setup (SkillType st)
	{
		// Stays 0 for SK_Invalid and AddLinear, so for those skills the player-level check below
		// always passes.
		int l_levenlNeedToUnlock = 0;
		if (st != SkillType.SK_Invalid && st != SkillType.AddLinear) {
			l_levenlNeedToUnlock = SkillManager.GetSkillConfig(st.ToString(), 1).m_LevelToUnlock;
		}
		// Stage progress gates all skills, and player level then gates this one; below the stage
		// threshold both flags are false.
		if (GlobalVars.AvailabeStageCount > 35) {
			m_isSkillUnlocked = true;
			if (GlobalVars.m_Player.m_curLevel >= l_levenlNeedToUnlock) {
				m_isLevelEnoughToUnlocked = true;
			} else {
				m_isLevelEnoughToUnlocked = false;
			}
		} else {
			m_isSkillUnlocked = false;
			m_isLevelEnoughToUnlocked = false;
		}
		m_skill = st;
		m_icon.spriteName = "Skill_" + st.ToString ();
		
		m_skillname.text = Localization.Get (m_skill.ToString ());
		
		// At level 0 the description uses the level-1 config value, so an unlearned skill shows
		// what it would give; otherwise it uses the current value. Both are scaled by 100 for
		// display.
		if (SkillManager.m_Skills[((int)st)-1].m_curLevel == 0) {
			m_des.text = string.Format (Localization.Get(SkillManager.GetSkillConfig(m_skill.ToString(), 1).m_skDes),
				((SkillManager.GetSkillConfig(st.ToString(),1).m_Data * 100f)));
			
		} else {
			m_des.text = string.Format (Localization.Get(SkillManager.GetSkillConfig(m_skill.ToString(), 1).m_skDes),
				((SkillManager.m_Skills[((int)st)-1].GetData(false) * 100f)));
		}
		
		
		m_skillRate.text = GetRateString (m_skill);
		
		m_skillLevel.text = Localization.Get ("SkillLevel_" + SkillManager.GetSkill (m_skill).m_curLevel.ToString ());
		
		// The level badge is hidden for a skill that has not been learned.
		if (SkillManager.GetSkill (m_skill).m_curLevel == 0) {
			m_LevelNum.SetActive (false);
		} else {
			m_LevelNum.SetActive (true);
		}
		
		if (m_isSkillUnlocked) {

			if (m_isLevelEnoughToUnlocked) {
				m_StrengthenbtnActive.SetActive (true);
				m_StrengthenbtnInactive.SetActive (false);
				
				// The equip button label flips between unload and equip to match the slot state,
				// and onUnloadClicked keeps it in step afterwards.
				if (SkillManager.Singleton.isEquipped (m_skill)) {
					m_EquipedSign.SetActive (true);
				    m_Equip.text = Localization.Get ("UnLoad");
				} else {
					m_EquipedSign.SetActive (false);
				    m_Equip.text = Localization.Get ("Equip");
				}

				m_Strengthen.text = Localization.Get ("Enhance");
				// Level 10 is the cap: the strengthen button is greyed and disabled, the cost is
				// blanked and its click sound is muted.
				if (SkillManager.GetSkill (m_skill).m_curLevel == 10) {
					m_Strengthen.text = Localization.Get ("Level_Max");
					m_StrengthenBtn.normalSprite = "ButtonBoard_Long_gray";
					m_StrengthenBtn.enabled = false;
					m_needMoonScrap.text = string.Empty;
					playsoundScripts.volume = 0;
				} else {
					// The cost label shows the config entry for the next level; for example, a
					// level-3 skill reads the level-4 config's scrap cost.
					m_needMoonScrap.text = SkillManager.GetSkillConfig (m_skill.ToString (),
					                                                  SkillManager.GetSkill (m_skill).m_curLevel + 1).m_NeedMoonScrap.ToString ();
					m_StrengthenBtn.normalSprite = "ButtonBoard_Bar_green";
					m_StrengthenBtn.enabled = true;
					// The click sound volume is 1 only when the player's scrap is at least
					// m_curNextMoonScrap; otherwise it is 0.
					if (GlobalVars.m_Player.m_MoonScrap.RealValue < SkillManager.m_Skills [((int)m_skill) -1].m_curNextMoonScrap) {
						m_MoonScrap.spriteName = "MoonStone02";
						playsoundScripts.volume = 0;
					} else {
						m_MoonScrap.spriteName = "MoonStone02";
						playsoundScripts.volume = 1;
					}

				}
				// A level-0 skill cannot be equipped and must be strengthened once first.
				if (SkillManager.m_Skills [((int)m_skill) -1].m_curLevel == 0) {
					m_EquipBtn.gameObject.SetActive (false);
				} else {
					m_EquipBtn.gameObject.SetActive (true);
				}
			} else {
				// The stage count is met but the player level is not, so the card shows the
				// required level and keeps strengthen disabled.
				m_StrengthenbtnActive.SetActive (false);
				m_StrengthenbtnInactive.SetActive (true);
				
				m_EquipedSign.SetActive (false);
				m_EquipBtn.gameObject.SetActive (false);
				m_Requirement.text = "Lv." + l_levenlNeedToUnlock.ToString ();
				m_needMoonScrap.text = Localization.Get ("Unlock_Skill");
				m_MoonScrap.spriteName = "SkillLock";
				m_StrengthenBtn.normalSprite = "ButtonBoard_Long_gray";
				m_StrengthenBtn.enabled = false;
			}
		} else {
			// Stages are not yet unlocked: the active button art stays visible but carries the
			// locked text and is disabled.
			m_StrengthenbtnActive.SetActive (true);
			m_StrengthenbtnInactive.SetActive (false);
			
			m_EquipedSign.SetActive (false);
			m_EquipBtn.gameObject.SetActive (false);
			m_Strengthen.text = Localization.Get ("Locked_skill");
			m_needMoonScrap.text = string.Empty;
			m_MoonScrap.spriteName = "SkillLock";
			m_StrengthenBtn.normalSprite = "ButtonBoard_Long_gray";
			m_StrengthenBtn.enabled = false;
		
		}
	}
	
	/// <summary>
	/// Re-enables the equip button that was disabled when the fly animation started.
	/// </summary>
	public void onFinishFly ()
	{
		m_EquipBtn.enabled = true;
	}
	
	/// <summary>
	/// If the skill is equipped, this clears its slot, saves, redraws and restarts that slot's
	/// particle by toggling it off and on. If it is not equipped and a slot is free, it fills the
	/// first empty slot and flies the icon there. Otherwise it shows a one-button message that the
	/// slots are full.
	/// </summary>
	public void onUnloadClicked ()
	{

		if (SkillManager.Singleton.isEquipped (m_skill)) {
			for (int i=0; i<GlobalVars.m_AvailableSlotNum; i++) {
				if (GlobalVars.m_Player.m_SkillSlot [i] == m_skill) {
					GlobalVars.m_Player.m_SkillSlot [i] = SkillType.SK_Invalid;
					m_EquipedSign.SetActive (false);
					m_Equip.text = Localization.Get ("Equip");
					SkillManager.Singleton.SaveCurSkillSlot ();
					UISkill.Instance.RefreshSkillBoard ();
                    UISkill.Instance.m_ParticalBtn[i].SetActive(false);
                    UISkill.Instance.m_ParticalBtn[i].SetActive(true);
					return;
				}
			}
			
		} else if (SkillManager.Singleton.hasEmpty ()) {
			// Blocks a second equip click until the fly finishes and onFinishFly runs.
			m_EquipBtn.enabled = false;
			
			for (int i=0; i<GlobalVars.m_AvailableSlotNum; i++) {
				if (GlobalVars.m_Player.m_SkillSlot [i] == SkillType.SK_Invalid) {
					GlobalVars.m_Player.m_SkillSlot [i] = m_skill;
					m_EquipedSign.SetActive (true);
					m_Equip.text = Localization.Get ("UnLoad");
					SkillManager.Singleton.SaveCurSkillSlot ();
					UISkill.Instance.RefreshSkillBoard ();
					m_flyIcon.m_target = flyTarget [i].transform;
					m_flyIcon.gameObject.GetComponent<UISprite> ().spriteName = 
						"Skill_" + m_skill.ToString ();
					// The icon is moved onto this card's icon first, and the tween's start point
					// is read from there, so the fly begins at this card.
					m_flyIcon.transform.position = m_icon.transform.position;
					m_flyIcon.gameObject.GetComponent<TweenPosition> ().from = 
						m_flyIcon.transform .localPosition;
					
					// Added to the shared icon's callback, so a card whose fly is still running
					// gets its button back too.
					m_flyIcon.m_finishCallback += onFinishFly;
					m_flyIcon.startFly ();
					return;
				}
			}
		}else {
			UIWindowManager.Singleton.GetUIWindow<UIMessageBox>().setBtnNumber (1);
			UIWindowManager.Singleton.GetUIWindow<UIMessageBox>().SetString (Localization.Get ("Skill_Full"));
			UIWindowManager.Singleton. GetUIWindow<UIMessageBox> ().SetFunc (null);
			
			UIWindowManager.Singleton.GetUIWindow<UIMessageBox>().ShowWindow ();
		}
	}
	
	IEnumerator playEffect ()
	{
		// Waits for the level-up effect time before advancing the tutorial step.
		yield return new WaitForSeconds (m_effectTime);
		UISkill.Instance.m_tutorial.doUpgrade ();
	}
	
	public void onStrengthenClicked ()
	{
		// Compares the next level's cost with the player's scrap. This runs even when stages are
		// locked, but nothing further happens in that case.
		if ( SkillManager.GetSkillConfig (m_skill.ToString (),
		                                SkillManager.GetSkill (m_skill).m_curLevel + 1).m_NeedMoonScrap <= GlobalVars.m_Player.m_MoonScrap.RealValue) {
			m_isEnoughMoonScrap = true;
		} else {
			m_isEnoughMoonScrap = false;
		}
		
		if (m_isSkillUnlocked) {
			// The scrap shortfall, which is positive whenever the player cannot afford the level;
			// it picks the store pack below.
			float remained = SkillManager.GetSkillConfig (m_skill.ToString (),
			                                             SkillManager.GetSkill (m_skill).m_curLevel + 1).m_NeedMoonScrap - 
				GlobalVars.m_Player.m_MoonScrap.RealValue;
			if (m_isEnoughMoonScrap) {
				UIMessageBox pBox = UIWindowManager.Singleton.GetUIWindow<UIMessageBox> ();
				// The confirm box's OK button reuses the strengthen button's sound clip.
				pBox.setOkBtnSound (m_StrengthenBtn.GetComponent<UIPlaySound>().audioClip.name);

				// When the saved tutorial value is 2, the box is marked as in-tutorial.
				if(SaveDataInJson.Instance.GetInt("skill_toturial") == 2)
				{
					pBox.IsInTutorial = true;
				}

				// Callback given to the two-button box: it restarts the particle by toggling it,
				// levels the skill, saves, redraws the board and then advances the tutorial after
				// the effect delay.
				pBox.SetFunc (() => {
					m_SkillLevelUpPartical.SetActive(false);
					m_SkillLevelUpPartical.SetActive(true);
					SkillManager. GetSkill (m_skill).LevelUp ();
					SkillManager.Singleton.SaveCurSkillsData ();
					UISkill.Instance.RefreshSkillBoard ();
					StartCoroutine (playEffect ());
				});
				pBox.setBtnNumber (2);
				pBox.SetString (Localization.Get ("Strengthen_" + m_skill.ToString ()));
				pBox.ShowWindow ();
			} else {
				
				// The shortfall picks a pack tier. Up to 10 opens the 100 pack at its default
				// quantity. Below 100, 500 and 1000, the 100, 1000 and 5000 packs are used with a
				// rounded-up count. An exact 100, 500 or 1000 opens the next larger pack at its
				// default quantity instead. Above 1000, the 10000 pack is used with a count.
				if (remained <= 10f) {
					DataItem l_item = DataManager.Instance.getItemById ("MoonScrap_100");
					UIBuyItem.Instance.show (l_item, ( _DataItem) => {
						SkillManager.Singleton.SaveCurSkillsData ();
						UISkill.Instance.RefreshSkillBoard ();
					}
					);
					UIBuyItem.Instance.setFlyPosition (UISkill.Instance.m_moonscrapFlyTarget.transform);
					
				} else if (remained <= 100f) {
					if (remained < 100f) {
						DataItem l_item = DataManager.Instance.getItemById ("MoonScrap_100");
						// Rounds the count up: a shortfall of 37 gives 37 % 10 = 7, so (int)3.7 +
						// 1 = 4, while a shortfall of 40 gives exactly 4.
						if (remained % 10f == 0) {
							UIBuyItem.Instance.m_currentNum = (int)(remained/10);
						} else {
							UIBuyItem.Instance.m_currentNum =(int)(remained/10) + 1;
						}
						// The quantity is written to the dialog's field and label before show, and
						// is also passed to show.
						UIBuyItem.Instance.m_num.text = 	UIBuyItem.Instance.m_currentNum.ToString ();
						UIBuyItem.Instance.show (l_item, ( _DataItem) => {
							SkillManager.Singleton.SaveCurSkillsData ();
							UISkill.Instance.RefreshSkillBoard ();
						}, UIBuyItem.Instance.m_currentNum);
					} else {
						DataItem l_item = DataManager.Instance.getItemById ("MoonScrap_1000");
						UIBuyItem.Instance.show (l_item, ( _DataItem) => {
							SkillManager.Singleton.SaveCurSkillsData ();
							UISkill.Instance.RefreshSkillBoard ();
						}
						);
					}
					UIBuyItem.Instance.setFlyPosition (UISkill.Instance.m_moonscrapFlyTarget.transform);
					
				} else if (remained <= 500f) {
					if (remained < 500f) {
						DataItem l_item = DataManager.Instance.getItemById ("MoonScrap_1000");
						// Same rounding by hundreds; for example, 250 gives (int)2.5 + 1 = 3.
						if (remained % 100f == 0) {
							UIBuyItem.Instance.m_currentNum =(int)(remained/100);
						} else {
							UIBuyItem.Instance.m_currentNum = (int)(remained/100) + 1;
						}
						UIBuyItem.Instance.m_num.text = UIBuyItem.Instance.m_currentNum.ToString ();
						UIBuyItem.Instance.show (l_item, ( _DataItem) => {
							SkillManager.Singleton.SaveCurSkillsData ();
							UISkill.Instance.RefreshSkillBoard ();
						}, UIBuyItem.Instance.m_currentNum);
					} else {
						DataItem l_item = DataManager.Instance.getItemById ("MoonScrap_5000");
						UIBuyItem.Instance.show (l_item, ( _DataItem) => {
							SkillManager.Singleton.SaveCurSkillsData ();
							UISkill.Instance.RefreshSkillBoard ();
						}
						);
					}
					
					UIBuyItem.Instance.setFlyPosition (UISkill.Instance.m_moonscrapFlyTarget.transform);
				} else if (remained <= 1000f) {
					if (remained < 1000f) {
						DataItem l_item = DataManager.Instance.getItemById ("MoonScrap_5000");
						// Rounding by five hundreds; for example, 720 gives (int)1.44 + 1 = 2.
						if (remained % 500f == 0) {
							UIBuyItem.Instance.m_currentNum =(int)(remained/500);
						} else {
							UIBuyItem.Instance.m_currentNum = (int)(remained/500) + 1;
						}
						UIBuyItem.Instance.m_num.text = 	UIBuyItem.Instance.m_currentNum.ToString ();
						UIBuyItem.Instance.show (l_item, ( _DataItem) => {
							
							SkillManager.Singleton.SaveCurSkillsData ();
							UISkill.Instance.RefreshSkillBoard ();
							
						}, UIBuyItem.Instance.m_currentNum);
					} else {
						DataItem l_item = DataManager.Instance.getItemById ("MoonScrap_10000");
						UIBuyItem.Instance.show (l_item, ( _DataItem) => {
							SkillManager.Singleton.SaveCurSkillsData ();
							UISkill.Instance.RefreshSkillBoard ();
						}
						);
					}					
					UIBuyItem.Instance.setFlyPosition (UISkill.Instance.m_moonscrapFlyTarget.transform);
				} else {
					DataItem l_item = DataManager.Instance.getItemById ("MoonScrap_10000");
					// Rounding by thousands: 2300 gives (int)2.3 + 1 = 3, and 3000 gives 3.
					if (remained % 1000f == 0) {
						UIBuyItem.Instance.m_currentNum = (int)(remained/1000);
					} else {
						UIBuyItem.Instance.m_currentNum =(int)(remained/1000) + 1;
					}
					
					UIBuyItem.Instance.m_num.text = UIBuyItem.Instance.m_currentNum.ToString ();
					// After a purchase, the callback saves skill data and redraws the board.
					UIBuyItem.Instance.show (l_item, ( _DataItem) => {
						SkillManager.Singleton.SaveCurSkillsData ();
						UISkill.Instance.RefreshSkillBoard ();
					}, UIBuyItem.Instance.m_currentNum);
				}
				
			}
		}
	}
}
