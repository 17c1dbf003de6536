using System;

/// <summary>
/// A reward code's content as the server describes it.
/// </summary>
public class CloudReward
{
	public string RewardCode;
	public string Name;
	public string Value1;
	public string Value2;
	public RewardType RewardTypeValue;
	public DateTime StartTime;
	public DateTime EndTime;
}
