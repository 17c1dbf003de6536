/// <summary>
/// One dialog effect: its DialogEffectCase plus string parameters for that case.
/// </summary>
public struct EffectData
{
	public DialogEffectCase m_effectCase;
	public string[] effectCaseParam;
}
