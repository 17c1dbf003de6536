/*
 * Plays the configured Animator state on this object's Animator whenever OnTap is called.
 */
using UnityEngine;

public class SimpleInteractionPlayer : MonoBehaviour 
{
	public string animatorState;
	private Animator m_animator;

	private void Awake()
	{
		m_animator = GetComponent<Animator>();
	}

	void Start () 
	{
	}


	void OnTap()
	{
		m_animator.Play(animatorState);
	}
	
	void OnDestroy()
	{

	}
}
