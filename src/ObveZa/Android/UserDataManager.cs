using UnityEngine;
using System;
using ObveZa.MonoBehaviour.Singleton;

namespace ObveZa.Android
{
	/// <summary>
	/// 端末のユーザー情報 (デバイスID・国) の管理クラスです
	/// </summary>
	public class UserDataManager : DontDestroyAndroidSingleton<UserDataManager>
	{
		#region 変数

		/// <summary>
		/// 取得済みのデバイスID
		/// </summary>
		static private string deviceID;

		/// <summary>
		/// 取得済みの国コード
		/// </summary>
		static private string country;

		#endregion

		#region スタティック関数

		/// <summary>
		/// デバイスIDを取得する
		/// </summary>
		static public string GetDeviceID()
		{
			// Asked once, through the plugin class alone, so it works before any instance exists.
			if (string.IsNullOrEmpty(deviceID))
			{
				deviceID = Ask("getDeviceID", Test.DEVICE_ID);
			}
			return deviceID;
		}

		/// <summary>
		/// 国コードを大文字で取得する
		/// </summary>
		static public string GetCountry()
		{
			// Callers compare with "JP" directly, so the code is always upper case.
			if (string.IsNullOrEmpty(country))
			{
				country = Ask("getCountry", Test.COUNTRY).ToUpper();
			}
			return country;
		}

		#endregion

		#region プライベート関数s

		/// <summary>
		/// プラグインに問い合わせる (答えが無い時は代わりの値)
		/// </summary>
		static private string Ask(string method, string fallback)
		{
			string answer = null;
			AndroidJavaClass javaClass = GetPlugin();
			if (javaClass != null)
			{
				try
				{
					answer = javaClass.CallStatic<string>(method);
				}
				catch (Exception e)
				{
					Debug.Log("UserDataManager." + method + " failed : " + e.Message);
				}
			}
			return string.IsNullOrEmpty(answer) ? fallback : answer;
		}

		#endregion
	}
}
