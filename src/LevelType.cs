/// <summary>
/// Level kinds ice, collect, diamond, score and time, numbered 0 to 4.
/// </summary>
public enum LevelType
{
	ice,
	collect,
	diamond,
	score,
	time
}
