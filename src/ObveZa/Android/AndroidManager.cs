using UnityEngine;
using ObveZa.MonoBehaviour.Singleton;

namespace ObveZa.Android
{
	/// <summary>
	/// Androidマネージャクラスです
	/// </summary>
	public class AndroidManager : DontDestroyAndroidSingleton<AndroidManager>
	{
		#region 変数

		/// <summary>
		/// パッケージ名
		/// </summary>
		public const string PluginPackage = "com.obveza.unityplugin";

		/// <summary>
		/// 待ち時間
		/// </summary>
		public const float WaitTime = 1.0f;

		/// <summary>
		/// 経過時間
		/// </summary>
		static public float waitTime = 0;
		
		#endregion

		#region 標準関数s

		/// <summary>
		/// Start
		/// </summary>
		private void Start()
		{
			// スリープ無効化
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
		}
		
		/// <summary>
		/// Update
		/// </summary>
		private void Update()
		{
		}

		#endregion

		#region スタティック関数

		/// <summary>
		/// Androidのボタン
		/// </summary>
		static public bool AndroidButton(KeyCode key)
		{
			// After each press, or at startup, input is ignored for WaitTime seconds so one held
			// key does not fire every frame. waitTime is static, so all callers share a single
			// cooldown.
			if (waitTime < WaitTime)
			{
				waitTime += Time.deltaTime;
			}
			else if (Application.platform == RuntimePlatform.Android && Input.GetKey(key))
			{
				waitTime = 0;
				return true;
			}
			return false;
		}

		#endregion
	}
}
