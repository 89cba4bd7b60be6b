using UnityEngine;

namespace ObveZa.Android.Ad
{
	/// <summary>
	/// Persistent owner of the native Aster ad; like the icon manager but also passes a delay,
	/// title size and title colour.
	/// </summary>
	public class AsterManager : ObveZa.MonoBehaviour.Singleton.DontDestroyAndroidSingleton<AsterManager>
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
		/// 初期化
		/// </summary>
		private void Awake()
		{
			// Unity calls only this Awake, so the base class's Awake work runs only through this
			// call.
			base.Awake();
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
			if( (ObveZa.MonoBehaviour.Singleton.DontDestroyAndroidSingleton<AsterManager>.Instance) == null )		{return (false);}
			// 消されている場合
			if( (ObveZa.MonoBehaviour.Singleton.DontDestroyAndroidSingleton<AsterManager>.Instance.isShow) == false )
																				{return (false);}
			// 日本以外の場合
			if( (ObveZa.MonoBehaviour.Singleton.DontDestroyAndroidSingleton<AsterManager>.Instance.isJapanese == true) && (UserDataManager.GetCountry().ToLower() != "jp") )
																				{return (false);}
			
			// 無効な場合
			if( string.IsNullOrEmpty( ObveZa.MonoBehaviour.Singleton.DontDestroyAndroidSingleton<AsterManager>.Instance.id ) == true )
			{
				// Reached only when the instance exists, isShow is on, and the Japan gate passes
				// (country compared case-insensitively to "jp").
				Debug.Log( "IDが設定されていません。" );
				return (false);
			}
			
			// 無効な場合
			if( (ObveZa.MonoBehaviour.Singleton.DontDestroyAndroidSingleton<AsterManager>.Instance.camera) == null )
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
		public void Create( int delay, GameObject target, float titleSize, int titleColor )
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
			
			// Treats the object as unit-sized so lossyScale is its world size: position (1,2,0)
			// and scale (4,2,1) give corners (-1,3,0) and (3,1,0).
			Create( delay, topLeft, bottomRight, titleSize, titleColor );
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
		public void Create( int delay, Vector3 topLeft, Vector3 bottomRight, float titleSize, int titleColor )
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
			topLeft		= camera.ViewportToScreenPoint( camera.WorldToViewportPoint( topLeft ) );
			// Goes through viewport space to reach pixel coordinates with the origin at the bottom
			// left.
			bottomRight	= camera.ViewportToScreenPoint( camera.WorldToViewportPoint( bottomRight ) );
			
			// バーの事を考えＹ値は高さを引く
			int leftTopX		= (int)topLeft.x;
			// Flips y to count from the top: height 1280 and y 1000 give 280. The int casts
			// truncate.
			int leftTopY		= (int)(Screen.height - topLeft.y);
			int rightBottomX	= (int)bottomRight.x;
			int rightBottomY	= (int)(Screen.height - bottomRight.y);
			
			// delay, titleSize and titleColor go to the native side unchanged; no range is
			// enforced here.
			CallStaticAction
			(
				"Create",
				id,
				delay,
				leftTopX,
				leftTopY,
				rightBottomX,
				rightBottomY,
				titleSize,
				titleColor
			);
			
			// 消滅処理を行う
			isDestroy = true;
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
