/*
 * Opens a native exit dialog with an ad, sending spotID and apiKey ahead of the button texts,
 * callback object and method names, parameter and neutral URL under the name "Open". Nothing is
 * sent, and nothing is logged, when GetPlugin returns null.
 */
using UnityEngine;
using ObveZa.MonoBehaviour.Singleton;

namespace ObveZa.Android
{
	/// <summary>
	/// 広告付き終了ダイアログ管理クラスです
	/// </summary>
	public class NendAppExitDialog : DontDestroyAndroidSingleton<NendAppExitDialog>
	{
		#region 変数		
		/// <summary>
		/// apiKeyの値をコピペ (各管理画面から取得)
		/// </summary>
		public string apiKey;
		
		/// <summary>
		/// スポットIDをコピペ (各管理画面から取得)
		/// </summary>
		public int spotID;
		#endregion
		
		#region パブリック関数s
		/// <summary>
		/// ダイアログを開く
		/// </summary>
		public void Open(string positiveText, string positiveGameObject, string positiveMethod,
			string parameter, string neutralText, string negativeText, string neutralURL)
		{
			if (GetPlugin() != null)
			{
				CallStaticAction("Open",
					spotID, apiKey,
					positiveText, positiveGameObject, positiveMethod, parameter, 
					neutralText, negativeText, neutralURL);
			}
		}
		#endregion
	}
}
