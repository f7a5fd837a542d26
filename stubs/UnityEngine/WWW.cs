// Stand-in for the engine's web request (UnityEngine): a real HTTP POST of the form, urlencoded.
// The request runs to its end in the constructor; a coroutine that yields it goes on next frame.
using System.Collections.Generic;
using System.Net.Http;

namespace UnityEngine
{
	public class WWWForm
	{
		internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value)
		{
			fields.Add(new KeyValuePair<string, string>(fieldName, value));
		}

		public void AddField(string fieldName, int i)
		{
			AddField(fieldName, i.ToString());
		}
	}

	public class WWW
	{
		static HttpClient g_Client = new HttpClient();

		/// <summary>
		/// null on success; else the status, or why the request failed.
		/// </summary>
		public string error { get; private set; }

		public WWW(string url, WWWForm form)
		{
			try {
				using (HttpResponseMessage response = g_Client.Send(new HttpRequestMessage(HttpMethod.Post, url) { Content = new FormUrlEncodedContent(form.fields) })) {
					if (!response.IsSuccessStatusCode)
						error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			} catch (HttpRequestException e) {
				error = e.Message;
			}
		}
	}
}
