/*
 * Makes this transform follow m_target in each LateUpdate. In camera mode, the target is mapped
 * through the target camera's viewport into the self camera's world, and the local z is then
 * zeroed. Otherwise, the target is copied in the parent's space only on the enabled axes, the own
 * z is kept, and the attached TweenPosition's from and to are pinned to the followed value on that
 * axis.
 */
using UnityEngine;

public class SyncPos : MonoBehaviour {
	public Transform m_target;
	private Transform m_tran;
	public bool m_changY;
	public bool m_changeX;
	public bool m_changeCamera;
	private TweenPosition m_posTween;
	public string m_selfCamera;
	public string m_targetCamera;
	
	void Awake()
	{
		m_tran = transform;
		m_posTween = GetComponent<TweenPosition>();
	}
	
	// Use this for initialization
	void Start () {
		
	}
	
	/// <summary>
	/// Cameras are looked up by name on every call. Without a break, the last camera with a
	/// matching name wins.
	/// </summary>
	public Vector3 changeCamera()
	{
		Camera self = null;
		Camera target = null;
		// find camera
		foreach(Camera camera in Camera.allCameras)
		{
			if(camera.name == m_selfCamera)
			{
				self = camera;
			}
			else if(camera.name == m_targetCamera)
				target = camera;
		}
		Vector3 v =  m_target.position;
		// 转到viewport
		v = target.WorldToViewportPoint(v);
		// 转到local pos
		v = self.ViewportToWorldPoint(v);
		return v;
	}
	
	// Update is called once per frame
	void LateUpdate () {
		if(m_changeCamera)
		{
			Vector3 v = changeCamera();
			m_tran.position = v;
			m_tran.LocalPositionZ(0);
		}
		else
		{
			Vector3 v =  m_target.position;
			v = m_tran.parent.InverseTransformPoint(v);
			Vector3 original = m_tran.localPosition;
			if(!m_changY)
				v.y = original.y;
			if(!m_changeX)
				v.x = original.x;
			v.z = original.z;
			m_tran.localPosition = v;
			
			if(m_posTween!=null)
			{
				// Only one axis is pinned. If both x and y are followed, y takes precedence.
				if(m_changY)
				{
					m_posTween.from.y = v.y;
					m_posTween.to.y = v.y;
				}
				else if(m_changeX)
				{
					m_posTween.from.x = v.x;
					m_posTween.to.x = v.x;
				}
			}
		}
	}
}
