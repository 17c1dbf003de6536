/// <summary>
/// Display states of an effect: showing, delay, idle and hiding.
/// </summary>
public enum EffectState
{
	Showing,
	Delay,
	Idle,
	Hiding
}
