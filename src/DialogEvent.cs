/// <summary>
/// A dialog event: background picture, group number, three-star flag and trigger position.
/// </summary>
public struct DialogEvent
{
	public string backPic;

	public int dialogGroupNum;

	public bool need3Star;

	public DialogTriggerPos triggerPos;
}
