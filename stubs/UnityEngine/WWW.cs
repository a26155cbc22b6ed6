// Stand-in for Unity's WWW (UnityEngine): real HTTP through System.Net.Http.HttpClient, which honours http_proxy /
// HttpClient.DefaultProxy. The request runs on a background task; results are published (isDone flips) on the main
// thread by PollAll, which Host.Frame() calls once a frame. A coroutine that yields a WWW resumes once isDone.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static HttpClient client;
		static IWebProxy clientProxy;
		static readonly List<WWW> live = new List<WWW>();

		readonly CancellationTokenSource cts = new CancellationTokenSource();
		volatile bool finished;
		string pendingError;
		byte[] pendingBytes;

		bool done;
		string mError;
		byte[] mBytes = new byte[0];

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			lock (live)
			{
				live.Add(this);
			}
			HttpClient http = Client();
			CancellationToken token = cts.Token;
			Task.Run(async () =>
			{
				try
				{
					using (HttpRequestMessage req = Request(url, postData, headers))
					using (HttpResponseMessage resp = await http.SendAsync(req, token))
					{
						pendingBytes = await resp.Content.ReadAsByteArrayAsync(token);
						if (!resp.IsSuccessStatusCode)
						{
							pendingError = (int)resp.StatusCode + " " + resp.ReasonPhrase;
						}
					}
				}
				catch (Exception e)
				{
					pendingError = e.Message;
				}
				finished = true;
			});
		}

		static HttpRequestMessage Request(string url, byte[] postData, Dictionary<string, string> headers)
		{
			HttpRequestMessage req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
			if (postData != null)
			{
				req.Content = new ByteArrayContent(postData);
				req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
			}
			if (headers != null)
			{
				foreach (KeyValuePair<string, string> h in headers)
				{
					if (req.Content != null && h.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
					{
						req.Content.Headers.Remove(h.Key);
						req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
					}
					else
					{
						req.Headers.TryAddWithoutValidation(h.Key, h.Value);
					}
				}
			}
			return req;
		}

		// One client; made anew only when HttpClient.DefaultProxy has been replaced (tests point it at a stand-in server).
		static HttpClient Client()
		{
			lock (live)
			{
				IWebProxy proxy = HttpClient.DefaultProxy;
				if (client == null || !ReferenceEquals(proxy, clientProxy))
				{
					client = new HttpClient(new HttpClientHandler { Proxy = proxy, UseProxy = true });
					clientProxy = proxy;
				}
				return client;
			}
		}

		public bool isDone { get { return done; } }
		public string error { get { return mError; } }

		public string text
		{
			get
			{
				string s = Encoding.UTF8.GetString(mBytes);
				return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
			}
		}

		public void Dispose()
		{
			lock (live)
			{
				live.Remove(this);
			}
			cts.Cancel();
		}

		// Main thread, once a frame: publishes every finished request.
		internal static void PollAll()
		{
			List<WWW> ready = new List<WWW>();
			lock (live)
			{
				for (int i = live.Count - 1; i >= 0; i--)
				{
					if (live[i].finished)
					{
						ready.Add(live[i]);
						live.RemoveAt(i);
					}
				}
			}
			for (int i = ready.Count - 1; i >= 0; i--)
			{
				WWW w = ready[i];
				w.mBytes = w.pendingBytes ?? new byte[0];
				w.mError = w.pendingError;
				w.done = true;
			}
		}
	}
}
