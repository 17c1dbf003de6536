// Stand-in for the Facebook SDK sign-in: not signed in unless a test's own call signs in; answers on a later engine frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class FacebookStandIn
{
	public class Request
	{
		public string Id;
		public string FromId;
		public string Data;
	}

	public class SentRequest
	{
		public string Message;
		public string Data;
		public string Title;
		public string[] To;
	}

	static string s_id;
	static string s_name;
	static List<(string id, string name)> s_friends = new List<(string id, string name)>();
	static List<Request> s_requests = new List<Request>();
	static int s_requestCount;

	public static List<SentRequest> Sent = new List<SentRequest>();
	public static List<string> Shared = new List<string>();

	public static void SignIn(string id, string name, params (string id, string name)[] friends)
	{
		s_id = id;
		s_name = name;
		s_friends = new List<(string id, string name)>(friends);
	}

	public static string AddRequest(string fromId, string data)
	{
		Request r = new Request { Id = "req" + (++s_requestCount), FromId = fromId, Data = data };
		s_requests.Add(r);
		return r.Id;
	}

	public static List<Request> Requests { get { return s_requests; } }

	public static void Reset()
	{
		s_id = null;
		s_name = null;
		s_friends.Clear();
		s_requests.Clear();
		Sent.Clear();
		Shared.Clear();
	}

	public static bool IsSignedIn { get { return s_id != null; } }
	public static string UserId { get { return s_id; } }

	public static void Login(Action<bool> done)
	{
		Engine.NextFrame(() => done(IsSignedIn));
	}

	public static void Logout()
	{
		s_id = null;
		s_name = null;
	}

	public static void GetUser(Action<string> done)
	{
		string name = s_name;
		Engine.NextFrame(() => done(name));
	}

	public static void GetFriends(Action<List<(string id, string name)>> done)
	{
		List<(string id, string name)> friends = IsSignedIn ? new List<(string id, string name)>(s_friends) : null;
		Engine.NextFrame(() => done(friends));
	}

	public static void AppRequest(string message, string data, string title, string[] to, Action<bool> done)
	{
		bool ok = IsSignedIn;
		if (ok)
		{
			// A request goes out only when signed in, and it is kept in Sent rather than delivered
			// to anyone.
			Sent.Add(new SentRequest { Message = message, Data = data, Title = title, To = to });
		}
		if (done != null)
		{
			Engine.NextFrame(() => done(ok));
		}
	}

	public static void GetRequests(Action<List<Request>> done)
	{
		List<Request> list = IsSignedIn ? new List<Request>(s_requests) : null;
		Engine.NextFrame(() => done(list));
	}

	public static void DeleteRequest(string id)
	{
		s_requests.RemoveAll(r => r.Id == id);
	}

	public static void Feed(string title, string text, Action<bool> done)
	{
		bool ok = IsSignedIn;
		if (ok)
		{
			Shared.Add(text);
		}
		Engine.NextFrame(() => done(ok));
	}

	public static void GetPicture(string id, Action<Texture2D> done)
	{
		// Every id gets a new blank 50 by 50 texture; no profile picture is downloaded, unlike the
		// real SDK.
		Engine.NextFrame(() => done(new Texture2D(50, 50)));
	}
}
