// Stand-in for the game's analytics server: a loopback HTTP listener on a free port that answers
// 200 and records and prints each POST's path and form fields.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Web;

public class AnalyticsCollector : IDisposable
{
	public class Post
	{
		public string path;
		public NameValueCollection fields;
	}

	public string url { get; private set; }
	public List<Post> received = new List<Post>();
	HttpListener m_Listener = new HttpListener();

	public AnalyticsCollector()
	{
		url = "http://127.0.0.1:" + freePort() + "/";
		m_Listener.Prefixes.Add(url);
		m_Listener.Start();
		Task.Run(serve);
	}

	/// <summary>
	/// A loopback port nothing listens on.
	/// </summary>
	public static int freePort()
	{
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}

	async Task serve()
	{
		while (m_Listener.IsListening) {
			HttpListenerContext context;
			try {
				context = await m_Listener.GetContextAsync();
			} catch (Exception) {
				return;
			}
			string body = new StreamReader(context.Request.InputStream).ReadToEnd();
			var post = new Post { path = context.Request.Url.AbsolutePath, fields = HttpUtility.ParseQueryString(body) };
			Console.WriteLine("collector: POST " + post.path);
			foreach (string key in post.fields)
				Console.WriteLine("  " + key + "=" + post.fields[key]);
			lock (received)
				received.Add(post);
			context.Response.StatusCode = 200;
			context.Response.Close();
		}
	}

	public void Dispose()
	{
		m_Listener.Close();
	}
}
