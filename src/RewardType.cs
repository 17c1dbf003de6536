/// <summary>
/// What a reward code gives; the server sends it as an int.
/// </summary>
public enum RewardType
{
	Gold,
	Heart
}
