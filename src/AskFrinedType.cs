/// <summary>
/// What is asked of friends; UIUnlockStage passes key to UIAskFriends.show.
/// </summary>
public enum AskFrinedType
{
	heart,
	key
}
