/// <summary>
/// Ways to pick among sub-items: disabled, random, sequence, or several simultaneously.
/// </summary>
public enum AudioPickSubItemMode
{
	Disabled,
	Random,
	RandomNotSameTwice,
	Sequence,
	SequenceWithRandomStart,
	AllSimultaneously,
	TwoSimultaneously,
	StartLoopSequenceWithFirst
}
