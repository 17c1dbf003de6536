using UnityEngine;

/// <summary>
/// Layer for the game scene's drawn UI; init makes it after the game scene loads and clear drops it
/// when the map loads.
/// </summary>
public class UIDrawer
{
	private static UIDrawer m_singleton;
	private GameObject m_layer;

	public static UIDrawer Singleton
	{
		get
		{
			if (m_singleton == null)
			{
				m_singleton = new UIDrawer();
			}
			return m_singleton;
		}
	}

	public void init()
	{
		clear();
		m_layer = new GameObject("UIDrawer");
	}

	public void clear()
	{
		if (m_layer != null)
		{
			GameObject.Destroy(m_layer);
		}
		m_layer = null;
	}
}
