/*
 * Launches Start.dll under dotnet as a child process, with a data folder and server address passed
 * in its environment, pipes the whole command script to its input, and returns its output followed
 * by its error text. NewDataDir gives each run a unique temp folder, so runs share saved state
 * only when a caller passes the same folder.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace Tests
{
	/// <summary>
	/// Runs the start program as a person would, with commands piped in, on its own data folder.
	/// </summary>
	public static class StartRunner
	{
		public static string NewDataDir()
		{
			string dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			return dir;
		}

		public static string Run(string commands, string dataDir = null, string server = "http://127.0.0.1:1", string scene = null)
		{
			var info = new ProcessStartInfo("dotnet")
			{
				RedirectStandardInput = true,
				RedirectStandardOutput = true,
				RedirectStandardError = true,
				UseShellExecute = false,
			};
			info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Start.dll"));
			if (scene != null)
			{
				info.ArgumentList.Add(scene);
			}
			info.Environment["GAME_DATA_DIR"] = dataDir ?? NewDataDir();
			info.Environment["GAME_SERVER"] = server;
			using Process process = Process.Start(info);
			// Error text is read in the background before input is written, so the child cannot
			// stall on a full error pipe while output is read.
			var error = process.StandardError.ReadToEndAsync();
			// Carriage returns are stripped so each command ends in a bare newline.
			process.StandardInput.Write(commands.Replace("\r", ""));
			process.StandardInput.Close();
			string output = process.StandardOutput.ReadToEnd();
			// The child gets 120000 ms (two minutes) to exit; on timeout it is killed and the
			// output read so far becomes the exception message.
			if (!process.WaitForExit(120000))
			{
				process.Kill();
				throw new TimeoutException(output);
			}
			return output + error.Result;
		}
	}
}
