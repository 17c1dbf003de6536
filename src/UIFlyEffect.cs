/*
 * Holds FlyIcon references set in the inspector and exposes this component through a static
 * instance assigned in Awake.
 */
using UnityEngine;

public class UIFlyEffect : MonoBehaviour {
    private static UIFlyEffect m_instance;
    public static UIFlyEffect Instance
    {
        get
        {
            return m_instance;
        }
    }

    public FlyIcon[] m_flyIcons;
	void Awake()
	{
		m_instance = this;
	}
	void Start () {
	
	}
	
	void Update () {
	
	}
}
