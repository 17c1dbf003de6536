/*
 * One dialog step: portraits, active head, item sprite, wait time, text and effects.
 */
using System.Collections.Generic;

public struct DialogData
{
	public string headLeft;

	public string headRight;

	public ActiveHead activeHead;

	public string itemSprite;

	public float waitTime;

	public string content;

	public List<EffectData> effects;
}
