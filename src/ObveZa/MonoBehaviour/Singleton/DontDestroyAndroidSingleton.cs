using UnityEngine;
using System;
using ObveZa.Android;

namespace ObveZa.MonoBehaviour.Singleton
{
	/// <summary>
	/// Androidプラグインを呼び出せるシングルトンの基底クラスです
	/// </summary>
	public class DontDestroyAndroidSingleton<T> : DontDestroySingleton<T> where T : UnityEngine.MonoBehaviour
	{
		/// <summary>
		/// プラグインのJavaクラス (型ごとに一つ)
		/// </summary>
		static private AndroidJavaClass plugin;

		/// <summary>
		/// プラグインを取得する (Android以外、または見つからない時は null)
		/// </summary>
		static protected AndroidJavaClass GetPlugin()
		{
			// The static field is separate for each T; a failed lookup leaves it null, so the next
			// call tries again.
			if (plugin == null && Application.platform == RuntimePlatform.Android)
			{
				try
				{
					// The Java class must have the same simple name as T.
					plugin = new AndroidJavaClass(AndroidManager.PluginPackage + "." + typeof(T).Name);
				}
				catch (Exception e)
				{
					Debug.Log(typeof(T).Name + " plugin not found : " + e.Message);
				}
			}
			return plugin;
		}

		/// <summary>
		/// プラグインのstaticメソッドを呼び出す
		/// </summary>
		protected bool CallStaticAction(string method, params object[] args)
		{
			AndroidJavaClass javaClass = GetPlugin();
			if (javaClass == null)
			{
				return false;
			}
			try
			{
				// Java exceptions are logged and become false; they never reach the caller.
				javaClass.CallStatic(method, args);
				return true;
			}
			catch (Exception e)
			{
				Debug.Log(typeof(T).Name + "." + method + " failed : " + e.Message);
				return false;
			}
		}
	}
}
