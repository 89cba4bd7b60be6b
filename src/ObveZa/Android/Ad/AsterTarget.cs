using UnityEngine;


namespace ObveZa.Android.Ad
{
	/// <summary>
	/// Placeholder for an Aster ad whose delay and title settings come from this component;
	/// creation waits for LateUpdate so the manager exists first.
	/// </summary>
	public class AsterTarget : UnityEngine.MonoBehaviour
	{
		/// <summary>
		/// 自動開始
		/// </summary>
		public bool		autoStart				= false;
		
		/// <summary>
		/// 自動破棄
		/// </summary>
		public bool		autoDestroy				= false;
		
		/// <summary>
		/// 広告の表示遅延
		/// </summary>
		public int		delay					= 0;
		
		/// <summary>
		/// 文字の大きさ
		/// </summary>
		public float	titleSize				= 1.0f;
		
		/// <summary>
		/// 文字の色
		/// </summary>
		public int		titleColor				= 0;
		
		/// <summary>
		/// 作成フラグ
		/// </summary>
		private	bool	isCreate				= false;
		
		/// <summary>
		/// 開始
		/// </summary>
		private void Start()
		{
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
			if( AsterManager.Judge() == false )
				return ;
			
			// 自身の情報から生成
			ObveZa.MonoBehaviour.Singleton.DontDestroyAndroidSingleton<AsterManager>.Instance.Create
			(
				delay,
				gameObject,
				titleSize,
				titleColor
			);
		}
		
		/// <summary>
		/// 広告の消滅
		/// </summary>
		public void AllDestroy()
		{
			// インスタンスが無い場合
			if( (ObveZa.MonoBehaviour.Singleton.DontDestroyAndroidSingleton<AsterManager>.Instance) == null )
				return ;
			
			// 破棄
			ObveZa.MonoBehaviour.Singleton.DontDestroyAndroidSingleton<AsterManager>.Instance.AllDestroy();
		}
	}
}
