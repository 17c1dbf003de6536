/*
 * Runs the skill panel. Start builds ten skill cells in a grid and orders them by their configured
 * sort number, then refreshes the board. RefreshSkillBoard is the main step: it unlocks slots by
 * player level, updates the experience bar, level and moon scrap labels, and schedules the slot
 * icons. It then fits the buff text of the filled slots into one of three layouts and re-runs
 * setup on every cell. show and hide switch the anchors, tweens, collider and blur; hide also
 * saves data, resumes play and runs any pending cancel callback. Each slot click handler asks for
 * confirmation, then clears that slot, saves and refreshes.
 */
using UnityEngine;
using System.Collections.Generic;

public class UISkill : MonoBehaviour
{
    //单例
    private static UISkill m_instance;
    public static UISkill Instance { get { return m_instance; } }

    /// <summary>
    /// Start indexes entries 0 to 2, so the array needs at least three elements.
    /// </summary>
    public GameObject[] m_ParticalBtn;
    
    //cells 拖拽
    public GameObject m_dragTran;

    //cells飞向MoonScrap的Tag point
    public GameObject m_moonscrapFlyTarget;

    //UI
    private List<UISkillCell> m_cells = new List<UISkillCell>();
    public UISprite progressBar;
    public GameObject m_anchor;
    public GameObject m_Moonanchor;
    public ShowSimpleUIEffect m_tween;
    public ShowSimpleUIEffect m_MoonTween;
    public GameObject m_prefab;
    public UIGrid m_grid;
    public GameObject m_View;
    public BoxCollider m_collider;
    public UILabel moonScrapNum;
    public UIButton Sk1btn;
    public UIButton Sk2btn;
    public UIButton Sk3btn;
    public UISprite Sk1btnSprite;
    public UISprite Sk2btnSprite;
    public UISprite Sk3btnSprite;
    public GameObject m_Layer1;
    public UILabel Buf1_1;
    public GameObject m_Layer2;
    public UILabel Buf2_1;
    public UILabel Buf2_2;
    public GameObject m_Layer3;
    public UILabel Buf3_1;
    public UILabel Buf3_2;
    public UILabel Buf3_3;
    public UILabel PlayerLevel;
    public UILabel PlayerCurLevelExp;
    public GameObject[] flyTarget;

    //FlyIcon
    public FlyIcon m_flyIcon;
    public SkillPanelTutorial m_tutorial;
    public GameObject m_skillSlot2;
    public GameObject m_skillSlot3;

    /// <summary>
    /// True from show until hide; onTweenOver reads it to decide whether the anchors may be turned
    /// off once a hide tween ends.
    /// </summary>
    private bool m_show;
	
    public bool IsShow
    {
        get { return m_show; }
    }

    /// <summary>
    /// The collider starts disabled so the panel takes no input until show enables it; both tweens
    /// are created here, before Start or show use them.
    /// </summary>
    private void Awake()
    {        
        m_instance = this;
        m_show = false;
        m_collider.enabled = false;
        m_tween.CreateEffect();
        m_MoonTween.CreateEffect();
    }

    void OnDestroy()
    {
        m_instance = null;
    }
    
    /// <summary>
    /// createList must run before RefreshSkillBoard, because the refresh re-runs setup on every
    /// cell held in m_cells. The anchors are turned off after the refresh, so the panel starts
    /// hidden.
    /// </summary>
    void Start()
    {
        m_ParticalBtn[0].SetActive(false);
        m_ParticalBtn[1].SetActive(false);
        m_ParticalBtn[2].SetActive(false);
		createList();

        SkillManager.Singleton.InitSkillStatusArray();
        RefreshSkillBoard();
            m_anchor.SetActive(false);
            m_Moonanchor.SetActive(false);
    }

    /// <summary>
    /// Creates one cell per skill type value 1 through 10, in that order, so m_cells[0] holds type
    /// 1.
    /// </summary>
    private void createList()
    {
        for (int i = 0; i < 10; ++i)
        {
            SkillType skillType = (SkillType)(i + 1);

            GameObject cell = NGUITools.AddChild(m_grid.gameObject, m_prefab);
            UISkillCell skillCell = cell.GetComponent<UISkillCell>();
            skillCell.m_SkillLevelUpPartical.SetActive(false);
            skillCell.m_drag.target = m_dragTran;
            skillCell.m_dragEquip.target = m_dragTran;
            skillCell.setup(skillType);

            // add list
            m_cells.Add(skillCell);
            // The y offset comes from the level-1 config sort number, 224 units per step: sort
            // number 1 gives y 0, and sort number 3 gives y -448.
            cell.transform.localPosition = new Vector3(0f, -224f * (SkillManager.GetSkillConfig(skillType.ToString(),1).m_sortNum - 1), 0f);
        }
    }

