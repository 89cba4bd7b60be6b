// The start: a console program that plays the host's part for the game (what the Unity player does on a device).
// It registers the scene builders, loads the first scene, runs the frame loop and reads one command a line
// from standard input (see README.md). It holds no game logic.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace Start
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
			CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
			Scenes.RegisterAll();
			string first = args.Length > 0 ? args[0] : Scenes.StartSceneName;
			Console.WriteLine("[Start] data folder: " + EngineHost.DataPath + ", server: " + EngineHost.ServerAddress);
			EngineHost.LoadScene(first);
			var host = new CommandHost(Console.Out);
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				if (!host.Run(line))
				{
					return 0;
				}
			}
			host.Run("quit");
			return 0;
		}
	}

	/// <summary>
	/// The typed commands of DESIGN.md, each turned into what the device would do.
	/// </summary>
	public class CommandHost
	{
		private readonly TextWriter output;

		public CommandHost(TextWriter output)
		{
			this.output = output;
		}

		/// <summary>
		/// Runs one command line; false once the program should end.
		/// </summary>
		public bool Run(string line)
		{
			string[] words = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#"))
			{
				return true;
			}
			output.WriteLine("> " + line.Trim());
			switch (words[0])
			{
			case "frames":
				Frames(words.Length > 1 ? int.Parse(words[1]) : 1);
				break;
			case "wait":
				Wait();
				break;
			case "click":
				Click(Arg(words, 1));
				break;
			case "send":
				Send(Arg(words, 1), Arg(words, 2), words.Length > 3 ? string.Join(" ", words, 3, words.Length - 3) : null);
				break;
			case "down":
			case "move":
				Input.SetMousePosition(new Vector3(float.Parse(Arg(words, 1)), float.Parse(Arg(words, 2)), 0));
				Input.SetMouseButton(true);
				Frames(1);
				break;
			case "up":
				Input.SetMouseButton(false);
				Frames(1);
				break;
			case "key":
				Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), Arg(words, 1), true));
				Frames(1);
				break;
			case "show":
				Show.Print(output, words.Length > 1 ? words[1] : null);
				break;
			case "pause":
				EngineHost.ApplicationPause(true);
				break;
			case "resume":
				EngineHost.ApplicationPause(false);
				Frames(1);
				break;
			case "seed":
				UnityEngine.Random.seed = int.Parse(Arg(words, 1));
				break;
			case "quit":
				EngineHost.ApplicationQuit();
				output.WriteLine("[Start] quit");
				return false;
			default:
				output.WriteLine("[Start] unknown command: " + words[0]);
				break;
			}
			if (EngineHost.QuitRequested)
			{
				EngineHost.ApplicationQuit();
				output.WriteLine("[Start] the game quit");
				return false;
			}
			return true;
		}

		private static string Arg(string[] words, int i)
		{
			if (words.Length <= i)
			{
				throw new ArgumentException("missing argument " + i + " of " + words[0]);
			}
			return words[i];
		}

		public void Frames(int n)
		{
			for (int i = 0; i < n && !EngineHost.QuitRequested; i++)
			{
				EngineHost.Frame();
			}
		}

		/// <summary>
		/// Runs frames until nothing has been loading or in flight for two simulated seconds (fades end), bounded.
		/// </summary>
		public void Wait()
		{
			int idle = 0;
			for (int i = 0; i < 3000 && idle < 60 && !EngineHost.QuitRequested; i++)
			{
				EngineHost.Frame();
				idle = EngineHost.Busy ? 0 : idle + 1;
			}
		}

		/// <summary>
		/// An on-screen tap at the named active object's screen position: as the UI kit does, the nearest enabled
		/// collider under that point gets OnClick, first through the main (UI) camera, which lies over the others, then
		/// through the camera that shows the object. A cover in front of the object takes the tap; with no collider
		/// under the point, nothing is tapped.
		/// </summary>
		public void Click(string name)
		{
			GameObject go = GameObject.Find(name);
			if (go == null)
			{
				output.WriteLine("[Start] no active object named " + name);
				return;
			}
			Camera camera = Kit.CameraOf(go);
			Vector3 point = camera.WorldToScreenPoint(go.transform.position);
			string at = name + " " + Show.Pixels(point);
			RaycastHit hit = default(RaycastHit);
			bool onTop = camera != Camera.main && Physics.Raycast(Camera.main.ScreenPointToRay(point), out hit);
			if (!onTop && !Physics.Raycast(camera.ScreenPointToRay(point), out hit))
			{
				output.WriteLine("[Start] nothing to tap at " + at);
				return;
			}
			if (hit.collider.gameObject != go)
			{
				output.WriteLine("[Start] the tap at " + at + " lands on " + hit.collider.gameObject.name);
			}
			hit.collider.gameObject.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
			Frames(1);
		}

		/// <summary>
		/// What a button wired in the scene would do: SendMessage to the named object.
		/// </summary>
		public void Send(string name, string method, string arg)
		{
			GameObject go = GameObject.Find(name);
			if (go == null)
			{
				output.WriteLine("[Start] no active object named " + name);
				return;
			}
			if (arg == null)
			{
				go.SendMessage(method);
			}
			else
			{
				go.SendMessage(method, arg);
			}
			Frames(1);
		}
	}
}
