/*
 * Wraps a native interstitial ad and drives it through CallStaticAction on the singleton instance.
 * Create checks that all three IDs are set and applies the optional Japan-only filter. It then
 * stores show, quit and japanese on the instance and sends the IDs to the native side, along with
 * the GameObject name and the names of the two callback methods below. When onAdReadyCompleted
 * arrives it sets ready and calls Show if show is set. Show, while not ready, calls Create again
 * with show forced true and returns false, so the ad appears once the ready callback comes.
 * onAdCloseCompleted quits the application when quit is set.
 */
using UnityEngine;

namespace ObveZa.Android.Ad
{
	public class ImobileInterstitialAdManager : ObveZa.MonoBehaviour.Singleton.DontDestroyAndroidSingleton<ImobileInterstitialAdManager>
	{
		/// <summary>
		/// publisherID, mediaID and soptID must all be non-empty. If any one is null or "", both
		/// Create and Show return false before any native call.
		/// </summary>
		public string publisherID = null;
		public string mediaID = null;
		public string soptID = null;
	
		/// <summary>
		/// 自動生成
		/// </summary>
		public bool create = false;
	
		/// <summary>
		/// 作った後に表示するか
		/// </summary>
		public bool show = false;
	
		/// <summary>
		/// 閉じた後に終了するか
		/// </summary>
		public bool quit = false;
	
		/// <summary>
		/// 日本だけ表示するか
		/// </summary>
		public bool japanese = false;
			
		/// <summary>
		/// 広告の準備完了のフラグ
		/// </summary>
		private bool ready = false;
	
		/// <summary>
		/// 初期化
		/// </summary>
		private void Awake()
		{
			base.Awake();
		}
	
		/// <summary>
		/// 開始
		/// </summary>
		private void Start ()
		{
			// '作る'が有効の場合
			if( create == true )
			{
				// 作る
				Create( show, quit, japanese );
			}
		}
	
		/// <summary>
		/// 作る
		/// </summary>
		/// <returns>The create.</returns>
		/// <param name="show">表示するか</param>
		/// <param name="quit">閉じた後に終了するか</param>
		/// <param name="japanese">日本だけ表示するか</param>
		public static bool Create(bool show, bool quit, bool japanese)
		{
			// インスタンスが無い場合
			if( (ObveZa.MonoBehaviour.Singleton.DontDestroyAndroidSingleton<ImobileInterstitialAdManager>.Instance) == null )		{return (false);}
			
			// 無効な場合
			if( string.IsNullOrEmpty( ObveZa.MonoBehaviour.Singleton.DontDestroyAndroidSingleton<ImobileInterstitialAdManager>.Instance.publisherID ) == true ||
				string.IsNullOrEmpty( ObveZa.MonoBehaviour.Singleton.DontDestroyAndroidSingleton<ImobileInterstitialAdManager>.Instance.mediaID ) == true ||
				string.IsNullOrEmpty( ObveZa.MonoBehaviour.Singleton.DontDestroyAndroidSingleton<ImobileInterstitialAdManager>.Instance.soptID ) == true )
			{
				// Returns quietly with no log. The stored show, quit and japanese flags keep their
				// previous values.
				return false;
			}
			
			// 日本以外の場合
			if( (japanese == true) && (UserDataManager.GetCountry().ToLower() != "jp") )
			{
				// The country check uses the japanese argument, not the stored field. A rejected
				// call therefore leaves the earlier settings untouched.
				return (false);
			}
			
			// 設定
			ObveZa.MonoBehaviour.Singleton.DontDestroyAndroidSingleton<ImobileInterstitialAdManager>.Instance.show		= show;
			// These stored flags are read later by the callbacks. quit decides whether
			// onAdCloseCompleted exits, and Show passes quit and japanese back into Create when it
			// retries.
			ObveZa.MonoBehaviour.Singleton.DontDestroyAndroidSingleton<ImobileInterstitialAdManager>.Instance.quit		= quit;
			// Storing japanese here makes Show's country check follow the last accepted Create
			// call. For example, after Create(false, false, true) a device reporting "US" gets
			// false from Show.
			ObveZa.MonoBehaviour.Singleton.DontDestroyAndroidSingleton<ImobileInterstitialAdManager>.Instance.japanese	= japanese;
			
			// 作る
			return ObveZa.MonoBehaviour.Singleton.DontDestroyAndroidSingleton<ImobileInterstitialAdManager>.Instance.CallStaticAction(	"Create",
				ObveZa.MonoBehaviour.Singleton.DontDestroyAndroidSingleton<ImobileInterstitialAdManager>.Instance.publisherID,
				ObveZa.MonoBehaviour.Singleton.DontDestroyAndroidSingleton<ImobileInterstitialAdManager>.Instance.mediaID,
				ObveZa.MonoBehaviour.Singleton.DontDestroyAndroidSingleton<ImobileInterstitialAdManager>.Instance.soptID,
				ObveZa.MonoBehaviour.Singleton.DontDestroyAndroidSingleton<ImobileInterstitialAdManager>.Instance.gameObject.name, "onAdReadyCompleted", string.Empty,
				ObveZa.MonoBehaviour.Singleton.DontDestroyAndroidSingleton<ImobileInterstitialAdManager>.Instance.gameObject.name, "onAdCloseCompleted", string.Empty);
		}
	