    // refresh all equipped cell
    public void RefreshSkillBoard()
    {
        // Counts the slots that show no buff (0 to 3); the count picks the layout further down.
        int invalidCount = 0;

        DataSkill skillConfig = null;

        //根据主角等级强行禁用技能栏
        if (GlobalVars.m_Player.m_curLevel >= 10)
        {
            m_skillSlot2.SetActive(false);
            GlobalVars.m_AvailableSlotNum = 2;
            if (GlobalVars.m_Player.m_curLevel >= 20)
            {
                m_skillSlot3.SetActive(false);
                GlobalVars.m_AvailableSlotNum = 3;
            }
            else
            {
                GlobalVars.m_Player.m_SkillSlot[2] = SkillType.SK_Invalid;
            }
        }
        else
        {
            GlobalVars.m_AvailableSlotNum = 1;
            GlobalVars.m_Player.m_SkillSlot[1] = SkillType.SK_Invalid;
        }

        // The return value serves as the experience within the current level, both as the bar's
        // numerator and in the "x/y" label.
        int curPalyerPureExp = PlayerLvlDataManager.Singleton.CalcPlayerLevel(GlobalVars.m_Player.m_TotalExp);

        int curLevel = GlobalVars.m_Player.m_curLevel;
        // Fraction of the level requirement, e.g. 150 of 300 gives 0.5; level 100 is shown as a
        // full bar.
        if (curLevel != 100)
            progressBar.gameObject.GetComponent<UISlider>().value = (float)curPalyerPureExp / (float)PlayerLvlDataManager.Singleton.GetLvlDataFromConfig(curLevel);
        else
            progressBar.gameObject.GetComponent<UISlider>().value = 1;

        // The bar is hidden only when the value is exactly 0.
        if (progressBar.gameObject.GetComponent<UISlider>().value == 0)
            progressBar.gameObject.SetActive(false);
        else
            progressBar.gameObject.SetActive(true);

        // Runs after the level gating above has written m_SkillSlot, and before the icon and buff
        // code below reads the slots.
        SkillManager.Singleton.LoadCurSkillSlot();
        if (GlobalVars.m_Player.m_curLevel != 100)
            PlayerCurLevelExp.text = curPalyerPureExp + "/" + PlayerLvlDataManager.Singleton.GetLvlDataFromConfig(GlobalVars.m_Player.m_curLevel);
        else
            PlayerCurLevelExp.text = Localization.Get("Player_Max");
        PlayerLevel.text = "Lv."+GlobalVars.m_Player.m_curLevel;
        moonScrapNum.text = GlobalVars.m_Player.m_MoonScrap.RealValue.ToString();
        //set skill slot tip string
        ShowSkillIcon();
        
        // All three labels are blanked first, so the packing below can treat an empty label as an
        // empty slot.
        Buf3_1.text = Buf3_2.text = Buf3_3.text = string.Empty;
        // The slot's skill type minus 1 indexes SkillManager.m_Skills to get its current level.
        // The buff value comes from that level's config, while the effect name comes from the
        // level-1 config. m_Data is shown times 100 with a percent sign, e.g. 0.5 becomes "50%".
        if (GlobalVars.m_Player.m_SkillSlot[0] > SkillType.SK_Invalid)
            skillConfig = SkillManager.GetSkillConfig((GlobalVars.m_Player.m_SkillSlot[0]).ToString(), SkillManager.m_Skills[(int)GlobalVars.m_Player.m_SkillSlot[0] - 1].m_curLevel);
        else skillConfig = null;
        if (skillConfig != null)
        {
            Buf3_1.text = Localization.Get(SkillManager.GetSkillConfig((GlobalVars.m_Player.m_SkillSlot[0]).ToString(), 1).m_skEffect) + " " + skillConfig.m_Data * 100 + "%";
            skillConfig = null;
        }
        else
            invalidCount++;
        // The level check repeats the gating, so slot 1 counts as empty below level 10 whatever it
        // holds.
        if (GlobalVars.m_Player.m_SkillSlot[1] > SkillType.SK_Invalid && GlobalVars.m_Player.m_curLevel >= 10)
            skillConfig = SkillManager.GetSkillConfig((GlobalVars.m_Player.m_SkillSlot[1]).ToString(), SkillManager.m_Skills[(int)GlobalVars.m_Player.m_SkillSlot[1] - 1].m_curLevel);
        else skillConfig = null;
        if (skillConfig != null)
        {
            Buf3_2.text = Localization.Get(SkillManager.GetSkillConfig((GlobalVars.m_Player.m_SkillSlot[1]).ToString(), 1).m_skEffect) + " " + skillConfig.m_Data * 100 + "%";
            skillConfig = null;
        }
        else
            invalidCount++;
        // Slot 2 likewise counts as empty below level 20.
        if (GlobalVars.m_Player.m_SkillSlot[2] > SkillType.SK_Invalid && GlobalVars.m_Player.m_curLevel >= 20)
            skillConfig = SkillManager.GetSkillConfig((GlobalVars.m_Player.m_SkillSlot[2]).ToString(), SkillManager.m_Skills[(int)GlobalVars.m_Player.m_SkillSlot[2] - 1].m_curLevel);
        else skillConfig = null;
        if (skillConfig != null)
        {
            Buf3_3.text = Localization.Get(SkillManager.GetSkillConfig((GlobalVars.m_Player.m_SkillSlot[2]).ToString(), 1).m_skEffect) + " " + skillConfig.m_Data * 100 + "%";
            skillConfig = null;
        }
        else
            invalidCount++;
        // Layouts: three empty slots show Layer1 with the "Empty" text; two empty show Layer1 with
        // the single buff; one empty shows Layer2 with two buffs; none empty shows Layer3 with all
        // three Buf3 labels.
        if (invalidCount == 3)
        {
            m_Layer1.SetActive(true);
            m_Layer2.SetActive(false);
            m_Layer3.SetActive(false);
            Buf1_1.text = Localization.Get("Empty");
            invalidCount = 0;
        }
        else if (invalidCount == 2)
        {
            m_Layer1.SetActive(true);
            m_Layer2.SetActive(false);
            m_Layer3.SetActive(false);
            // Packing picks the first non-empty Buf3 label; the labels of unused slots were
            // emptied above.
            if (Buf3_1.text != string.Empty)
                Buf1_1.text = Buf3_1.text;
            else if (Buf3_2.text != string.Empty)
                Buf1_1.text = Buf3_2.text;
            else Buf1_1.text = Buf3_3.text;
            invalidCount = 0;
        }
        else if (invalidCount == 1)
        {
            m_Layer1.SetActive(false);
            m_Layer2.SetActive(true);
            m_Layer3.SetActive(false);
            // Fills the two Layer2 labels in slot order: if slot 0 is filled, it is paired with
            // whichever of slots 1 and 2 is filled; otherwise slots 1 and 2 are shown.
            if (Buf3_1.text != string.Empty)
            {
                Buf2_1.text = Buf3_1.text;
                if (Buf3_2.text != string.Empty)
                    Buf2_2.text = Buf3_2.text;
                else Buf2_2.text = Buf3_3.text;
            }
            else
            {
                Buf2_1.text = Buf3_2.text;
                Buf2_2.text = Buf3_3.text;
            }
            invalidCount = 0;
        }
        else
        {            
            m_Layer1.SetActive(false);
            m_Layer2.SetActive(false);
            m_Layer3.SetActive(true);
            invalidCount = 0;
        }
        // Re-runs setup on each cell with its own skill, so the cells reflect the level and slot
        // changes made above.
        foreach (UISkillCell skillCell in m_cells)
        {
            skillCell.setup(skillCell.m_skill);
        }
    }

