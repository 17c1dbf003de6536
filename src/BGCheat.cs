/*
 * Draws an on-screen editor for the MoveWithGravity components under this object while the static
 * m_isUse is set. A grid of buttons picks one component, and text fields and a toggle write its
 * Width, Up, Down and bInvert directly. Calling refresh() makes the next OnGUI pass collect the
 * components again and select the first one.
 */
using UnityEngine;

public class BGCheat : MonoBehaviour
{
	MoveWithGravity[] m_mwg; 
	
	static int m_currentIndex = 0;
	static bool		m_refresh;
	
	public static bool m_isUse=false;
	
	// private func
	Rect	getRect( float x, float y, float w, float h )
	{
		// Converts screen fractions to pixels; for example, x = 0.2 on a 1080-pixel-wide screen
		// gives 216.
		Rect r = new Rect();
		r.x = Screen.width * x; 
		r.y = Screen.height * y; 
		r.width = Screen.width * w;
		r.height = Screen.height * h;
		return r;
	}
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public static void refresh()
	{
		m_refresh = true;
		m_currentIndex = 0;
	}
	
	void OnGUI()
	{
		if( m_isUse== false )
			return;
		if( m_refresh )
		{
			m_mwg = GetComponentsInChildren<MoveWithGravity>(); 
			m_refresh = false;
		}
		
		float y = 0f;
			
		if( GUI.Button( getRect(0f, y, 1f ,0.1f ), "close"))
			m_isUse=false;
		y+=0.1f;
	
		GUI.Label( getRect(0f, y, 1f ,0.1f ), m_mwg[m_currentIndex].gameObject.name );
		y+=0.1f;
		
		float x = 0f;
		for( int i = 0; i < m_mwg.Length; i++ )
		{
			// Five buttons 0.2 wide fill a row, so once x reaches 1 the next button starts a new
			// row 0.1 lower.
			if( x >= 1f )
			{
				x = 0f;
				y +=0.1f;
			}
			if( GUI.Button( getRect(x, y, 0.2f ,0.1f ), m_mwg[i].gameObject.name ))
				m_currentIndex = i;
			x+=0.2f;
		}
		y +=0.1f;
		
		GUI.Label( getRect(0f, y, 0.2f ,0.1f ), "width" );
		// The text field is parsed every OnGUI pass and written straight back to the selected
		// component; an empty or non-numeric field reads as 0.
		float.TryParse( GUI.TextField( getRect(0.2f, y, 0.2f ,0.1f ), m_mwg[m_currentIndex].Width.ToString() ), out m_mwg[m_currentIndex].Width );
		y +=0.1f;
		
		GUI.Label( getRect(0f, y, 0.2f ,0.1f ), "up" );
		float.TryParse( GUI.TextField( getRect(0.2f, y, 0.2f ,0.1f ), m_mwg[m_currentIndex].Up.ToString() ), out m_mwg[m_currentIndex].Up );
		y +=0.1f;
		
		GUI.Label( getRect(0f, y, 0.2f ,0.1f ), "down" );
		float.TryParse( GUI.TextField( getRect(0.2f, y, 0.2f ,0.1f ), m_mwg[m_currentIndex].Down.ToString() ), out m_mwg[m_currentIndex].Down );
		y +=0.1f;
		m_mwg[m_currentIndex].bInvert = GUI.Toggle( getRect( 0f, y, 0.2f, 0.1f ), m_mwg[m_currentIndex].bInvert, "invert" );
	}
}
