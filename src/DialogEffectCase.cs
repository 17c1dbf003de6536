/// <summary>
/// Dialog effect kinds: color flashes and changes, music, sound and shake.
/// </summary>
public enum DialogEffectCase
{
	FlashFrontColorIn,
	FlashFrontColorOut,
	ChangeColorTo,
	ChangeMusic,
	PlaySound,
	Shake,
	FlashColorIn,
	FlashColorOut
}
