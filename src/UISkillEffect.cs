using System;
using System.Collections.Generic;
using UnityEngine;

public class UISkillEffect : UIWindow 
{
    private UISprite m_SkillIcon;
    private UILabel m_SkillName;
    private bool is_playing = false;
    private List<SkillType> mSkillsToShow = new List<SkillType>();

    public float showTime = 1.0f;
    

    public UISkillEffect()
    {
    }

    public override void OnCreate()
    {
        base.OnCreate();
        m_SkillIcon = GetChildComponent<UISprite>("SkillIcon");
        m_SkillName = GetChildComponent<UILabel>("SkillName");
    }

    public override void OnShow()
    {
        base.OnShow();

        // Every showing hides itself after showTime seconds.
        Timer.AddDelayFunc(showTime, delegate()
            {
            HideWindow();
            });
    }

    public override void OnHide()
    {
        base.OnHide();
        // Clearing this lets the next SetData display its skill at once instead of only queuing
        // it.
        is_playing = false;
    }

    public void SetData(SkillType skill_type)
    {
        Debug.Log("SetData:" + skill_type.ToString());
        // Every skill is queued. It is displayed here only when nothing is playing, and otherwise
        // waits for the chain in ShowSkill.
        mSkillsToShow.Add(skill_type);
        if (!is_playing)
        {
            ShowSkill(skill_type);
        }
    }

    private void ShowSkill(SkillType type)
    {
        Debug.Log("ShowSkill:" + mSkillsToShow.Count);
        is_playing = true;
        string skillName = Localization.Get(type.ToString());
        string skillico= "Skill_"+type.ToString();
        m_SkillIcon.spriteName = skillico;
        m_SkillName.text = skillName;
        mSkillsToShow.Remove(type);
        // The next queued skill comes showTime + 0.5 seconds later. With showTime 1.0, the window
        // hides at 1.0 s and the next skill appears at 1.5 s. A skill shown since then goes on
        // with the queue from its own timer.
        Timer.AddDelayFunc(showTime+0.5f, delegate () 
        {
            if (mSkillsToShow.Count > 0 && !is_playing)
            {
                ShowSkill(mSkillsToShow[0]);
                ShowWindow();
            }
        });
    }
}
