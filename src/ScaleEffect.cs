/*
 * Multiplies the start size and start speed of every child particle system by DataManager's global
 * particle scale, once per component.
 */
using UnityEngine;

public class ScaleEffect : MonoBehaviour
{

    public ParticleSystem[] m_particles;
    private bool             m_hasInit;
	public void Awake ()
	{

	}

    public void init ()
    {
        if(!m_hasInit)
        {
            m_particles = GetComponentsInChildren<ParticleSystem>();
            for(int i = 0;i < m_particles.Length ;i++)
            {
                // m_hasInit prevents repeat scaling. With scale 0.5, a start size of 2 becomes 1,
                // and a second pass would make it 0.5.
                changeScale(m_particles[i], DataManager.Instance.m_globalParticleScale);
            }
            m_hasInit = true;
        }
    }
	// Use this for initialization
	void Start ()
    {
        init();
	}

    void changeScale(ParticleSystem ps, float f)
    {
        
        ps.startSize *= f;
        ps.startSpeed *= f;
    }
	
    
    
	// Update is called once per frame
	void Update () 
	{
	}
}
