/*
 * Computes a progress value for the running stage by comparing how much of the stage goal is still
 * left (CalProgress) with how much of the step or time budget is left (getOldVal). GetValue
 * combines the two and caches the result for half a second. GetUsedProgress reports only the share
 * of the budget already spent. Every path falls back to 1.0 when GameLogic.Singleton is null.
 */
using UnityEngine;

public class ISlotView
{
    private float mLastTime;
    private float mLastValue = 1.0f;

    /// <summary>
    /// 获取当前进度
    /// </summary>
    public float GetValue()
    {
        // mLastTime starts at 0, so the first call always computes. Later calls within 0.5 s of
        // the last computation return the cached value.
        if (mLastTime > Time.time)
            return mLastValue;

        if (GameLogic.Singleton == null)
        {
            mLastValue = 1.0f;
        }
        else
        {
            float remaining = getOldVal(false);
            // Clamping to 0.01 keeps an exhausted budget from producing a value exactly one above
            // the goal share.
            if (remaining <= 0) remaining = 0.01f;
            // Goal left minus budget left plus one. Goal 0.5 and budget 0.5 give 1.0; goal 0.2 and
            // budget 0.6 give 0.6. A lower value means the goal is ahead of the budget.
            mLastValue = CalProgress() - remaining + 1.0f;
        }
        mLastTime = Time.time + 0.5f;
        return mLastValue;
    }

	/// <summary>
	/// 获取已消耗的步数/时间比例
	/// </summary>
	public float GetUsedProgress()
	{
		// Uses the real budget share, so special blocks on the board do not count as extra steps
		// or seconds here.
		return 1.0f - getOldVal(true);
	}


    public virtual float CalProgress()
    {
        if (GameLogic.Singleton == null)
            return 1.0f;
        StageData d = GameLogic.Singleton.PlayingStageData;
        StageData baseData = GlobalVars.CurStageData;
        // Adds each nut's height from GetNutsHeight plus one per nut, then scales by 9 per nut
        // against the stage's starting nut count.
        if (baseData.Target == GameTarget.BringFruitDown)//拿松子
        {
            int baseCount = baseData.Nut1Count + baseData.Nut2Count;
            int dCount = d.Nut1Count + d.Nut2Count;
            int colCount = 9;
            int[] list = GameLogic.Singleton.GetNutsHeight();
            int pp = 0;
            for (int m = 0; m < list.Length; m++)
            {
                pp += list[m];
            }
            pp += list.Length;
            float p = (float)((baseCount - dCount - list.Length) * colCount + pp) / (float)(baseCount * colCount) ;
            return p;
        }
        else if (baseData.Target == GameTarget.EatJelly)//消灭果冻
        {
            // A stone layer counts as half a jelly and a cage as one and a half; the same weights
            // apply to the starting totals.
            float cur = d.JellyWeight + d.JellyStoneLayerWeight * 0.5f + d.JellyCageWeight * 1.5f + d.JellyChocolateWeight;
            float baseWeight = baseData.JellyWeight + baseData.JellyStoneLayerWeight * 0.5f + baseData.JellyCageWeight * 1.5f + baseData.JellyChocolateWeight;
            float p = cur / baseWeight;
            return p;
        }
        else if (baseData.Target == GameTarget.Collect)//消除元素
        {
            float val = 0.0f;
            int count = 0;
            for (int loop = 0; loop < GlobalVars.CurStageData.CollectCount.Length; loop++)
            {
                if (GlobalVars.CurStageData.CollectCount[loop] > 0)
                {
                    // Each target's ratio is capped at 1, so overshooting one target cannot hide
                    // others. Targets of 10 and 20 with 5 and 30 collected give 0.5 + 1, and the
                    // result is 1 - 1.5/2 = 0.25.
                    float p = (float)d.CollectCount[loop] / (float)GlobalVars.CurStageData.CollectCount[loop];
                    if (p > 1)
                        p = 1;
                    val += p;
                    count++;
                }
            }
            val = (1 - val/count);
            return val;
        }
        else if (baseData.Target == GameTarget.GetScore) //达到分数
        {
            int p = baseData.StarScore[0] ;
            int cur = GameLogic.Singleton.GetProgress();
            // Measured against the first star score: a threshold of 1000 with 250 reached returns
            // 0.75.
            return (float)(p - cur)/p;
        }
        return 1.0f;
    }

	/// <summary>
	/// 步数/时间 进度值
	/// </summary>
	protected virtual float getOldVal(bool is_real)
	{
        if (GameLogic.Singleton == null)
            return 1.0f;
        StageData d = GameLogic.Singleton.PlayingStageData;
        StageData baseData = GlobalVars.CurStageData;
        float p;
        int specialCountLine = GameLogic.Singleton.GetSpecialBlockCount(TSpecialBlock.ESpecial_EatLineDir0)
            + GameLogic.Singleton.GetSpecialBlockCount(TSpecialBlock.ESpecial_EatLineDir1)
            + GameLogic.Singleton.GetSpecialBlockCount(TSpecialBlock.ESpecial_EatLineDir2);
        int specialCountE = GameLogic.Singleton.GetSpecialBlockCount(TSpecialBlock.ESpecial_Bomb);
        int specialCountF = GameLogic.Singleton.GetSpecialBlockCount(TSpecialBlock.ESpecial_EatAColor);
        // A positive StepLimit means a step-limited stage; otherwise the budget is TimeLimit
        // seconds.
        if (baseData.StepLimit > 0)
        {
            if (is_real)
                p = (float)d.StepLimit / (float)baseData.StepLimit;
            else
                p = (d.StepLimit + specialCountLine + specialCountE * 2.0f + specialCountF * 4) / baseData.StepLimit;
        }
        else
        {
            if (is_real)
                p = (GameLogic.Singleton.GetTimeRemain() + 1.0f*GameLogic.Singleton.GetSpecialBlockCount(TSpecialBlock.ESpecial_NormalPlus6) * 6) / baseData.TimeLimit;
            else
                p = (GameLogic.Singleton.GetTimeRemain() + GameLogic.Singleton.GetSpecialBlockCount(TSpecialBlock.ESpecial_NormalPlus6) * 6.0f
                + specialCountLine * 3.0f + specialCountE * 6.0f + specialCountF * 12.0f) / baseData.TimeLimit;
        }
		return p;
	}
}
