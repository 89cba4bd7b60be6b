// Stand-in for the game's REST server: the console entry point. Starts GameServer on 127.0.0.1
// (--port N, default 8089; --data PATH, default server-data.json next to the program) and runs until
// Ctrl+C or SIGTERM, or until piped-in standard input ends (a terminal is not read, so a background job
// is not stopped by it, and a stdin of /dev/null does not count as an end).
using System;
using System.IO;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;

namespace Stubs.Server
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int port = 8089;
			string dataFile = null;
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == "--port" && i + 1 < args.Length && int.TryParse(args[i + 1], out port) && port >= 0 && port <= 65535)
				{
					i++;
				}
				else if (args[i] == "--data" && i + 1 < args.Length)
				{
					dataFile = args[++i];
				}
				else
				{
					Console.Error.WriteLine("usage: Server [--port N] [--data PATH]");
					return 2;
				}
			}

			GameServer server;
			try
			{
				server = GameServer.Start(port, dataFile);
			}
			catch (Exception e) when (e is SocketException || e is IOException || e is System.Text.Json.JsonException)
			{
				Console.Error.WriteLine("server: cannot start: " + e.Message);
				return 1;
			}

			using (server)
			using (ManualResetEventSlim stop = new ManualResetEventSlim())
			{
				Console.CancelKeyPress += (sender, e) =>
				{
					e.Cancel = true;
					stop.Set();
				};
				using (PosixSignalRegistration.Create(PosixSignal.SIGTERM, context =>
				{
					context.Cancel = true;
					stop.Set();
				}))
				{
					if (Console.IsInputRedirected && !StdinIsNull())
					{
						Thread reader = new Thread(() =>
						{
							try
							{
								while (Console.In.ReadLine() != null)
								{
								}
							}
							catch (IOException)
							{
							}
							stop.Set();
						});
						reader.IsBackground = true;
						reader.Start();
					}
					Console.WriteLine("server: listening on http://127.0.0.1:" + server.Port + "/ with data " + server.DataFile);
					stop.Wait();
				}
			}
			Console.WriteLine("server: stopped");
			return 0;
		}

		/// <summary>
		/// True when standard input is /dev/null, where it would end at once.
		/// </summary>
		private static bool StdinIsNull()
		{
			try
			{
				FileSystemInfo target = new FileInfo("/proc/self/fd/0").ResolveLinkTarget(false);
				return target != null && target.FullName == "/dev/null";
			}
			catch (Exception)
			{
				return false;
			}
		}
	}
}
