using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Friends' photos standing on a stage of the 3D map: the first one shows, and a tap on it
/// ("FirstFriendIcon3D&lt;stage&gt;", found by the map's ray) folds the others out or back.
/// </summary>
public class UIFriendIconList3DModule : MonoBehaviour
{
	private const float HeadSpace = 1.1f;

	private List<UIFriendIcon3D> m_heads = new List<UIFriendIcon3D>();
	private bool m_isOpen;

	public static UIFriendIconList3DModule Create(Transform parent)
	{
		GameObject obj = (GameObject)Object.Instantiate(Resources.Load("UIFriendIconList3DModule"));
		obj.transform.parent = parent;
		return obj.AddComponent<UIFriendIconList3DModule>();
	}

	public void SetData(List<FriendData> friends, int level)
	{
		Transform first = transform.Find("FirstFriendIcon3D");
		List<GameObject> heads = new List<GameObject>();
		heads.Add(first.gameObject);
		for (int i = 1; i < friends.Count; i++)
		{
			GameObject head = (GameObject)Object.Instantiate(first.gameObject);
			head.name = "FriendIcon3D" + i;
			head.transform.parent = transform;
			head.transform.localPosition = first.localPosition + new Vector3(0f, HeadSpace * i, 0f);
			heads.Add(head);
		}
		for (int i = 0; i < friends.Count; i++)
		{
			UIFriendIcon3D icon = heads[i].AddComponent<UIFriendIcon3D>();
			icon.SetToLoading();
			SocialUser user = LoginManager.Instance.getFriendByID(friends[i].m_userId);
			if (user != null)
			{
				user.attachIcon(icon.onFinishLoadIcon);
			}
			m_heads.Add(icon);
			heads[i].SetActive(i == 0);
		}
		first.name = "FirstFriendIcon3D" + level;
	}

	public void OnClickFirstHead()
	{
		m_isOpen = !m_isOpen;
		for (int i = 1; i < m_heads.Count; i++)
		{
			m_heads[i].gameObject.SetActive(m_isOpen);
		}
	}
}
