// Stand-in for the game's REST server: a tiny HTTP/1.1 server on 127.0.0.1. The game's WWW sends
// every request through it as an HTTP proxy, so request targets come in absolute form
// ("POST http://203.0.113.10:8080/<app path>/rest/user/updateUserStatus HTTP/1.1") or origin form;
// either way the server routes by the path's tail and never connects anywhere itself.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace Stubs.Server
{
	/// <summary>
	/// A request the server received, as it was recorded.
	/// </summary>
	public sealed class ServerRequest
	{
		public string Method { get; internal set; }
		/// <summary>
		/// The request target as sent (absolute URL or path).
		/// </summary>
		public string Target { get; internal set; }
		/// <summary>
		/// The endpoint it was routed to, e.g. "user/updateUserStatus" or "more/More.txt"; null when none.
		/// </summary>
		public string Endpoint { get; internal set; }
		/// <summary>
		/// Form fields of the body (and of the query string).
		/// </summary>
		public IReadOnlyDictionary<string, string> Form { get; internal set; }
		public int Status { get; internal set; }
		public string ReplyBody { get; internal set; }
	}

	/// <summary>
	/// The running server. Start it, read Port, Stop (or Dispose) it.
	/// </summary>
	public sealed class GameServer : IDisposable
	{
		private const int MaxHeaderBytes = 64 * 1024;
		private const int MaxBodyBytes = 1024 * 1024;

		private readonly TcpListener listener;
		private readonly Endpoints endpoints;
		private readonly TextWriter log;
		private readonly List<ServerRequest> requests = new List<ServerRequest>();
		private readonly HashSet<TcpClient> clients = new HashSet<TcpClient>();
		private readonly Task acceptLoop;
		private int stopped;

		/// <summary>
		/// The bound port on 127.0.0.1.
		/// </summary>
		public int Port { get; private set; }

		/// <summary>
		/// The data file read at start.
		/// </summary>
		public string DataFile { get; private set; }

		/// <summary>
		/// The data file used when none is named: server-data.json next to the program.
		/// </summary>
		public static string DefaultDataFile
		{
			get { return Path.Combine(AppContext.BaseDirectory, "server-data.json"); }
		}

		/// <summary>
		/// Every request received so far, oldest first (a copy).
		/// </summary>
		public ServerRequest[] Requests
		{
			get
			{
				lock (requests)
				{
					return requests.ToArray();
				}
			}
		}

		/// <summary>
		/// Starts listening on 127.0.0.1:port (0 = any free port). dataFile null means DefaultDataFile;
		/// clock null means the machine's local time; log null means the console.
		/// </summary>
		public static GameServer Start(int port, string dataFile = null, Func<DateTime> clock = null, TextWriter log = null)
		{
			return new GameServer(port, dataFile ?? DefaultDataFile, clock ?? (() => DateTime.Now), log ?? Console.Out);
		}

		private GameServer(int port, string dataFile, Func<DateTime> clock, TextWriter log)
		{
			DataFile = Path.GetFullPath(dataFile);
			this.log = log;
			endpoints = new Endpoints(LoadData(DataFile), clock);
			listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			Port = ((IPEndPoint)listener.LocalEndpoint).Port;
			acceptLoop = Task.Run(AcceptLoop);
		}

		private static ServerData LoadData(string path)
		{
			JsonSerializerOptions options = new JsonSerializerOptions
			{
				IncludeFields = true,
				ReadCommentHandling = JsonCommentHandling.Skip,
				AllowTrailingCommas = true,
			};
			return JsonSerializer.Deserialize<ServerData>(File.ReadAllText(path), options) ?? new ServerData();
		}

		public void Stop()
		{
			if (Interlocked.Exchange(ref stopped, 1) != 0)
			{
				return;
			}
			listener.Stop();
			lock (clients)
			{
				foreach (TcpClient client in clients)
				{
					client.Close();
				}
			}
			try
			{
				acceptLoop.Wait(TimeSpan.FromSeconds(5));
			}
			catch (AggregateException)
			{
			}
		}

		public void Dispose()
		{
			Stop();
		}

		private async Task AcceptLoop()
		{
			while (Volatile.Read(ref stopped) == 0)
			{
				TcpClient client;
				try
				{
					client = await listener.AcceptTcpClientAsync().ConfigureAwait(false);
				}
				catch (Exception) when (Volatile.Read(ref stopped) != 0)
				{
					return;
				}
				catch (SocketException)
				{
					continue;
				}
				lock (clients)
				{
					clients.Add(client);
				}
				_ = Task.Run(() => Serve(client));
			}
		}

		/// <summary>
		/// Answers the requests of one connection (kept alive unless the client closes it).
		/// </summary>
		private async Task Serve(TcpClient client)
		{
			try
			{
				NetworkStream stream = client.GetStream();
				RequestReader reader = new RequestReader(stream);
				while (true)
				{
					ParsedRequest request = await reader.ReadAsync().ConfigureAwait(false);
					if (request == null)
					{
						return;
					}
					Reply reply;
					if (request.Error != null)
					{
						reply = new Reply { Status = request.ErrorStatus, ContentType = "text/plain; charset=utf-8", Body = request.Error, Summary = request.Error };
						Log(request.Method + " " + request.Target);
						Log("  -> " + reply.Status + " " + reply.Summary);
					}
					else
					{
						reply = Answer(request);
					}
					bool keepAlive = request.Error == null && request.KeepAlive;
					await Write(stream, reply, keepAlive).ConfigureAwait(false);
					if (!keepAlive)
					{
						return;
					}
				}
			}
			catch (IOException)
			{
			}
			catch (ObjectDisposedException)
			{
			}
			catch (SocketException)
			{
			}
			finally
			{
				lock (clients)
				{
					clients.Remove(client);
				}
				client.Close();
			}
		}

		private Reply Answer(ParsedRequest request)
		{
			string target = request.Target;
			string path = target;
			string query = string.Empty;
			if (target.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || target.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
			{
				Uri uri;
				if (Uri.TryCreate(target, UriKind.Absolute, out uri))
				{
					path = uri.AbsolutePath;
					query = uri.Query;
				}
			}
			else
			{
				int mark = target.IndexOf('?');
				if (mark >= 0)
				{
					path = target.Substring(0, mark);
					query = target.Substring(mark);
				}
			}

			Dictionary<string, string> form = new Dictionary<string, string>(StringComparer.Ordinal);
			DecodeForm(query.TrimStart('?'), form);
			string contentType;
			request.Headers.TryGetValue("content-type", out contentType);
			if (request.Body.Length > 0)
			{
				if (contentType == null || contentType.StartsWith("application/x-www-form-urlencoded", StringComparison.OrdinalIgnoreCase))
				{
					DecodeForm(Encoding.UTF8.GetString(request.Body), form);
				}
			}

			string endpoint = endpoints.Match(path);
			Reply reply;
			if (endpoint == null)
			{
				reply = new Reply { Status = 404, ContentType = "text/plain; charset=utf-8", Body = "not found", Summary = "no such endpoint" };
			}
			else if (request.Method != "POST" && request.Method != "GET")
			{
				reply = new Reply { Status = 405, ContentType = "text/plain; charset=utf-8", Body = "method not allowed", Summary = "method not allowed" };
			}
			else
			{
				reply = endpoints.Handle(endpoint, form);
			}

			StringBuilder line = new StringBuilder(request.Method + " " + target);
			foreach (KeyValuePair<string, string> field in form)
			{
				line.Append(' ').Append(field.Key).Append('=').Append(field.Value);
			}
			Log(line.ToString());
			Log("  -> " + reply.Status + " " + reply.Summary);

			lock (requests)
			{
				requests.Add(new ServerRequest
				{
					Method = request.Method,
					Target = target,
					Endpoint = endpoint,
					Form = form,
					Status = reply.Status,
					ReplyBody = reply.Body,
				});
			}
			return reply;
		}

		private static void DecodeForm(string text, Dictionary<string, string> form)
		{
			if (string.IsNullOrEmpty(text))
			{
				return;
			}
			foreach (string pair in text.Split('&'))
			{
				if (pair.Length == 0)
				{
					continue;
				}
				int equals = pair.IndexOf('=');
				string key = equals < 0 ? pair : pair.Substring(0, equals);
				string value = equals < 0 ? string.Empty : pair.Substring(equals + 1);
				form[Unescape(key)] = Unescape(value);
			}
		}

		private static string Unescape(string text)
		{
			return Uri.UnescapeDataString(text.Replace('+', ' '));
		}

		private async Task Write(NetworkStream stream, Reply reply, bool keepAlive)
		{
			byte[] body = Encoding.UTF8.GetBytes(reply.Body);
			string head = "HTTP/1.1 " + reply.Status + " " + Reason(reply.Status) + "\r\n"
				+ "Content-Type: " + reply.ContentType + "\r\n"
				+ "Content-Length: " + body.Length.ToString(CultureInfo.InvariantCulture) + "\r\n"
				+ "Connection: " + (keepAlive ? "keep-alive" : "close") + "\r\n"
				+ "\r\n";
			byte[] headBytes = Encoding.ASCII.GetBytes(head);
			byte[] all = new byte[headBytes.Length + body.Length];
			Buffer.BlockCopy(headBytes, 0, all, 0, headBytes.Length);
			Buffer.BlockCopy(body, 0, all, headBytes.Length, body.Length);
			await stream.WriteAsync(all, 0, all.Length).ConfigureAwait(false);
			await stream.FlushAsync().ConfigureAwait(false);
		}

		private static string Reason(int status)
		{
			switch (status)
			{
				case 200: return "OK";
				case 400: return "Bad Request";
				case 404: return "Not Found";
				case 405: return "Method Not Allowed";
				case 411: return "Length Required";
				case 413: return "Payload Too Large";
				case 431: return "Request Header Fields Too Large";
				case 501: return "Not Implemented";
				default: return "Status";
			}
		}

		private void Log(string line)
		{
			lock (log)
			{
				log.WriteLine(line);
				log.Flush();
			}
		}

		/// <summary>
		/// One request as read off the wire; Error is set when it could not be read.
		/// </summary>
		private sealed class ParsedRequest
		{
			public string Method;
			public string Target;
			public Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			public byte[] Body = new byte[0];
			public bool KeepAlive = true;
			public string Error;
			public int ErrorStatus;
		}

		/// <summary>
		/// Reads requests from a connection: request line, headers, then a Content-Length body.
		/// </summary>
		private sealed class RequestReader
		{
			private readonly NetworkStream stream;
			private byte[] buffer = new byte[8192];
			private int start;
			private int end;

			public RequestReader(NetworkStream stream)
			{
				this.stream = stream;
			}

			/// <summary>
			/// The next request, or null when the connection closed between requests.
			/// </summary>
			public async Task<ParsedRequest> ReadAsync()
			{
				ParsedRequest request = new ParsedRequest();
				int headerBytes = 0;
				string line = await ReadLine().ConfigureAwait(false);
				while (line != null && line.Length == 0)
				{
					line = await ReadLine().ConfigureAwait(false);
				}
				if (line == null)
				{
					return null;
				}
				headerBytes += line.Length;
				string[] parts = line.Split(' ');
				if (parts.Length != 3 || !parts[2].StartsWith("HTTP/1.", StringComparison.Ordinal))
				{
					return Fail(request, 400, "bad request line");
				}
				request.Method = parts[0];
				request.Target = parts[1];
				request.KeepAlive = parts[2] != "HTTP/1.0";

				while (true)
				{
					line = await ReadLine().ConfigureAwait(false);
					if (line == null)
					{
						return null;
					}
					if (line.Length == 0)
					{
						break;
					}
					headerBytes += line.Length;
					if (headerBytes > MaxHeaderBytes)
					{
						return Fail(request, 431, "headers too large");
					}
					int colon = line.IndexOf(':');
					if (colon <= 0)
					{
						return Fail(request, 400, "bad header line");
					}
					string name = line.Substring(0, colon).Trim();
					string value = line.Substring(colon + 1).Trim();
					string previous;
					request.Headers[name] = request.Headers.TryGetValue(name, out previous) ? previous + ", " + value : value;
				}

				string connection;
				if (request.Headers.TryGetValue("Connection", out connection))
				{
					if (connection.IndexOf("close", StringComparison.OrdinalIgnoreCase) >= 0)
					{
						request.KeepAlive = false;
					}
					else if (connection.IndexOf("keep-alive", StringComparison.OrdinalIgnoreCase) >= 0)
					{
						request.KeepAlive = true;
					}
				}

				if (request.Headers.ContainsKey("Transfer-Encoding"))
				{
					return Fail(request, 501, "only Content-Length bodies are read");
				}
				string lengthText;
				int length = 0;
				if (request.Headers.TryGetValue("Content-Length", out lengthText)
					&& (!int.TryParse(lengthText, NumberStyles.None, CultureInfo.InvariantCulture, out length) || length < 0))
				{
					return Fail(request, 400, "bad Content-Length");
				}
				if (length > MaxBodyBytes)
				{
					return Fail(request, 413, "body too large");
				}
				string expect;
				if (length > 0 && request.Headers.TryGetValue("Expect", out expect) && expect.Equals("100-continue", StringComparison.OrdinalIgnoreCase))
				{
					byte[] interim = Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n");
					await stream.WriteAsync(interim, 0, interim.Length).ConfigureAwait(false);
				}
				request.Body = new byte[length];
				int got = 0;
				while (got < length)
				{
					if (start == end && !await Fill().ConfigureAwait(false))
					{
						return null;
					}
					int take = Math.Min(length - got, end - start);
					Buffer.BlockCopy(buffer, start, request.Body, got, take);
					start += take;
					got += take;
				}
				return request;
			}

			private static ParsedRequest Fail(ParsedRequest request, int status, string error)
			{
				request.Error = error;
				request.ErrorStatus = status;
				request.KeepAlive = false;
				if (request.Method == null)
				{
					request.Method = "?";
					request.Target = "?";
				}
				return request;
			}

			/// <summary>
			/// One CRLF- (or LF-) terminated line in Latin-1, or null at the end of the stream.
			/// </summary>
			private async Task<string> ReadLine()
			{
				StringBuilder text = new StringBuilder();
				while (true)
				{
					if (start == end && !await Fill().ConfigureAwait(false))
					{
						return null;
					}
					while (start < end)
					{
						byte b = buffer[start++];
						if (b == (byte)'\n')
						{
							if (text.Length > 0 && text[text.Length - 1] == '\r')
							{
								text.Length--;
							}
							return text.ToString();
						}
						text.Append((char)b);
						if (text.Length > MaxHeaderBytes)
						{
							return text.ToString();
						}
					}
				}
			}

			private async Task<bool> Fill()
			{
				start = 0;
				end = await stream.ReadAsync(buffer, 0, buffer.Length).ConfigureAwait(false);
				if (end <= 0)
				{
					end = 0;
					return false;
				}
				return true;
			}
		}
	}
}
