/*
 * Sends one page view for page when the object starts, when it is enabled, or both, depending on
 * the two flags, and logs instead when no AnalyticsManager exists. With both flags set, the first
 * activation sends the page twice, since Unity calls OnEnable before Start.
 */
using UnityEngine;
using ObveZa.MonoBehaviour.Singleton;

namespace ObveZa.Android.Analytics
{
	/// <summary>
	/// Analytics用のページビュークラスです
	/// スクリプト名をボタンのスクリプトに差し替えた想定
	/// </summary>
	public class AnalyticsPageView : UnityEngine.MonoBehaviour
	{
		/// <summary>
		/// Start時に実行する
		/// </summary>
		public bool start;

		/// <summary>
		/// ページ名
		/// </summary>
		public string page = "Title";

		/// <summary>
		/// OnEnable時に実行する
		/// </summary>
		public bool onEnable;

		void Start()
		{
			if (!start)return;
			if (AnalyticsManager.Instance == null)
			{
				Debug.Log("AnalyticsManager.Instanceが生成されていません。");
				return;
			}
			AnalyticsManager.Instance.TrackPageView(page);
		}

		void OnEnable()
		{
			if (!onEnable)return;
			if (AnalyticsManager.Instance == null)
			{
				Debug.Log("AnalyticsManager.Instanceが生成されていません。");
				return;
			}
			AnalyticsManager.Instance.TrackPageView(page);
		}
	}
}