    /// <summary>
    /// A slot counts as filled when a level-1 config exists for its type name, not by comparing
    /// with SK_Invalid; slots 1 and 2 also need levels 10 and 20.
    /// </summary>
    private void ShowSkillIcon()
    {
        if(SkillManager.GetSkillConfig((GlobalVars.m_Player.m_SkillSlot[0]).ToString(), 1) != null)
        {
            // A filled slot's icon is set after a one-second delay, while an empty slot's icon is
            // set to "None" right away. The lambda reads the slot when it runs, not when it is
            // queued, and leaves the icon alone if the slot was emptied meanwhile.
            Timer.AddDelayFunc(1f, () =>
            {
                if (GlobalVars.m_Player.m_SkillSlot[0] == SkillType.SK_Invalid) return;
                Sk1btnSprite.spriteName = "Skill_" + GlobalVars.m_Player.m_SkillSlot[0].ToString();
                Sk1btn.normalSprite = "Skill_" + GlobalVars.m_Player.m_SkillSlot[0].ToString();
            });
        }
        else
        {
            Sk1btnSprite.spriteName = "None";
            Sk1btn.normalSprite = "None";
        }
        if (SkillManager.GetSkillConfig((GlobalVars.m_Player.m_SkillSlot[1]).ToString(), 1) != null && GlobalVars.m_Player.m_curLevel >= 10)
        {
            Timer.AddDelayFunc(1f, () =>
            {
                if (GlobalVars.m_Player.m_SkillSlot[1] == SkillType.SK_Invalid) return;
                Sk2btnSprite.spriteName = "Skill_" + GlobalVars.m_Player.m_SkillSlot[1].ToString();
                Sk2btn.normalSprite = "Skill_" + GlobalVars.m_Player.m_SkillSlot[1].ToString();
            });
        }
        else
        {
            Sk2btnSprite.spriteName = "None";
            Sk2btn.normalSprite = "None";
        }
        if (SkillManager.GetSkillConfig((GlobalVars.m_Player.m_SkillSlot[2]).ToString(), 1) != null && GlobalVars.m_Player.m_curLevel >= 20)
        {
            Timer.AddDelayFunc(1f, () => 
            {
                if (GlobalVars.m_Player.m_SkillSlot[2] == SkillType.SK_Invalid) return;
                Sk3btnSprite.spriteName = "Skill_" + GlobalVars.m_Player.m_SkillSlot[2].ToString();
                Sk3btn.normalSprite = "Skill_" + GlobalVars.m_Player.m_SkillSlot[2].ToString();
            });
        }
        else
        {
            Sk3btnSprite.spriteName = "None";
            Sk3btn.normalSprite = "None";
        }
    }
    
