// Stands in for Unity's WWW: a real HTTP GET; GAME_HOSTS ("host=127.0.0.1:port,...") sends listed hosts to a local address, as a hosts file would.
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient();
		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		readonly Task<(byte[], string)> request;
		byte[] _bytes;
		string _error;
		bool finished;

		public WWW(string url) { request = Get(Map(url)); }

		static string Map(string url)
		{
			var uri = new Uri(url);
			foreach (string entry in (Environment.GetEnvironmentVariable("GAME_HOSTS") ?? "").Split(',')) {
				string[] kv = entry.Split('=');
				if (kv.Length == 2 && kv[0].Trim() == uri.Host) return "http://" + kv[1].Trim() + uri.PathAndQuery;
			}
			return url;
		}

		async Task<(byte[], string)> Get(string url)
		{
			try {
				using (HttpResponseMessage r = await client.GetAsync(url, cancel.Token)) {
					byte[] body = await r.Content.ReadAsByteArrayAsync();
					int code = (int)r.StatusCode;
					return (body, code >= 400 ? code + " " + r.ReasonPhrase : null);
				}
			} catch (Exception e) {
				return (new byte[0], e.Message);
			}
		}

		// Waits (up to 30 s real time) for the answer, so what the game sees does not depend on timing.
		internal void Wait()
		{
			if (finished) return;
			finished = true;
			if (request.Wait(30000)) (_bytes, _error) = request.Result;
			else {
				cancel.Cancel();
				(_bytes, _error) = (new byte[0], "Request timeout");
			}
		}

		public bool isDone { get { Wait(); return true; } }
		public byte[] bytes { get { Wait(); return _bytes; } }
		public string text { get { Wait(); return Encoding.UTF8.GetString(_bytes); } }
		public string error { get { Wait(); return _error; } }

		public void Dispose() { cancel.Cancel(); }

		// Form-style escaping: a space becomes '+', other reserved characters %XX.
		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
	}
}
