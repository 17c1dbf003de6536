// Stand-in for the Unity engine (UnityEngine): WWW/WWWForm doing real HTTP through HttpClient.
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> m_fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) => m_fields.Add(new KeyValuePair<string, string>(fieldName, value));
	}

	public class WWW
	{
		static readonly HttpClient s_client = new HttpClient();
		readonly Task<(string text, string error)> m_task;

		public WWW(string url) : this(url, null) { }

		public WWW(string url, WWWForm form) { m_task = Fetch(url, form); }

		static async Task<(string, string)> Fetch(string url, WWWForm form)
		{
			try
			{
				using var response = form == null
					? await s_client.GetAsync(url).ConfigureAwait(false)
					: await s_client.PostAsync(url, new FormUrlEncodedContent(form.m_fields)).ConfigureAwait(false);
				string body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
				return response.IsSuccessStatusCode ? (body, null) : (body, (int)response.StatusCode + " " + response.ReasonPhrase);
			}
			catch (System.Exception e)
			{
				return ("", e.Message);
			}
		}

		public bool isDone => m_task.IsCompleted;
		public string text => isDone ? m_task.Result.text : "";
		public string error => isDone ? m_task.Result.error : null;
	}
}