    // show dialog
    public void show()
    {
        // Sets the scroll view to a fixed position (y 90) and clip offset (0, -136) before the
        // refresh.
        UI_Extensions.LocalPositionY(m_View.GetComponent<Transform>(), 90);
        m_View.GetComponent<UIPanel>().clipOffset = new Vector2(0, -136);
        // Turns off any level-up particles left from an earlier visit.
        foreach(UISkillCell skillCell in m_cells)
        {
            skillCell.m_SkillLevelUpPartical.SetActive(false);
        }
        RefreshSkillBoard();

        // open window
        m_show = true;
        m_anchor.SetActive(true);
        m_Moonanchor.SetActive(true);
        m_tween.ShowEffect(); 
        m_MoonTween.ShowEffect();
        // Enabled only once the anchors are active and the tweens have started.
        m_collider.enabled = true;

        //deal with blur
        CapsApplication.Singleton.BlurGameArea(true);

        //starttutorial
            UISkillCell firstCell = m_cells[0];
            // The tutorial always gets the cell built first (skill type 1), which is not
            // necessarily the top cell after sorting by sort number.
            m_tutorial.startTutorial(firstCell.m_StrengthenBtn.transform, firstCell.m_EquipBtn.transform, firstCell);
    }

    // hide dialog
    public void hide()
    {
        // Both save files are written before any hide work starts.
        SaveDataInJson.Instance.SaveFile("ArkEncodingData");
        SaveDataInJson.Instance.SaveFile("ArkEncodingIntArrayData");
        m_show = false;
        // Both tweens call onTweenOver when they finish. m_show is already false by then, so the
        // anchors are turned off, unless show has run again in the meantime.
        m_tween.HideEffect(onTweenOver);
        m_MoonTween.HideEffect(onTweenOver);
        m_collider.enabled = false;
        
        //deal with blur
        CapsApplication.Singleton.BlurGameArea(false);
        //resume game(is in battle?)
        if (GlobalVars.CurAppFlow == TAppFlow.Game)
            GameLogic.Singleton.ResumeGame();

        //cancelfunc.
        if (GlobalVars.OnCancelFunc != null)
        {
            // The callback is cleared after it runs, so it runs at most once per assignment.
            GlobalVars.OnCancelFunc();
            GlobalVars.OnCancelFunc = null;
        }

        // Lets the map move again and shows its help particle whenever the panel hides.
        MapController.Instance.m_blockMove = false;
        MapController.Instance.m_helpParticle.SetActive(true);
    }

