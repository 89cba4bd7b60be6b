using UnityEngine;
using ObveZa.MonoBehaviour.Singleton;
using ObveZa.Android.Dialog;

namespace ObveZa.Android
{
	/// <summary>
	/// Androidメニューボタンクラスです
	/// </summary>
	public class AndroidMenuButton: SimpleDialog
	{
		#region 標準関数

		/// <summary>
		/// Start
		/// </summary>
		private new void Start()
		{
			base.Start();
		}
		
		/// <summary>
		/// Update
		/// </summary>
		private new void Update()
		{
			base.Update();

			// Androidボタン
			if (AndroidManager.AndroidButton(KeyCode.Menu))
			{
				// Unlike the back button, this checks the instance first and falls back to English
				// when it is missing.
				if (UserDataManager.Instance != null && UserDataManager.GetCountry().ToLower() == "jp")
				{
					title = "終了しますか？";
					positiveText = "はい";
					negativeText = "いいえ";
				}
				else
				{
					title = "Exit the app?";
					positiveText = "Yes";
					negativeText = "No";
				}
				
				// ダイアログを生成する
				Open();
			}
		}
		
		/// <summary>
		/// Positive
		/// </summary>
		private void Positive()
		{
			// アプリ終了
			Application.Quit();
		}

		/// <summary>
		/// Neutral
		/// </summary>
		private void Neutral()
		{
			
		}
		
		/// <summary>
		/// Negative
		/// </summary>
		private void Negative()
		{
			
		}

		#endregion
	}
}
