/*
 * Delayed calls are held as (due time, action) pairs in one static list. AddDelayFunc stamps
 * Time.time plus the delay, and Update runs and removes every pair that is due.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// One-shot delayed calls, run by CapsApplication.Update on the engine's frames.
/// </summary>
public static class Timer
{
	static List<KeyValuePair<float, Action>> m_funcs = new List<KeyValuePair<float, Action>>();

	public static void AddDelayFunc(float seconds, Action func)
	{
		m_funcs.Add(new KeyValuePair<float, Action>(Time.time + seconds, func));
	}

	public static void clear()
	{
		m_funcs.Clear();
	}

	public static void Update()
	{
		float now = Time.time;
		// Due entries are copied out and removed before any of them runs, so an action that adds a
		// delay or calls clear does not disturb this pass.
		List<KeyValuePair<float, Action>> due = m_funcs.FindAll(f => f.Key <= now);
		m_funcs.RemoveAll(f => f.Key <= now);
		foreach (KeyValuePair<float, Action> f in due)
		{
			f.Value();
		}
	}
}
