/// <summary>
/// Where a dialog event is placed: at stage start or stage end.
/// </summary>
public enum DialogTriggerPos
{
	StageStart,
	StageEnd
}
