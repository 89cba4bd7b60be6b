using UnityEngine;
using ObveZa.MonoBehaviour.Singleton;

namespace ObveZa.Android
{
	/// <summary>
	/// カスタム終了ダイアログ管理クラスです
	/// </summary>
	public class AppExitDialog : DontDestroyAndroidSingleton<AppExitDialog>
	{
		#region パブリック関数s
		/// <summary>
		/// ダイアログを開く
		/// </summary>
		public void Open(string positiveText, string positiveGameObject, string positiveMethod,
			string parameter, string neutralText, string negativeText, string neutralURL)
		{
			// Without a plugin the call is skipped silently, as happens off Android.
			if (GetPlugin() != null)
			{
				CallStaticAction("Open",
					positiveText, positiveGameObject, positiveMethod, parameter,
					neutralText, negativeText, neutralURL);
			}
		}
		#endregion
	}
}
