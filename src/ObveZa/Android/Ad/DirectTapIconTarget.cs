using UnityEngine;

namespace ObveZa.Android.Ad
{
	/// <summary>
	/// Placeholder marking where the tap icon goes; Start hides its renderer and collider, and
	/// creation waits for LateUpdate so the manager exists first.
	/// </summary>
	public class DirectTapIconTarget : UnityEngine.MonoBehaviour
	{
		/// <summary>
		/// 自動開始
		/// </summary>
		public bool		autoStart				= false;
		
		/// <summary>
		/// 自動消滅
		/// </summary>
		public bool		autoDestroy				= false;
		
		/// <summary>
		/// 自動消滅（読み込みは消さない）
		/// </summary>
		public bool		autoDestroyInLoadLevel	= false;
		
		/// <summary>
		/// 作成フラグ
		/// </summary>
		private	bool	isCreate				= false;
		
		/// <summary>
		/// 開始
		/// </summary>
		private void Start()
		{
			// レンダラーが存在する場合
			if( renderer != null )
			{
				// 非表示
				renderer.enabled = false;
			}
			
			// コライダーが存在する場合
			if( collider != null )
			{
				// 解除
				collider.enabled = false;
			}
			
			// 自動開始の場合
			if( autoStart == true )
			{
				// 作成
				isCreate = true;
			}
		}
		
		/// <summary>
		/// 消滅
		/// </summary>
		private void OnDestroy()
		{
			// 自動破棄の場合
			if( autoDestroy == true )
			{
				// If the manager is gone, nothing is removed here.
				AllDestroy();
			}
		}
		
		/// <summary>
		/// 有効
		/// </summary>
		private void OnEnable()
		{
			// 自動開始の場合
			if( autoStart == true )
			{
				// 作成
				isCreate = true;
			}
		}
		
		/// <summary>
		/// 無効
		/// </summary>
		private void OnDisable()
		{
			// 自動破棄の場合
			if( autoDestroy == true )
			{
				// On destruction OnDisable runs before OnDestroy, so AllDestroy is called twice;
				// the manager's isDestroy flag makes the second call do nothing.
				AllDestroy();
			}
		}
		
		/// <summary>
		/// 更新処理
		/// </summary>
		private void LateUpdate()
		{
			// OnEnable周りでインスタンスが作られる前に呼ばれることがあるのでここで保留
			
			// 作成要求がある場合
			if( isCreate == true )
			{
				// リセット
				isCreate = false;
				
				// 作成
				Create();
			}
		}
		
		/// <summary>
		/// 広告の生成
		/// </summary>
		public void Create()
		{
			// 判定
			if( DirectTapIconManager.Judge() == false )
				return ;
			
			// 自身の情報から生成
			ObveZa.MonoBehaviour.Singleton.DontDestroyAndroidSingleton<DirectTapIconManager>.Instance.Create( gameObject );
		}
		
		/// <summary>
		/// 広告の消滅
		/// </summary>
		public void AllDestroy()
		{
			// インスタンスが無い場合
			if( (ObveZa.MonoBehaviour.Singleton.DontDestroyAndroidSingleton<DirectTapIconManager>.Instance) == null )
				return ;
			
			// 破棄
			ObveZa.MonoBehaviour.Singleton.DontDestroyAndroidSingleton<DirectTapIconManager>.Instance.AllDestroy();
		}
	}
}
