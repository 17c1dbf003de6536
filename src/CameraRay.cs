/*
 * Turns left-mouse input into map drag calls. A press starts a drag only if no ray from
 * m_rayTestCamera hits a collider; after that, holding calls OnDrag and releasing calls OnTap.
 */
using UnityEngine;

public class CameraRay : MonoBehaviour {
	public CameraAttach m_attach;
	GameObject m_touchObj;
	Camera 	m_camera;
	bool	m_isPress = false;
	public Camera[] m_rayTestCamera;
	
	void Awake()
	{
		m_camera = camera;
	}
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
		if( Input.GetKeyDown(KeyCode.Mouse0))
		{
			for( int i = 0; i < m_rayTestCamera.Length; i ++ )
			{
				Ray ray;
				RaycastHit hit;
				
				ray = m_rayTestCamera[i].ScreenPointToRay(Input.mousePosition);
				Physics.Raycast(ray, out hit);
				if( hit.collider != null )
				{
					// A hit leaves m_isPress false, so holding and releasing this press are
					// ignored.
					return;
				}
			}
			
			m_isPress = true;
			MapController.Instance.Map.OnDragStart();
		}else if( Input.GetKey(KeyCode.Mouse0)&& m_isPress)
		{	
				MapController.Instance.Map.OnDrag();
		}else if( Input.GetKeyUp(KeyCode.Mouse0) && m_isPress )
		{
			m_isPress = false;
			MapController.Instance.Map.OnTap();
		}
		
	}
}
