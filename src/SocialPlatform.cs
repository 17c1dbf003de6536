/*
 * Keeps the signed-in user's name, friend list and pending requests, filling them from
 * FacebookStandIn callbacks. Sign-in state and user id are read straight from FacebookStandIn,
 * while name, friends and requests are cached here until Logout resets them through Init. Each
 * loader replaces its cache before calling back, so callers read UserName, Friends or AllRequest
 * inside the callback they passed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's side of the Facebook sign-in: user, friends, app requests, sharing and pictures.
/// </summary>
public class SocialPlatform
{
	public delegate void AskFriendCallback(bool success, List<SocialUser> users);

	string m_userName = string.Empty;
	List<SocialUser> m_friends;
	List<SocialRequest> m_requests = new List<SocialRequest>();
	Action<Texture2D> m_headPhotoCallback;

	public void Init()
	{
		// After a reset, Friends reads null until getFriends succeeds, while AllRequest is an
		// empty list.
		m_userName = string.Empty;
		m_friends = null;
		m_requests = new List<SocialRequest>();
		m_headPhotoCallback = null;
	}

	public bool IsLogin
	{
		get { return FacebookStandIn.IsSignedIn; }
	}

	public string UserId
	{
		get { return FacebookStandIn.UserId; }
	}

	public string UserName
	{
		get { return m_userName; }
	}

	public List<SocialUser> Friends
	{
		get { return m_friends; }
	}

	public List<SocialRequest> AllRequest
	{
		get { return m_requests; }
	}

	public void Login(Action callback)
	{
		// The success flag is dropped and the callback runs either way, so callers check IsLogin
		// afterwards; the callback is invoked without a null check, so one must be passed.
		FacebookStandIn.Login(success => callback());
	}

	public void Logout(Action callback)
	{
		FacebookStandIn.Logout();
		Init();
		if (callback != null)
		{
			callback();
		}
	}

	public void getUser(Action callback)
	{
		FacebookStandIn.GetUser(name =>
		{
			// A null name keeps whatever name was cached before.
			if (name != null)
			{
				m_userName = name;
			}
			callback();
		});
	}

	public void getFriends(Action callback)
	{
		FacebookStandIn.GetFriends(list =>
		{
			// A null list leaves Friends null rather than empty, which tells a failed load apart
			// from having no friends.
			m_friends = null;
			if (list != null)
			{
				m_friends = new List<SocialUser>();
				foreach (var f in list)
				{
					m_friends.Add(new SocialUser(f.id, f.name));
				}
			}
			callback();
		});
	}

	public void askFriend(string message, string data, string game, List<SocialUser> users, AskFriendCallback callback)
	{
		string[] to = users.ConvertAll(u => u.Id).ToArray();
		FacebookStandIn.AppRequest(message, data, game, to, success =>
		{
			if (callback != null)
			{
				callback(success, users);
			}
		});
	}

	public void getFriendsRequest(Action callback)
	{
		FacebookStandIn.GetRequests(list =>
		{
			// The list is replaced even when the reply is null, so a failed load leaves no
			// requests.
			m_requests = new List<SocialRequest>();
			if (list != null)
			{
				foreach (FacebookStandIn.Request r in list)
				{
					m_requests.Add(new SocialRequest { m_requestId = r.Id, m_idType = r.Data, m_fromId = r.FromId });
				}
			}
			if (callback != null)
			{
				callback();
			}
		});
	}

	public void deleteRequest(SocialRequest request)
	{
		// Dropped from the local list as well, so AllRequest no longer holds it without another
		// load.
		m_requests.Remove(request);
		FacebookStandIn.DeleteRequest(request.m_requestId);
	}

	public void share(string title, string text, Action<bool> callback)
	{
		FacebookStandIn.Feed(title, text, callback);
	}

	public void inviteFriends()
	{
		FacebookStandIn.AppRequest(string.Empty, "invite", LoginManager.GAME_NAME, new string[0], null);
	}

	public void clearIconCallback()
	{
		m_headPhotoCallback = null;
	}

	public void GetMyHeadPhoto(Action<Texture2D> callback)
	{
		// Only the latest callback is kept; calling clearIconCallback before the picture arrives
		// discards it.
		m_headPhotoCallback = callback;
		FacebookStandIn.GetPicture(UserId, tex =>
		{
			// Taken and cleared before invoking, so the callback runs at most once per request.
			Action<Texture2D> c = m_headPhotoCallback;
			m_headPhotoCallback = null;
			if (c != null)
			{
				c(tex);
			}
		});
	}
}
