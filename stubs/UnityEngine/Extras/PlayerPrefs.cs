// Stand-in for Unity's UnityEngine.PlayerPrefs: int values kept in one JSON file,
// PlayerPrefs.json in EngineHost.DataPath. The file is rewritten on every set (so a later process sees
// the values at once) and read again whenever the data folder changes.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		private const string FileName = "PlayerPrefs.json";

		private static Dictionary<string, object> values;
		private static string loadedPath;
		private static readonly object gate = new object();

		public static bool HasKey(string key)
		{
			lock (gate)
			{
				return Values().ContainsKey(key);
			}
		}

		public static int GetInt(string key)
		{
			return GetInt(key, 0);
		}

		public static int GetInt(string key, int defaultValue)
		{
			lock (gate)
			{
				object value;
				return Values().TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
			}
		}

		public static void SetInt(string key, int value)
		{
			Set(key, value);
		}

		public static void Save()
		{
			lock (gate)
			{
				Write();
			}
		}

		private static void Set(string key, object value)
		{
			lock (gate)
			{
				Values()[key] = value;
				Write();
			}
		}

		private static string FilePath()
		{
			return Path.Combine(EngineHost.DataPath, FileName);
		}

		// The values of the current data folder, read from its file on first use.
		private static Dictionary<string, object> Values()
		{
			string path = FilePath();
			if (values != null && path == loadedPath)
			{
				return values;
			}
			values = new Dictionary<string, object>();
			loadedPath = path;
			if (File.Exists(path))
			{
				JObject root = null;
				try
				{
					root = JObject.Parse(File.ReadAllText(path));
				}
				catch (JsonException)
				{
					Debug.LogError("PlayerPrefs: cannot read " + path + "; starting empty");
				}
				if (root != null)
				{
					foreach (KeyValuePair<string, JToken> pair in root)
					{
						if (pair.Value.Type == JTokenType.Integer)
						{
							values[pair.Key] = (int)(long)pair.Value;
						}
						else if (pair.Value.Type == JTokenType.String)
						{
							values[pair.Key] = (string)pair.Value;
						}
					}
				}
			}
			return values;
		}

		private static void Write()
		{
			string path = FilePath();
			Dictionary<string, object> current = Values();
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			string temp = path + ".tmp";
			File.WriteAllText(temp, JsonConvert.SerializeObject(current, Formatting.Indented));
			File.Move(temp, path, true);
		}
	}
}
