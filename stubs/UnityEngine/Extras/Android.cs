// Stand-in for Unity's Android bridge (UnityEngine.AndroidJavaObject, UnityEngine.AndroidJavaClass) and
// UnityEngine.Handheld. There is no Android here: every call is printed ("[Android] CallStatic
// com.x.Y.method(args)") and answers the default value, but getDeviceID, which answers the device's own id
// (made once and kept in the data folder, file device-id). A static field of object type
// (GetStatic<AndroidJavaObject>("currentActivity")) answers an inert object named after the field.
using System.Globalization;
using System.Text;

namespace UnityEngine
{
	public class AndroidJavaObject : System.IDisposable
	{
		internal readonly string className;

		public AndroidJavaObject(string className, params object[] args)
		{
			this.className = className;
			Print("new", className, args);
		}

		// An object handed out by the bridge itself (a static field's value): nothing is printed.
		internal AndroidJavaObject(string className, bool silent)
		{
			this.className = className;
		}

		public void Call(string methodName, params object[] args)
		{
			Print("Call", className + "." + methodName, args);
		}

		public ReturnType Call<ReturnType>(string methodName, params object[] args)
		{
			Print("Call", className + "." + methodName, args);
			return default(ReturnType);
		}

		public void CallStatic(string methodName, params object[] args)
		{
			Print("CallStatic", className + "." + methodName, args);
		}

		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
		{
			Print("CallStatic", className + "." + methodName, args);
			if (methodName == "getDeviceID" && typeof(ReturnType) == typeof(string))
			{
				return (ReturnType)(object)DeviceId();
			}
			return default(ReturnType);
		}

		// This device's own id: made once for the data folder (one install) and kept there.
		private static string DeviceId()
		{
			string file = System.IO.Path.Combine(EngineHost.DataPath, "device-id");
			if (!System.IO.File.Exists(file))
			{
				System.IO.File.WriteAllText(file, System.Guid.NewGuid().ToString("N"));
			}
			return System.IO.File.ReadAllText(file);
		}

		public FieldType GetStatic<FieldType>(string fieldName)
		{
			Print("GetStatic", className + "." + fieldName, null);
			if (typeof(FieldType) == typeof(AndroidJavaObject))
			{
				return (FieldType)(object)new AndroidJavaObject(fieldName, true);
			}
			return default(FieldType);
		}

		public void Dispose()
		{
		}

		public override string ToString()
		{
			return className;
		}

		private static void Print(string kind, string target, object[] args)
		{
			StringBuilder line = new StringBuilder("[Android] ").Append(kind).Append(' ').Append(target);
			if (args != null)
			{
				line.Append('(');
				for (int i = 0; i < args.Length; i++)
				{
					if (i > 0)
					{
						line.Append(", ");
					}
					line.Append(Format(args[i]));
				}
				line.Append(')');
			}
			System.Console.WriteLine(line.ToString());
		}

		private static string Format(object arg)
		{
			if (arg == null)
			{
				return "null";
			}
			if (arg is string)
			{
				return "\"" + arg + "\"";
			}
			if (arg is bool)
			{
				return (bool)arg ? "true" : "false";
			}
			if (arg is System.IFormattable)
			{
				return ((System.IFormattable)arg).ToString(null, CultureInfo.InvariantCulture);
			}
			return arg.ToString();
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className, true)
		{
		}
	}

	public static class Handheld
	{
		public static void StartActivityIndicator()
		{
			System.Console.WriteLine("[Handheld] StartActivityIndicator");
		}

		public static void StopActivityIndicator()
		{
			System.Console.WriteLine("[Handheld] StopActivityIndicator");
		}
	}
}
