/*
 * Rebuilds the mail list on each show. It drops the old lines, runs LoginManager's day check and
 * request refresh, then adds one line per entry of AskHeartRequst, AskKeyRequest and ReceiveHeart.
 * Each line is a label with a collider and a button; a tap runs its action, removes the line and
 * has UIMapHeart recount requests.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The map's mail list: friends asking for a heart (tap sends one, once a day per friend), friends
/// asking for a stage's key (tap sends it) and hearts friends sent (tap takes it). Each request is
/// one tappable line; a tap on the panel itself closes it.
/// </summary>
public class UIMailPanel : MonoBehaviour
{
	private const float LineSpace = 80f;

	private List<GameObject> m_lines = new List<GameObject>();

	public void show()
	{
		foreach (GameObject old in m_lines)
		{
			Destroy(old);
		}
		m_lines.Clear();
		LoginManager.Instance.checkDay();
		LoginManager.Instance.refreshRequset();
		foreach (KeyValuePair<string, SocialRequest> kv in LoginManager.Instance.AskHeartRequst)
		{
			SocialRequest request = kv.Value;
			SocialUser user = LoginManager.Instance.getFriendByID(kv.Key);
			// The dictionary key is the friend's id; the name falls back to that id when the
			// friend is not in the loaded list.
			AddLine(string.Format(Localization.Get("Mail_AskHeart"), NameOf(user, kv.Key)), delegate()
			{
				// A heart goes out only for a known friend that canGiveToFriend allows, but the
				// request is cleared either way.
				if (user != null && LoginManager.Instance.canGiveToFriend(user))
				{
					LoginManager.Instance.giveHeart(user);
				}
				LoginManager.Instance.receiveHeart(request);
			});
		}
		foreach (KeyValuePair<string, SocialRequest> kv in LoginManager.Instance.AskKeyRequest)
		{
			SocialRequest request = kv.Value;
			// Key lines find the sender through m_fromId, and a null user is passed on to giveKey
			// as it is.
			SocialUser user = LoginManager.Instance.getFriendByID(request.m_fromId);
			// The stage is the text after the ASK_KEY prefix; if ASK_KEY is "askKey_", then
			// "askKey_12" gives "12".
			string stage = request.m_idType.Substring(LoginManager.ASK_KEY.Length);
			AddLine(string.Format(Localization.Get("Mail_AskKey"), NameOf(user, request.m_fromId), stage), delegate()
			{
				LoginManager.Instance.giveKey(user, stage);
				LoginManager.Instance.receiveHeart(request);
			});
		}
		foreach (KeyValuePair<string, SocialRequest> kv in LoginManager.Instance.ReceiveHeart)
		{
			SocialRequest request = kv.Value;
			AddLine(string.Format(Localization.Get("Mail_GotHeart"), NameOf(LoginManager.Instance.getFriendByID(kv.Key), kv.Key)), delegate()
			{
				GlobalVars.AddHeart(1);
				LoginManager.Instance.receiveHeart(request);
			});
		}
	}

	private static string NameOf(SocialUser user, string id)
	{
		return user != null ? user.Name : id;
	}

	private void AddLine(string text, System.Action action)
	{
		GameObject line = new GameObject("Mail" + m_lines.Count);
		line.transform.parent = transform;
		// Lines stack 80 units apart by their count when created, so the third line sits at y =
		// -160; removing a line does not move the others.
		line.transform.localPosition = new Vector3(0f, -LineSpace * m_lines.Count, 0f);
		line.AddComponent<UILabel>().text = text;
		line.AddComponent<BoxCollider>();
		EventDelegate.Set(line.AddComponent<UIButton>().onClick, delegate()
		{
			action();
			m_lines.Remove(line);
			Destroy(line);
			UIWindowManager.Singleton.GetUIWindow<UIMapHeart>().onGetFriendsRequest();
		});
		m_lines.Add(line);
	}

	/// <summary>
	/// A tap on the panel's own collider hides it, and its lines stay until the next show rebuilds
	/// them.
	/// </summary>
	void OnClick()
	{
		gameObject.SetActive(false);
	}
}
