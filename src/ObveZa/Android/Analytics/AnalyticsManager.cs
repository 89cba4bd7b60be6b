/*
 * Sends page views and events to a native analytics bridge under the names "TrackPageView" and
 * "TrackEvent", always with the inspector id as the first argument. The static IsNull wrappers let
 * callers skip their own instance check: they return silently when no instance exists, and the
 * instance methods return silently when id is empty.
 */
using UnityEngine;
using ObveZa.MonoBehaviour.Singleton;

namespace ObveZa.Android.Analytics
{
	/// <summary>
	/// Analyticsマネージャクラスです
	/// </summary>
	public class AnalyticsManager : DontDestroyAndroidSingleton<AnalyticsManager>
	{
		#region 変数

		/// <summary>
		/// アプリケーションキーをここに
		/// </summary>
		public string id;

		#endregion

		#region パブリック関数s

		/// <summary>
		/// ページビューを送信(Manager Instanceをくっつけていない場合に)
		/// 1画面につき１回送信
		/// </summary>
		public static void IsNullTrackPageView(string page)
		{
			if (AnalyticsManager.Instance == null)return;
			AnalyticsManager.Instance.TrackPageView(page);
		}

		/// <summary>
		/// ページビューを送信
		/// 1画面につき１回送信
		/// </summary>
		public void TrackPageView(string page)
		{
			// An empty id sends nothing and logs nothing, so a missing key shows only as absent
			// data.
			if (string.IsNullOrEmpty(id)) return;
			CallStaticAction("TrackPageView", id, page);
		}

		/// <summary>
		/// タップ等を送信(Manager Instanceをくっつけていない場合に)
		/// タップ等の動作があった際に送信
		/// </summary>
		public static void IsNullTrackEvent(string category, string action, string label, int value)
		{
			if (AnalyticsManager.Instance == null)return;
			AnalyticsManager.Instance.TrackEvent(category, action, label, value);
		}

		/// <summary>
		/// タップ等を送信
		/// タップ等の動作があった際に送信
		/// </summary>
		public void TrackEvent(string category, string action, string label, int value)
		{
			if (string.IsNullOrEmpty(id)) return;
			CallStaticAction("TrackEvent", id, category, action, label, value);
		}

		#endregion
	}
}
