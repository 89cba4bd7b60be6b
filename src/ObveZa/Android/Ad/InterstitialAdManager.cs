/*
 * Forwards interstitial ad commands to the native side through CallStaticAction on the singleton.
 * Every command requires a non-empty id and, when isJapanese is set, a country of "jp". The static
 * wrappers also return false when no instance exists. Start and OnEnable only raise isCreate, and
 * LateUpdate performs the actual AutoShowCreate call on a later frame. AutoShowCreateAd is the
 * static entry that InterstitialAdButton uses on a click. Start additionally calls
 * AutoCreateDestroy once when autoCreateDestroy is set.
 */
using UnityEngine;

namespace ObveZa.Android.Ad
{
	public class InterstitialAdManager : ObveZa.MonoBehaviour.Singleton.DontDestroyAndroidSingleton<InterstitialAdManager>
	{
		/// <summary>
		/// If id is null or empty, every command returns false before anything reaches the native
		/// side.
		/// </summary>
		public string id = null;
		/// <summary>
		/// This flag is read only in Start, so changing it afterwards has no effect.
		/// </summary>
		public bool autoCreateDestroy = false;
		/// <summary>
		/// When true, commands run only if UserDataManager.GetCountry() lowercased equals "jp".
		/// "JP" passes, "US" returns false.
		/// </summary>
		public bool isJapanese = false;
		/// <summary>
		/// Pending request flag. On first activation both OnEnable and Start may set it, yet
		/// LateUpdate clears it before calling AutoShowCreate, so only one call is made, even if
		/// that call fails.
		/// </summary>
		private bool isCreate = false;
		/// <summary>
		/// When set, Start and OnEnable request AutoShowCreate for the next LateUpdate.
		/// </summary>
		public bool autoStart = false;
	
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
			// '自動開始'が有効の場合
			if( autoStart == true )
			{
				// 作成
				isCreate = true;
			}
		
			// '自動削除'が有効の場合
			if( autoCreateDestroy == true )
			{
				// 自動削除
				AutoCreateDestroy();
			}
		}
		
		/// <summary>
		/// 有効
		/// </summary>
		private void OnEnable()
		{
			// '自動開始'が有効の場合
			if( autoStart == true )
			{
				// 作成
				isCreate = true;
			}
		}
	
		/// <summary>
		/// 更新
		/// </summary>
		private void LateUpdate ()
		{
			// 作成要求がある場合
			if( isCreate == true )
			{
				// リセット
				isCreate = false;
				
				// 表示と作成
				AutoShowCreate();
			}
		}
		
		/// <summary>
		/// 表示と作成
		/// </summary>
		/// <returns>The show create.</returns>
		public static bool AutoShowCreateAd()
		{
			// インスタンスが無い場合
			if( (ObveZa.MonoBehaviour.Singleton.DontDestroyAndroidSingleton<InterstitialAdManager>.Instance) == null )	{return (false);}
			
			// 表示と作成
			return ObveZa.MonoBehaviour.Singleton.DontDestroyAndroidSingleton<InterstitialAdManager>.Instance.AutoShowCreate();
		}
	
		/// <summary>
		/// 表示と作成
		/// </summary>
		/// <returns>The show create.</returns>
		public bool AutoShowCreate()
		{
			// 無効な場合
			if(string.IsNullOrEmpty(id))
				return false;
	
			// 日本以外の場合
			if( (isJapanese == true) && (UserDataManager.GetCountry().ToLower() != "jp") )			{return (false);}
		
			// 表示と作成
			return CallStaticAction( "AutoShowCreate", id );
		}
		
		/// <summary>
		/// 作成
		/// </summary>
		/// <returns>The create.</returns>
		public static bool Create()
		{
			// インスタンスが無い場合
			if( (ObveZa.MonoBehaviour.Singleton.DontDestroyAndroidSingleton<InterstitialAdManager>.Instance) == null )	{return (false);}
			
			// 無効な場合
			if(string.IsNullOrEmpty(ObveZa.MonoBehaviour.Singleton.DontDestroyAndroidSingleton<InterstitialAdManager>.Instance.id))
				return false;
	
			// 日本以外の場合
			if( (ObveZa.MonoBehaviour.Singleton.DontDestroyAndroidSingleton<InterstitialAdManager>.Instance.isJapanese == true) && (UserDataManager.GetCountry().ToLower() != "jp") )			{return (false);}
		
			// 作成
			return ObveZa.MonoBehaviour.Singleton.DontDestroyAndroidSingleton<InterstitialAdManager>.Instance.CallStaticAction( "Create", ObveZa.MonoBehaviour.Singleton.DontDestroyAndroidSingleton<InterstitialAdManager>.Instance.id );
		}
	
		/// <summary>
		/// 表示
		/// </summary>
		/// <returns>The show.</returns>
		public static bool Show()
		{
			// インスタンスが無い場合
			if( (ObveZa.MonoBehaviour.Singleton.DontDestroyAndroidSingleton<InterstitialAdManager>.Instance) == null )	{return (false);}
			
			// 無効な場合
			if(string.IsNullOrEmpty(ObveZa.MonoBehaviour.Singleton.DontDestroyAndroidSingleton<InterstitialAdManager>.Instance.id))
				return false;
	
			// 日本以外の場合
			if( (ObveZa.MonoBehaviour.Singleton.DontDestroyAndroidSingleton<InterstitialAdManager>.Instance.isJapanese == true) && (UserDataManager.GetCountry().ToLower() != "jp") )			{return (false);}
		
			// 表示
			return ObveZa.MonoBehaviour.Singleton.DontDestroyAndroidSingleton<InterstitialAdManager>.Instance.CallStaticAction( "Show" );
		}
		
		/// <summary>
		/// 自動削除
		/// </summary>
		/// <returns>The create destroy.</returns>
		public static bool AutoCreateDestroy()
		{
			// インスタンスが無い場合
			if( (ObveZa.MonoBehaviour.Singleton.DontDestroyAndroidSingleton<InterstitialAdManager>.Instance) == null )	{return (false);}
			
			// 無効な場合
			if(string.IsNullOrEmpty(ObveZa.MonoBehaviour.Singleton.DontDestroyAndroidSingleton<InterstitialAdManager>.Instance.id))
				return false;
	
			// 日本以外の場合
			if( (ObveZa.MonoBehaviour.Singleton.DontDestroyAndroidSingleton<InterstitialAdManager>.Instance.isJapanese == true) && (UserDataManager.GetCountry().ToLower() != "jp") )			{return (false);}
		
			// 自動削除
			return ObveZa.MonoBehaviour.Singleton.DontDestroyAndroidSingleton<InterstitialAdManager>.Instance.CallStaticAction( "AutoCreateDestroy", ObveZa.MonoBehaviour.Singleton.DontDestroyAndroidSingleton<InterstitialAdManager>.Instance.id );
		}
	}
}
