using UnityEngine;

/// <summary>
/// Congratulates the player on a new level; built from Resources the first time it is needed.
/// </summary>
public class UIPlayerLevelUp : MonoBehaviour
{
	private static UIPlayerLevelUp m_instance;

	public static UIPlayerLevelUp Instance
	{
		get
		{
			if (m_instance == null)
			{
				GameObject obj = (GameObject)Object.Instantiate(Resources.Load("UIPlayerLevelUp"));
				m_instance = obj.AddComponent<UIPlayerLevelUp>();
			}
			return m_instance;
		}
	}

	void Awake()
	{
		EventDelegate.Set(transform.Find("OkBtn").GetComponent<UIButton>().onClick, hide);
		gameObject.SetActive(false);
	}

	void OnDestroy()
	{
		m_instance = null;
	}

	public void show()
	{
		gameObject.SetActive(true);
		transform.Find("Level").GetComponent<UILabel>().text = string.Format(Localization.Get("PlayerLevelUp_Text"), GlobalVars.m_Player.m_curLevel);
	}

	void hide()
	{
		gameObject.SetActive(false);
	}
}
