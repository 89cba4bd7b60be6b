using UnityEngine;
using ObveZa.MonoBehaviour.Singleton;

namespace ObveZa.Android.Analytics
{
	/// <summary>
	/// Analytics用のボタンクラスです
	/// カテゴリー　画面上の大きなパーツの名前　Button TapTarget Menu
	///　アクション　ボタンクリックなどユーザーの操作を記録 Click Push SelectDifficulty
	/// ラベル　フォーカスやポインタが突かれた場所の解説 Button_ OptionButton　GameCenterSelect
	/// </summary>
	public class AnalyticsButton : UnityEngine.MonoBehaviour
	{
		/// <summary>
		/// カテゴリー
		/// </summary>
		public string category = "Title";

		/// <summary>
		/// アクション
		/// </summary>
		public string action = "Click";

		/// <summary>
		/// ラベル
		/// </summary>
		public string label = "Title_Play";

		/// <summary>
		/// スクリプト名をボタンのスクリプトに差し替えた想定
		/// </summary>
		void OnClick()
		{
			// Clicks are dropped with a log message if the manager is missing, instead of
			// throwing.
			if (AnalyticsManager.Instance == null)
			{
				Debug.Log("AnalyticsManager.Instanceが生成されていません。");
				return;
			}
			// Every click is sent with a value of 1.
			AnalyticsManager.Instance.TrackEvent(category, action, label, 1);
		}
	}
}
