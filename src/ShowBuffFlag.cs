/// <summary>
/// The three conditions UIBuff waits for before its item icons fly.
/// </summary>
public enum ShowBuffFlag
{
	itemInfo,
	gameStart,
	toturial
}
