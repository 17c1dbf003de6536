// Stand-in for the Unity engine (UnityEngine): MonoBehaviour, coroutines and yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_awoken, m_started;

		public bool useGUILayout { get; set; } = true;

		public static void print(object message) => Debug.Log(message);

		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);

		public Coroutine StartCoroutine(string methodName)
		{
			// An unknown method name makes this return null silently, whereas Unity logs an error
			// that the coroutine could not be started.
			var routine = (IEnumerator)Engine.FindMethod(GetType(), methodName)?.Invoke(this, null);
			return routine == null ? null : Engine.StartCoroutine(this, routine, methodName);
		}

		public void StopCoroutine(string methodName) => Engine.StopCoroutines(this, methodName);
		public void StopAllCoroutines() => Engine.StopCoroutines(this, null);
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_seconds;
		public WaitForSeconds(float seconds) { m_seconds = seconds; }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_owner;
		internal readonly string m_name;
		readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		internal bool m_done;
		internal int m_frame;
		object m_wait;
		double m_until;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			m_owner = owner;
			m_name = name;
			m_stack.Push(routine);
		}

		internal bool Ready => m_wait switch
		{
			WaitForSeconds _ => Time.s_time + 1e-5 >= m_until,
			AsyncOperation a => a.isDone,
			WWW w => w.isDone,
			Coroutine c => c.m_done,
			_ => true,
		};

		internal void Step()
		{
			while (!m_done)
			{
				var e = m_stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception ex) { Debug.LogException(ex); m_done = true; return; }
				if (!more)
				{
					m_stack.Pop();
					if (m_stack.Count == 0) m_done = true;
					continue;
				}
				if (e.Current is IEnumerator inner) { m_stack.Push(inner); continue; }
				m_wait = e.Current;
				m_frame = Engine.s_frame;
				if (m_wait is WaitForSeconds w) m_until = Time.s_time + w.m_seconds;
				return;
			}
		}
	}
}
