/*
 * Stores in a static field the first camera in Camera.allCameras named Camera3D; the field is
 * shared by every instance and filled only while still null. on_drag just logs the delta it
 * receives.
 */
using UnityEngine;

public class DargMap : MonoBehaviour {
    private static Camera m_camera;

    void Awake()
    {
        if (m_camera == null)
        {
            foreach (Camera c in Camera.allCameras)
            {
                if (c.name == "Camera3D")
                {
                    m_camera = c;
                    break;
                }
            }
        }
    }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void on_drag(Vector3 delta)
    {
        Debug.Log(delta);
    }
}