    /// <summary>
    /// Checks m_show so that a show arriving before the hide tween ends keeps the anchors visible.
    /// </summary>
    public void onTweenOver()
    {
        if (m_show == false)
        {
            m_anchor.SetActive(false);
            m_Moonanchor.SetActive(false);
        }
    }

    // close.
    public void onClose()
    {
        // Runs the cheat check and user update before closing. The callback is then invoked and
        // cleared here, so hide finds it null and does not run it again.
        CloudStore.Instance.checkCheat(null);
        LoginManager.Instance.updateUser(true);

        //cancelfunc.
        if (GlobalVars.OnCancelFunc != null)
        {
            GlobalVars.OnCancelFunc();
            GlobalVars.OnCancelFunc = null;
        }
        hide();
    }

    /// <summary>
    /// Acts only when slot 0 holds an equipped, valid skill. A two-button message box shows that
    /// skill's unload text, and its confirm callback empties the slot, saves the slots and
    /// refreshes the board through Instance.
    /// </summary>
    public void onSkillSpace1Clicked()
    {
        if (SkillManager.Singleton.isEquipped(GlobalVars.m_Player.m_SkillSlot[0]) && GlobalVars.m_Player.m_SkillSlot[0] != SkillType.SK_Invalid)
        {
            UIWindowManager.Singleton.GetUIWindow<UIMessageBox>().setBtnNumber(2);
			UIWindowManager.Singleton.GetUIWindow<UIMessageBox>().SetString(Localization.Get("UnLoad_" + GlobalVars.m_Player.m_SkillSlot[0].ToString()));
            UIWindowManager.Singleton.GetUIWindow<UIMessageBox>().SetFunc(() =>
            {
                GlobalVars.m_Player.m_SkillSlot[0] = SkillType.SK_Invalid;
                SkillManager.Singleton.SaveCurSkillSlot();
                UISkill.Instance.RefreshSkillBoard();
            });
            UIWindowManager.Singleton.GetUIWindow<UIMessageBox>().ShowWindow();
        }
    }

    /// <summary>
    /// Same flow as the first slot handler, for slot index 1.
    /// </summary>
    public void onSkillSpace2Clicked()
    {
        if (SkillManager.Singleton.isEquipped(GlobalVars.m_Player.m_SkillSlot[1]) && GlobalVars.m_Player.m_SkillSlot[1] != SkillType.SK_Invalid)
        {
            UIWindowManager.Singleton.GetUIWindow<UIMessageBox>().setBtnNumber(2);
			UIWindowManager.Singleton.GetUIWindow<UIMessageBox>().SetString(Localization.Get("UnLoad_" + GlobalVars.m_Player.m_SkillSlot[1].ToString()));
            UIWindowManager.Singleton.GetUIWindow<UIMessageBox>().SetFunc(() =>
            {
                GlobalVars.m_Player.m_SkillSlot[1] = SkillType.SK_Invalid;
                SkillManager.Singleton.SaveCurSkillSlot();
                UISkill.Instance.RefreshSkillBoard();
            });
            UIWindowManager.Singleton.GetUIWindow<UIMessageBox>().ShowWindow();
        }
    }

    /// <summary>
    /// Same flow as the first slot handler, for slot index 2.
    /// </summary>
    public void onSkillSpace3Clicked()
    {
        if (SkillManager.Singleton.isEquipped(GlobalVars.m_Player.m_SkillSlot[2]) && GlobalVars.m_Player.m_SkillSlot[2] != SkillType.SK_Invalid)
        {
            UIWindowManager.Singleton.GetUIWindow<UIMessageBox>().setBtnNumber(2);
			UIWindowManager.Singleton.GetUIWindow<UIMessageBox>().SetString(Localization.Get("UnLoad_" + GlobalVars.m_Player.m_SkillSlot[2].ToString()));
            UIWindowManager.Singleton.GetUIWindow<UIMessageBox>().SetFunc(() =>
            {
                GlobalVars.m_Player.m_SkillSlot[2] = SkillType.SK_Invalid;
                SkillManager.Singleton.SaveCurSkillSlot();
                UISkill.Instance.RefreshSkillBoard();
            });
            UIWindowManager.Singleton.GetUIWindow<UIMessageBox>().ShowWindow();
        }
    }
}
