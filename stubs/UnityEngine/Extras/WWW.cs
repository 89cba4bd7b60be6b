// Stand-in for Unity's UnityEngine.WWW and UnityEngine.WWWForm: real HTTP through System.Net.Http.
// Every request goes through the HTTP proxy EngineHost.ServerAddress (the server stand-in), so the
// addresses written in the game's code are never contacted themselves. A WWW without a form sends GET,
// one with a form sends POST application/x-www-form-urlencoded. The request task is registered with
// EngineHost.TrackRequest, so the next frame starts only after the reply (or the failure) has arrived, and
// the WWW counts as done from that frame on. Failures (HTTP status >= 400, refused connection, 10 s
// timeout) set error and never throw.
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value)
		{
			fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
		}
	}

	public sealed class WWW
	{
		private static HttpClient client;
		private static string clientProxy;
		private static readonly object gate = new object();

		private readonly string requestUrl;
		private readonly int startFrame;
		private volatile bool done;
		private string errorText;
		private byte[] body = new byte[0];
		private Texture2D loadedTexture;

		public WWW(string url) : this(url, null)
		{
		}

		public WWW(string url, WWWForm form)
		{
			requestUrl = url;
			startFrame = EngineHost.frameCount;
			EngineHost.TrackRequest(Send(url, form));
		}

		public string url
		{
			get { return requestUrl; }
		}

		/// <summary>
		/// True from the first frame after the reply arrived (never in the frame that made the request), so the
		/// frame a reply shows up in does not depend on the network's speed.
		/// </summary>
		public bool isDone
		{
			get { return done && EngineHost.frameCount > startFrame; }
		}

		/// <summary>Null on success; the HTTP status ("404 Not Found") or the failure's message otherwise.</summary>
		public string error
		{
			get { return isDone ? errorText : null; }
		}

		public byte[] bytes
		{
			get { return isDone ? body : new byte[0]; }
		}

		public string text
		{
			get { return isDone ? Encoding.UTF8.GetString(body) : ""; }
		}

		public Texture2D texture
		{
			get
			{
				if (loadedTexture == null && isDone)
				{
					loadedTexture = Texture2D.FromBytes(body);
				}
				return loadedTexture ?? new Texture2D(8, 8);
			}
		}

		private static HttpClient Client()
		{
			lock (gate)
			{
				string proxy = EngineHost.ServerAddress;
				if (client == null || clientProxy != proxy)
				{
					HttpClientHandler handler = new HttpClientHandler
					{
						Proxy = new WebProxy(proxy) { BypassProxyOnLocal = false },
						UseProxy = true,
					};
					client = new HttpClient(handler) { Timeout = System.TimeSpan.FromSeconds(10) };
					clientProxy = proxy;
				}
				return client;
			}
		}

		private async Task Send(string target, WWWForm form)
		{
			try
			{
				HttpClient http = Client();
				HttpResponseMessage response;
				if (form == null)
				{
					response = await http.GetAsync(target).ConfigureAwait(false);
				}
				else
				{
					response = await http.PostAsync(target, new FormUrlEncodedContent(form.fields)).ConfigureAwait(false);
				}
				using (response)
				{
					body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					if (!response.IsSuccessStatusCode)
					{
						errorText = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
			}
			catch (System.Exception e)
			{
				errorText = string.IsNullOrEmpty(e.Message) ? e.GetType().Name : e.Message;
			}
			done = true;
		}
	}
}
