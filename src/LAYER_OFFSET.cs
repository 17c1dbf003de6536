/// <summary>
/// Layer offsets; values are explicit and not in declaration order, FTUE being 21.
/// </summary>
public enum LAYER_OFFSET
{
	NORMAL,
	HELP = 10,
	EXCHANGING1 = 40,
	EXCHANGING2 = 50,
	FTUE = 21,
	HELP_POINTER = 60
}
