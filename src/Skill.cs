/*
 * Counts down a random number of steps and reports when a skill triggers. IsOccur is the per-step
 * call: it decrements the counter, draws a new one through RefreshStep when none is pending, and
 * returns true once on reaching zero. Subclasses shape the draw through GetData and
 * GetConfigDevianceData.
 */
using UnityEngine;

public enum SkillType
{
    /// <summary>
    /// Common Skill
    /// </summary>
    SK_Invalid = 0,
    
    /// <summary>
    /// Basic skill
    /// </summary>
    SK_MegaCombos,
    SK_Bonus,
    SK_Bomb,
    SK_ExtraMovements,
    SK_DoubleRocket,

    /// <summary>
    /// Advance skill
    /// </summary>
    SK_RocketedCross,
    SK_BonusThenExtraMovementsThenExtraExp,
    SK_CorrectCrush,
    SK_StarMore,
    SK_Count,
    AddLinear
}

public class Skill
{
    /// <summary>
    /// -1 means no countdown is pending, so the next IsOccur call draws one.
    /// </summary>
    private int mStepToOccur = -1;

    public Skill()
    {
    }

    public virtual float GetData(bool next = false)
    {
        return 0.1f;
    }

    protected void RefreshStep(bool is_level_up = false)
    {
        float data = GetData(false);
        float configData = GetConfigDevianceData();
        
        float totalStep = 0.0f;
        // The range is the mean gap 1/data widened by the deviance percentage; data 0.1 with 30
        // gives 7 to 13, averaged over SkillRandomCount draws, halved on level up, then rounded to
        // the nearest step.
        float min = 1.0f / data * (1.0f - configData / 100);
        float max = 1.0f / data * (1.0f + configData / 100);
        for (int i = 0; i < CapsConfig.SkillRandomCount; ++i)
        {
            totalStep += Random.Range(min, max);
        }
        float stepAverage = totalStep / CapsConfig.SkillRandomCount;
        if (is_level_up)
        {
            stepAverage /= 2.0f;
        }

        mStepToOccur = (int)Mathf.Floor(stepAverage + 0.5f); 
    }

    public bool IsOccur()
    {
        bool is_occur = false;
        if (mStepToOccur > 0)
            mStepToOccur--;

        // A fresh draw of 10 makes this call return false, and the tenth call after it returns
        // true.
        if (mStepToOccur <= -1)
        {
            RefreshStep();
        }

        if (mStepToOccur == 0)
        {
            mStepToOccur = -1;
            is_occur = true;
        }

        return is_occur;
    }

    public virtual int GetConfigDevianceData()
    {
        return 30;
    }

    public string GetDebugInfo()
    {
        return this.ToString() + " StepCountDown：" + mStepToOccur.ToString();
    }
}
