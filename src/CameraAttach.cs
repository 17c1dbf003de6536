/*
 * Keeps this object's local Z at the target's local Z plus an offset that eases toward
 * m_forwardOffset. When the target moves forward, the offset shrinks first, so the camera lags
 * behind. Outside the start move, the offset is kept from going below m_backOffset. PlayStartMove
 * sets the offset to m_startOffset and blocks map input until the offset climbs past m_backOffset.
 */
using UnityEngine;

public class CameraAttach : MonoBehaviour {
	
	public Transform m_attach;			// target
	public float m_forwardOffset = 70.0f;	// max forward offset

	public float m_backOffset = -100.0f;	// max back offset
	public float m_startOffset = -400f;
	private float m_deltaOffset;			// current forward offset
	private float m_lastTargetZ;
	
	public float m_speed =1.5f;
	bool m_is_start_moving;
	void Awake()
	{
		m_deltaOffset = m_forwardOffset;
		m_is_start_moving = false;
		m_lastTargetZ = m_attach.localPosition.z;
	}

	public void PlayStartMove()
	{
		m_is_start_moving = true;
		m_deltaOffset = m_startOffset;
		m_lastTargetZ = m_attach.localPosition.z;
		Update();
        MapController.Instance.Map.SetBlockInput(true);
	}
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		m_deltaOffset -= (m_attach.localPosition.z - m_lastTargetZ);
		m_lastTargetZ = m_attach.localPosition.z;

		if (!m_is_start_moving && m_deltaOffset < m_backOffset)	// unable to move back more
			m_deltaOffset = m_backOffset;
		else if (m_is_start_moving && m_deltaOffset > m_backOffset)
        {
			m_is_start_moving = false;
            MapController.Instance.Map.SetBlockInput(false);
        }
		
		// With m_speed 1.5 at 60 fps, each frame closes 2.5% of the remaining gap to
		// m_forwardOffset.
		m_deltaOffset = Mathf.Lerp( m_deltaOffset, m_forwardOffset, Time.deltaTime * m_speed );
		transform.LocalPositionZ( m_deltaOffset + m_attach.localPosition.z );
	}
}
