/// <summary>
/// Fixed game settings. StageTypeArray holds one map point type per stage; 5 marks a story stage.
/// </summary>
public class CapsConfig
{
	public static CapsConfig Instance = new CapsConfig();

	public static bool EnableGA = true;
	public static int SkillRandomCount = 3;
	public static int[] StageTypeArray =
	{
		1, 1, 2, 1, 3, 2, 1, 4, 2, 5,
		1, 3, 2, 1, 4, 3, 2, 1, 3, 5,
		2, 1, 4, 3, 1, 2, 4, 3, 1, 5,
		2, 3, 1, 4, 2, 3, 1, 4, 2, 5
	};

	public int GetHeartInterval
	{
		get { return 1800; }
	}

	/// <summary>
	/// The number a stage shows on the map: story stages and the other stages are counted apart.
	/// </summary>
	public static int GetStageNumber(int index)
	{
		bool story = StageTypeArray[index] == 5;
		int number = 0;
		for (int i = 0; i <= index; i++)
		{
			if ((StageTypeArray[i] == 5) == story)
			{
				number++;
			}
		}
		return number;
	}
}
