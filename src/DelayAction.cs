/*
 * Pairs an Action with the float start time it is tied to.
 */
using System;

internal struct DelayAction
{
	public float startTime;

	public Action action;
}
