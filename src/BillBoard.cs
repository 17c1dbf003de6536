/*
 * Each LateUpdate, this object and every transform in m_trans are turned so that local -Z follows
 * the reversed forward direction of the camera named Camera3D. That direction is taken in the
 * parent's space with X dropped, so the turn stays in the parent's YZ plane.
 */
using UnityEngine;

public class BillBoard : MonoBehaviour {
	Camera m_camera;
	Transform m_tran;
	public Transform[] m_trans;
	// Use this for initialization
	void Awake () {
	
		foreach( Camera c in Camera.allCameras )
		{
			if( c.gameObject.name == "Camera3D"){
				m_camera = c;
				break;
			}
		}		
		
		m_tran = transform;
	}
	
	void Start () {
	
	}
	// Update is called once per frame
	void Update () {
	
	}
	
	void LateUpdate()
	{
		Vector3 target = new Vector3( 0f, 0f, 1f );
		target = m_camera.transform.TransformDirection( target );
		target = m_tran.parent.InverseTransformDirection( target );
		target.x = 0f;
		target = -target;
		
		Vector3 up = new Vector3( 0f, 0f, -1f );
		
		Quaternion rot = Quaternion.FromToRotation( up, target );
		
		m_tran.localRotation = rot;
		
		for( int i = 0; i < m_trans.Length; i ++ )
		{
			m_trans[i].localRotation = rot;
		}
	}
}
