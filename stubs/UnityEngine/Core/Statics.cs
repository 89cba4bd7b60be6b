// Stand-in for Unity's static engine services: UnityEngine.Application (+ AsyncOperation, RuntimePlatform),
// Time, Input (+ KeyCode), Random, Debug, Screen and SleepTimeout. Time and input advance only through
// EngineHost.Frame and the host's input setters, so runs repeat.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
	}

	public static class Application
	{
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static string loadedLevelName { get { return EngineHost.loadedLevelName; } }
		public static string persistentDataPath { get { return EngineHost.DataPath; } }

		/// <summary>
		/// The scene is built at the start of a frame once allowSceneActivation is true.
		/// </summary>
		public static AsyncOperation LoadLevelAsync(string levelName)
		{
			return EngineHost.QueueLoad(levelName);
		}

		public static void OpenURL(string url)
		{
			Console.WriteLine("[Application] OpenURL " + url);
		}

		public static void Quit()
		{
			Console.WriteLine("[Application] Quit");
			EngineHost.QuitRequested = true;
		}
	}

	public class AsyncOperation
	{
		internal string levelName;
		internal bool done;

		public bool allowSceneActivation { get; set; } = true;

		public bool isDone
		{
			get { return done; }
		}

		/// <summary>0.9 while waiting for activation (as Unity reports), 1 when done.</summary>
		public float progress
		{
			get { return done ? 1f : 0.9f; }
		}
	}

	public static class Time
	{
		static float scale = 1f;
		static float fixedDelta = 0.02f;
		internal static float timeValue;
		internal static float realtimeValue;

		public static float deltaTime { get { return EngineHost.FrameDelta * scale; } }
		public static float smoothDeltaTime { get { return EngineHost.FrameDelta * scale; } }
		public static float unscaledDeltaTime { get { return EngineHost.FrameDelta; } }
		public static float time { get { return timeValue; } }
		public static float realtimeSinceStartup { get { return realtimeValue; } }
		public static int frameCount { get { return EngineHost.frameCount; } }

		public static float fixedDeltaTime
		{
			get { return fixedDelta; }
			set { fixedDelta = value; }
		}

		public static float timeScale
		{
			get { return scale; }
			set { scale = value < 0f ? 0f : value; }
		}
	}

	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		Home = 278,
		Menu = 319,
		Mouse0 = 323, Mouse1 = 324, Mouse2 = 325,
	}

	/// <summary>
	/// Mouse-emulated touch and keys, fed by the host between frames. Down/up edges last for the next frame.
	/// </summary>
	public static class Input
	{
		static bool mouseHeld;
		static bool mouseDownEdge;
		static bool mouseUpEdge;
		static Vector3 mousePositionValue;
		static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get { return mousePositionValue; } }

		public static bool GetMouseButton(int button)
		{
			return button == 0 && mouseHeld;
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && mouseDownEdge;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button == 0 && mouseUpEdge;
		}

		public static bool GetKey(KeyCode key)
		{
			return keysDown.Contains(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return keysDown.Contains(key);
		}

		// ---- host side ----

		public static void SetMousePosition(Vector3 position)
		{
			mousePositionValue = position;
		}

		/// <summary>Presses (true) or releases (false) the left button; the edge shows in the next frame.</summary>
		public static void SetMouseButton(bool down)
		{
			if (down && !mouseHeld)
			{
				mouseDownEdge = true;
			}
			if (!down && mouseHeld)
			{
				mouseUpEdge = true;
			}
			mouseHeld = down;
		}

		/// <summary>The key is down (GetKey and GetKeyDown) for the next frame only.</summary>
		public static void PressKey(KeyCode key)
		{
			keysDown.Add(key);
		}

		// Called by EngineHost at the end of each frame.
		internal static void EndFrame()
		{
			mouseDownEdge = false;
			mouseUpEdge = false;
			keysDown.Clear();
		}
	}

	/// <summary>
	/// Deterministic random numbers (System.Random seeded with `seed`, 0 by default).
	/// </summary>
	public static class Random
	{
		static int seedValue;
		static System.Random rng = new System.Random(0);

		public static int seed
		{
			get { return seedValue; }
			set
			{
				seedValue = value;
				rng = new System.Random(value);
			}
		}

		/// <summary>max is exclusive; returns min when max &lt;= min.</summary>
		public static int Range(int min, int max)
		{
			return max <= min ? min : rng.Next(min, max);
		}

		/// <summary>Both ends inclusive.</summary>
		public static float Range(float min, float max)
		{
			return min + (float)rng.NextDouble() * (max - min);
		}

		public static float value
		{
			get { return (float)rng.NextDouble(); }
		}
	}

	public static class Debug
	{
		public static bool isDebugBuild { get { return false; } }

		public static void Log(object message)
		{
			Console.WriteLine("[Log] " + message);
		}

		public static void Log(object message, Object context)
		{
			Log(message);
		}

		public static void LogWarning(object message)
		{
			Console.WriteLine("[Warning] " + message);
		}

		public static void LogWarning(object message, Object context)
		{
			LogWarning(message);
		}

		public static void LogError(object message)
		{
			Console.WriteLine("[Error] " + message);
		}

		public static void LogError(object message, Object context)
		{
			LogError(message);
		}

		public static void LogException(Exception exception)
		{
			LogError(exception.GetType().Name + ": " + exception.Message);
		}
	}

	public static class Screen
	{
		public static int width { get { return 640; } }
		public static int height { get { return 960; } }
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}
}
