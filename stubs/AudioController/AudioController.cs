// Stand-in for the ClockStone AudioController: plays nothing, remembers the last music and sound asked for.
public class AudioController
{
	public static string LastMusic { get; private set; }
	public static string LastSound { get; private set; }

	public static void Play(string audioID)
	{
		LastSound = audioID;
	}

	public static void PlayMusic(string audioID)
	{
		LastMusic = audioID;
	}
}
