/// <summary>
/// A skill's current level and the MoonScrap its next level costs.
/// </summary>
public class SkillStatus
{
	public SkillType m_skill_id;
	public string m_skName;
	public int m_curLevel;
	public int m_curNextMoonScrap;

	/// <summary>
	/// The rate of the current level, or of the next one.
	/// </summary>
	public float GetData(bool next)
	{
		return SkillManager.GetSkillConfig(m_skName, next ? m_curLevel + 1 : m_curLevel).m_Data;
	}

	/// <summary>
	/// Spends the next level's MoonScrap and raises the level; past the last row the next cost is 0.
	/// </summary>
	public void LevelUp()
	{
		GlobalVars.m_Player.m_MoonScrap.RealValue -= SkillManager.GetSkillConfig(m_skName, m_curLevel + 1).m_NeedMoonScrap;
		SaveDataInJson.Instance.saveAntiCheat("PlayerMoonScrap", GlobalVars.m_Player.m_MoonScrap);
		m_curLevel++;
		DataSkill next = SkillManager.GetSkillConfig(m_skName, m_curLevel + 1);
		m_curNextMoonScrap = next != null ? next.m_NeedMoonScrap : 0;
	}
}
