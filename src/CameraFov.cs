/*
 * Chooses a field of view from width/height: 25 above 0.59, otherwise 28. The same value goes to
 * both cameras.
 */
using UnityEngine;

public class CameraFov : MonoBehaviour {
	public Camera m_highLight;	
	// Use this for initialization
	void Awake () {
		float aspect = (float)Screen.width / (float)Screen.height;
        if (aspect > 0.59)
        {
            m_highLight.fieldOfView = 25f;
        }
        else
        {
			m_highLight.fieldOfView = 28f;
        }
        camera.fieldOfView = m_highLight.fieldOfView;
	}
}
