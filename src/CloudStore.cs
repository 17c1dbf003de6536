/*
 * Calls named server code entries through Kii, each with a JSON object, and turns the decoded
 * answer into a KiiState, a stored table or a flag. BindEmail or LoginWithEmail sets the user id
 * that the download and upload calls send. The downloads only keep their answers;
 * ApplyDownloadedProgressData writes them into the save and the achievements, so it must run after
 * the download callbacks. checkCheat locks DataManager's cheat check before sending, and releases
 * the lock itself only when the answer fails.
 */
using System;
using System.Collections;
using KiiCorp.Cloud.Storage;
using JsonOrg;
using UnityEngine;

/// <summary>
/// Email account on the game server: bind and login, progress and achievement transfer, cheat check.
/// </summary>
public class CloudStore
{
	static CloudStore m_instance;
	/// <summary>
	/// Null until BindEmail or LoginWithEmail succeeds.
	/// </summary>
	string m_user;
	/// <summary>
	/// Kept from the downloads until ApplyDownloadedProgressData uses and clears them.
	/// </summary>
	Hashtable m_progress;
	Hashtable m_archive;

	public static CloudStore Instance
	{
		get
		{
			if (m_instance == null)
			{
				m_instance = new CloudStore();
			}
			return m_instance;
		}
	}

	// The answer's object, or null when the server was not reached.
	void execute(string name, JsonObject obj, Action<Hashtable> onAnswer)
	{
		KiiServerCodeEntry entry = Kii.ServerCodeEntry(name);
		entry.Execute(KiiServerCodeEntryArgument.NewArgument(obj), (e, arg, result, ex) =>
		{
			Hashtable ht = null;
			if (ex == null)
			{
				string value = result.ReturnedValue.GetString("returnedValue");
				Debug.Log(name + " " + value);
				// The entry returns a JSON string; an answer that isn't an object also decodes to
				// null.
				ht = JSON.JsonDecode(value) as Hashtable;
			}
			else
			{
				Debug.Log(name + " fail " + ex.Message);
			}
			onAnswer(ht);
		});
	}

	static bool isOk(Hashtable ht)
	{
		// An answer holding an "err" key counts as a failure.
		return ht != null && !ht.ContainsKey("err");
	}

	static KiiState failState(Hashtable ht)
	{
		KiiState state;
		// The "err" value is read as a KiiState name or number; an unreadable value, or no answer
		// at all, gives LoginFailure.
		if (ht != null && Enum.TryParse(ht["err"].ToString(), out state))
		{
			return state;
		}
		return KiiState.LoginFailure;
	}

	JsonObject account(string email, string pwd)
	{
		JsonObject obj = new JsonObject();
		obj.Put("email", email);
		obj.Put("pwd", Utils.Md5(pwd));
		return obj;
	}

	public void BindEmail(string email, string pwd, Action<KiiState> callback)
	{
		string user = LoginManager.Instance.UserName;
		JsonObject obj = account(email, pwd);
		// The server ties the email to the current user id; m_user takes that id only on success.
		obj.Put("user", user);
		execute("bind_email", obj, ht =>
		{
			if (isOk(ht))
			{
				m_user = user;
				callback(KiiState.BindEmailSuccess);
			}
			else
			{
				callback(failState(ht));
			}
		});
	}

	public void LoginWithEmail(string email, string pwd, Action<KiiState> callback)
	{
		execute("login_email", account(email, pwd), ht =>
		{
			if (isOk(ht))
			{
				// The login answer's "user" becomes the id sent by later downloads.
				m_user = ht["user"].ToString();
				callback(KiiState.LoginSuccess);
			}
			else
			{
				callback(failState(ht));
			}
		});
	}

	public void DownloadProgressData(Action callback)
	{
		JsonObject obj = new JsonObject();
		obj.Put("user", m_user);
		execute("download_progress", obj, ht =>
		{
			m_progress = isOk(ht) ? ht : null;
			callback();
		});
	}

	public void DownLoadArchivementData(Action callback)
	{
		JsonObject obj = new JsonObject();
		obj.Put("user", m_user);
		execute("download_archive", obj, ht =>
		{
			// A failed download clears any answer kept earlier.
			m_archive = isOk(ht) ? ht["archive"] as Hashtable : null;
			callback();
		});
	}

	public void ApplyDownloadedProgressData()
	{
		if (m_progress != null)
		{
			SaveDataInJson.Instance.SetString("user_name", m_user);
			LoginManager.Instance.syncLocalData(m_progress);
			m_progress = null;
		}
		if (m_archive != null)
		{
			foreach (DictionaryEntry de in m_archive)
			{
				// Each downloaded count overwrites the local one with the same key.
				ArchivementManager.Singleton.m_archivementMap[de.Key.ToString()] = Convert.ToInt32(de.Value);
			}
			m_archive = null;
		}
		// The achievements are saved even when nothing was downloaded.
		ArchivementManager.Singleton.Save();
	}

	public void UploadArchivementData()
	{
		Hashtable archive = new Hashtable();
		foreach (var kv in ArchivementManager.Singleton.m_archivementMap)
		{
			archive[kv.Key] = kv.Value;
		}
		JsonObject obj = new JsonObject();
		obj.Put("user", m_user);
		// The table is sent as a JSON string inside the object, and the answer is ignored.
		obj.Put("archive", JSON.JsonEncode(archive));
		execute("upload_archive", obj, ht => { });
	}

	public void checkCheat(Action<bool> callback)
	{
		DataManager dm = DataManager.Instance;
		dm.m_checkCheatLock = true;
		JsonObject obj = new JsonObject();
		obj.Put("user", LoginManager.Instance.UserName);
		obj.Put("data", JSON.JsonEncode(dm.m_checkCheatDict));
		execute("check_cheat", obj, ht =>
		{
			if (isOk(ht))
			{
				dm.IsCheatUser = (bool)ht["cheat"];
				dm.clearCheckCheat();
			}
			else
			{
				dm.m_checkCheatLock = false;
			}
			if (callback != null)
			{
				// After a failed answer, the callback gets the IsCheatUser value from before the
				// call.
				callback(dm.IsCheatUser);
			}
		});
	}
}