		/// <summary>
		/// 表示
		/// </summary>
		/// <returns>The show.</returns>
		public static bool Show()
		{
			// インスタンスが無い場合
			if( (ObveZa.MonoBehaviour.Singleton.DontDestroyAndroidSingleton<ImobileInterstitialAdManager>.Instance) == null )	{return (false);}
			
			// でき上がっていない場合
			if( ObveZa.MonoBehaviour.Singleton.DontDestroyAndroidSingleton<ImobileInterstitialAdManager>.Instance.ready == false )
			{
				// やり直す
				Create
				(
					true,
					ObveZa.MonoBehaviour.Singleton.DontDestroyAndroidSingleton<ImobileInterstitialAdManager>.Instance.quit,
					ObveZa.MonoBehaviour.Singleton.DontDestroyAndroidSingleton<ImobileInterstitialAdManager>.Instance.japanese
				);
				
				// 表示待ち
				return (false);
			}
			
			// 無効な場合
			if( string.IsNullOrEmpty( ObveZa.MonoBehaviour.Singleton.DontDestroyAndroidSingleton<ImobileInterstitialAdManager>.Instance.publisherID ) == true ||
				string.IsNullOrEmpty( ObveZa.MonoBehaviour.Singleton.DontDestroyAndroidSingleton<ImobileInterstitialAdManager>.Instance.mediaID ) == true ||
				string.IsNullOrEmpty( ObveZa.MonoBehaviour.Singleton.DontDestroyAndroidSingleton<ImobileInterstitialAdManager>.Instance.soptID ) == true )
			{
				// This point is reached only once ready is true. Before that, the same ID check
				// happens inside the Create retry instead.
				return false;
			}
			
			// 日本以外の場合
			if( (ObveZa.MonoBehaviour.Singleton.DontDestroyAndroidSingleton<ImobileInterstitialAdManager>.Instance.japanese == true) && (UserDataManager.GetCountry().ToLower() != "jp") )
			{
				// This check reads the stored field, unlike Create, which reads its argument.
				return (false);
			}
			
			// 表示
			return ObveZa.MonoBehaviour.Singleton.DontDestroyAndroidSingleton<ImobileInterstitialAdManager>.Instance.CallStaticAction( "Show" );
		}
		
		/// <summary>
		/// 広告の準備の完了通知
		/// </summary>
		/// <param name="parameter">Parameter.</param>
		private void onAdReadyCompleted( string parameter )
		{
			// 準備完了
			ready = true;
			
			// 表示フラグが有効の場合
			if( show == true )
			{
				// 表示
				Show();
			}
		}
		
		/// <summary>
		/// 広告の閉じた完了通知
		/// </summary>
		/// <param name="parameter">Parameter.</param>
		private void onAdCloseCompleted( string parameter )
		{
			// 終了
			if( quit == true )
			{
				// 終了
				Application.Quit();
			}
		}
	}
}
