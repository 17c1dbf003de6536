/*
 * Unity component holding one inspector-hidden flag, m_isChanged, starting false.
 */
using UnityEngine;


public class AdjustPos : MonoBehaviour {

	[HideInInspector]
	public bool m_isChanged=false;

}
