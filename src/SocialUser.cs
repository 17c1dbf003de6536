/*
 * A friend's id and name, plus a picture loaded on first demand and shared by every view that asks
 * for it. While a load is pending, callers queue on m_iconCallback, and one FacebookStandIn
 * request serves them all.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A friend on the social platform, with a lazily loaded picture and stage results keyed by stage - 1.
/// </summary>
public class SocialUser
{
	public Dictionary<int, FriendLevelData> m_levelDict = new Dictionary<int, FriendLevelData>();
	public int m_sortValue;
	Action<Texture2D> m_iconCallback;
	bool m_iconLoading;

	public SocialUser(string id, string name)
	{
		Id = id;
		Name = name;
	}

	public string Id { get; private set; }
	public string Name { get; private set; }
	public Texture2D Icon { get; private set; }

	public void addLevelData(int level, FriendLevelData data)
	{
		// A second call for the same level overwrites the earlier data.
		m_levelDict[level] = data;
	}

	public void attachIcon(Action<Texture2D> callback)
	{
		if (Icon != null)
		{
			callback(Icon);
			return;
		}
		// While a load is in flight, later callers join the multicast delegate instead of starting
		// a second request.
		m_iconCallback += callback;
		if (!m_iconLoading)
		{
			m_iconLoading = true;
			FacebookStandIn.GetPicture(Id, onIconLoaded);
		}
	}

	void onIconLoaded(Texture2D tex)
	{
		m_iconLoading = false;
		Icon = tex;
		// Taken and cleared before invoking, so each queued callback runs once; a null texture
		// leaves Icon null, and the next attachIcon starts a new load.
		Action<Texture2D> callback = m_iconCallback;
		m_iconCallback = null;
		if (callback != null)
		{
			callback(tex);
		}
	}

	public void removeCallback(Action<Texture2D> callback)
	{
		// Lets a view destroyed before the picture arrives drop out of the queue.
		m_iconCallback -= callback;
	}

	public void clearCallback()
	{
		m_iconCallback = null;
	}
}
