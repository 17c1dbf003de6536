/// <summary>
/// Answer to a reward code.
/// </summary>
public enum RewardState
{
	CodeNotExist,
	CodeHasBeenUsed,
	GetRewardSuccess
}
