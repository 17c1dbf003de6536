// Stand-in for Google Play Games (GooglePlayGames.PlayGamesPlatform): never signed in, so scores go nowhere.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform, ILocalUser
	{
		public static PlayGamesPlatform Instance { get; private set; }

		public static PlayGamesPlatform Activate()
		{
			if (Instance == null)
			{
				Instance = new PlayGamesPlatform();
			}
			Social.Active = Instance;
			return Instance;
		}

		public ILocalUser localUser
		{
			get { return this; }
		}

		/// <summary>
		/// Always reports false; the real plugin first tries a Google Play sign-in and reports
		/// whether it worked.
		/// </summary>
		public void Authenticate(Action<bool> callback)
		{
			callback(false);
		}

		public bool IsAuthenticated()
		{
			return false;
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if (callback != null)
			{
				callback(false);
			}
		}

		public void ShowLeaderboardUI()
		{
		}

		public void SignOut()
		{
		}
	}
}
