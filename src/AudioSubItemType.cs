/// <summary>
/// Kind of audio sub-item, either Clip (0) or Item (1).
/// </summary>
public enum AudioSubItemType
{
	Clip,
	Item
}
