/*
 * Scales the object equally in x and y so the layout's design width m_width fills the screen's
 * aspect.
 */
using UnityEngine;

public class ScaleScreen : MonoBehaviour
{
    public UISprite m_layout;
    public float m_width = 640;
    public float m_maxWidth = -1;
    public bool  m_setToData;
	// Use this for initialization
	void Start ()
    {
        // Example: a 1136x640 screen with layout height 640 gives width 1136 and scale 1.775; an
        // m_maxWidth of 960 caps the scale at 1.5.
        float width = Screen.width/(float)Screen.height * m_layout.height;
        if(m_maxWidth > 0)
        {
            width = Mathf.Min(width, m_maxWidth);
        }

        Transform trans = transform;
        Vector3 t = trans.localScale;
        t.x = t.y = width/m_width;
        trans.localScale = t;
        
        if(m_setToData)
        {
            // ScaleEffect reads this value in init, so effects initialized afterwards follow this
            // scale.
            DataManager.Instance.m_globalParticleScale = DataManager.Instance.m_originalScale * t.x;
        }
	}
	
}
