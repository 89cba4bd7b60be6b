using UnityEngine;

namespace ObveZa.Android.Ad
{
	/// <summary>
	/// Persistent owner of the native tap icon ad; Create places the ad, and Show follows in this
	/// object's next LateUpdate.
	/// </summary>
	public class DirectTapIconManager : ObveZa.MonoBehaviour.Singleton.DontDestroyAndroidSingleton<DirectTapIconManager>
	{
		/// <summary>
		/// 表示
		/// </summary>
		public bool			isShow					= false;
		
		/// <summary>
		/// 広告フラグ for Japanese
		/// </summary>
		public bool			isJapanese				= false;
		
		/// <summary>
		/// ID
		/// </summary>
		public string		id						= null;
		
		/// <summary>
		/// 基準となるカメラ
		/// </summary>
		public UnityEngine.Camera	camera					= null;
		
		/// <summary>
		/// 消滅処理フラグ
		/// </summary>
		private bool		isDestroy				= false;
		
		/// <summary>
		/// 表示処理フラグ
		/// </summary>
		private bool		show					= false;
		
		/// <summary>
		/// 初期化
		/// </summary>
		private void Awake()
		{
			// Unity calls only this Awake, so the base class's Awake work runs only through this
			// call.
			base.Awake();
		}
		
		/// <summary>
		/// 更新
		/// </summary>
		private void LateUpdate()
		{
			// フラグが存在する場合
			if( show == true )
			{
				// リセット
				show = false;
				
				// 更新
				Show();
			}
		}
		
		/// <summary>
		/// 判定
		/// </summary>
		/// <returns>
		/// <c>true</c> if this instance judge; otherwise, <c>false</c>.
		/// </returns>
		public static bool Judge()
		{
			// インスタンスが無い場合
			if( (ObveZa.MonoBehaviour.Singleton.DontDestroyAndroidSingleton<DirectTapIconManager>.Instance) == null )		{return (false);}
			// 消されている場合
			if( (ObveZa.MonoBehaviour.Singleton.DontDestroyAndroidSingleton<DirectTapIconManager>.Instance.isShow) == false )
																				{return (false);}
			// 日本以外の場合
			if( (ObveZa.MonoBehaviour.Singleton.DontDestroyAndroidSingleton<DirectTapIconManager>.Instance.isJapanese == true) && (UserDataManager.GetCountry().ToLower() != "jp") )
																				{return (false);}
			
			// 無効な場合
			if( string.IsNullOrEmpty( ObveZa.MonoBehaviour.Singleton.DontDestroyAndroidSingleton<DirectTapIconManager>.Instance.id ) == true )
			{
				// Reached only when the instance exists, isShow is on, and the Japan gate passes
				// (country compared case-insensitively to "jp").
				Debug.Log( "IDが設定されていません。" );
				return (false);
			}
			
			// 無効な場合
			if( (ObveZa.MonoBehaviour.Singleton.DontDestroyAndroidSingleton<DirectTapIconManager>.Instance.camera) == null )
			{
				Debug.Log( "カメラが設定されていません。" );
				return (false);
			}
			
			return (true);
		}
		
		/// <summary>
		/// 広告の生成（ターゲットからサイズを割り出す）
		/// ※回転はサポートしません
		/// </summary>
		/// <returns>
		/// The create.
		/// </returns>
		/// <param name='target'>
		/// 対象ゲームオブジェクト
		/// </param>
		public void Create( GameObject target )
		{
			// 判定
			if( Judge() == false )
				return ;
			
			// 回転が存在する場合
			if( target.transform.rotation != Quaternion.identity )
			{
				// Rotation is only logged; the corners below still use the unrotated box.
				Debug.Log( "結果が正しくない可能性があります。" );
			}
			
			// サイズを割り出す
			Vector3 topLeft		= new Vector3( target.transform.position.x - target.transform.lossyScale.x * 0.5f, target.transform.position.y + target.transform.lossyScale.y * 0.5f, target.transform.position.z );
			Vector3 bottomRight = new Vector3( target.transform.position.x + target.transform.lossyScale.x * 0.5f, target.transform.position.y - target.transform.lossyScale.y * 0.5f, target.transform.position.z );
			
			// Treats the object as unit-sized so lossyScale is its world size: position (0,0,0)
			// and scale (2,1,1) give corners (-1,0.5,0) and (1,-0.5,0).
			Create( topLeft, bottomRight );
		}
		
		/// <summary>
		/// 広告の生成
		/// </summary>
		/// <returns>
		/// The create.
		/// </returns>
		/// <param name='topLeft'>
		/// Left top.
		/// </param>
		/// <param name='bottomRight'>
		/// Right bottom.
		/// </param>
		public void Create( Vector3 topLeft, Vector3 bottomRight )
		{
			// 判定
			if( Judge() == false )
				return ;
			
			// 無効な場合
			if( camera == null )
			{
				Debug.Log( "Cameraが指定されていません。" );
				return ;
			}
			
			// スクリーン座標に変換
			topLeft		= camera.WorldToScreenPoint(topLeft);
			bottomRight	= camera.WorldToScreenPoint(bottomRight);
			
			// バーの事を考えＹ値は高さを引く
			int leftTopX		= (int)topLeft.x;
			// Flips y to count from the top: height 800 and y 700 give 100. The int casts
			// truncate.
			int leftTopY		= (int)(Screen.height - topLeft.y);
			int rightBottomX	= (int)bottomRight.x;
			int rightBottomY	= (int)(Screen.height - bottomRight.y);
			
			// After this call, isDestroy arms AllDestroy and show defers the native Show to
			// LateUpdate, which may fall in this frame or the next depending on update order.
			CallStaticAction
			(
				"Create",
				id,
				leftTopX,
				leftTopY,
				rightBottomX,
				rightBottomY
			);
			
			// 消滅処理を行う
			isDestroy = true;
			
			// 表示
			show = true;
		}
		
		/// <summary>
		/// 表示
		/// </summary>
		public void Show()
		{
			// Sends Show with no Judge check; LateUpdate calls it once per Create.
			CallStaticAction
			(
				"Show"
			);
		}
		
		/// <summary>
		/// 広告の消滅
		/// </summary>
		public void AllDestroy()
		{
			// 無効な場合
			if( isDestroy == false )
				return ;
			
			// ロックを解除
			isDestroy = false;
			
			// isDestroy is cleared first and set only by Create, so repeated calls send AllDestroy
			// once per Create.
			CallStaticAction( "AllDestroy" );
		}
	}
}
