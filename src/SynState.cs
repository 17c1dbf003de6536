/*
 * Runs queued actions one at a time on the runner's coroutine. Each action must lead to a moveNext
 * call before the next one starts. A non-empty m_error ends the run early, and onSynFinish is
 * called either way. The queue is kept after a run, so beginSyn replays it unless clearOp is
 * called.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
public  class SynState  {
	
	private MonoBehaviour m_runner;
	protected bool m_isBlock;
	
	public SynState(MonoBehaviour runner)
	{
		m_runner = runner;
		m_ops = new List<System.Action>();
		m_isBlock = true;
		m_error = null;
	}
	
	// IsError
	public virtual bool IsError
	{
		get{	return !string.IsNullOrEmpty(m_error);}
	}
	
	public virtual string Error
	{
		get{
			return m_error;
		}	
	}
	
	private List<System.Action> m_ops;
	
	public void addOp(System.Action op)
	{
		m_ops.Add(op);
	}
	
	public void addOp(params System.Action[] op)
	{
		for (int i=0;i<op.Length;i++)
		{
			m_ops.Add(op[i]);
		}
	}
	
	public void clearOp()
	{
		m_ops.Clear();
	}
	
	protected string m_error;
	/// <summary>
	/// Begins the syn with an iddentitier
	/// </summary>
	//为整个串登记一个ID
	public void beginSyn(string id)
	{
		// With no runner, nothing runs and onSynFinish is never called.
		if(m_runner!=null)
		{
			m_error = null;
			m_runner.StartCoroutine(run(id));
		}
	}
	
	public void moveNext()
	{
		m_isBlock = false;
	}
	
	public void stop()
	{
		// Stops every coroutine on the runner, not just this one, and skips onSynFinish.
		m_runner.StopAllCoroutines();
	}
	
	// 当自身逻辑完成后 调用的接口
	protected virtual void onSynFinish(string id)
	{
	}
	
	// 阻塞调用
	private IEnumerator run(string id)
	{
		// A moveNext call made before the run starts is discarded here. An action that calls
		// moveNext synchronously skips the wait loop.
		m_isBlock = true;
		for (int i=0;i<m_ops.Count;i++)
		{
			m_ops[i]();
			while(m_isBlock)
			{
				yield return null;
			}
			m_isBlock = true;
			// The error is checked only after the action unblocks, so a failing action must still
			// call moveNext. Because Count is re-read on each pass, actions added mid-run also
			// execute.
			if(IsError)
			{
				break;
			}
		}
		
		onSynFinish(id);
	}
	
}
