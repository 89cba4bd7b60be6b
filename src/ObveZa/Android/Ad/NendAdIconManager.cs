/*
 * Shows native icon ads inside a screen rectangle taken from a scene object. Judge gathers the
 * preconditions (an instance, isShow, the Japan-only country rule, a non-empty apiKey, a non-zero
 * spotID and a camera), and each Create runs it first. Create sends the rectangle with spotID and
 * apiKey to the native side, then sets flags so a following LateUpdate sends "Show" and a later
 * AllDestroy actually sends "AllDestroy".
 */
using UnityEngine;
using ObveZa.MonoBehaviour.Singleton;

namespace ObveZa.Android.Ad
{
	/// <summary>
	/// 広告アイコン管理クラスです
	/// </summary>
	public class NendAdIconManager : DontDestroyAndroidSingleton<NendAdIconManager>
	{
		#region 変数
		
		/// <summary>
		/// 表示するか
		/// </summary>
		public bool isShow;

		/// <summary>
		/// 日本限定かどうか
		/// </summary>
		public bool isJapanese;

		/// <summary>
		/// apiKeyの値をコピペ (各管理画面から取得)
		/// </summary>
		public string apiKey;

		/// <summary>
		/// スポットIDをコピペ (各管理画面から取得)
		/// </summary>
		public int spotID;

		/// <summary>
		/// カメラ
		/// </summary>
		public Camera camera;

		/// <summary>
		/// 削除したか
		/// </summary>
		private bool isDestroy;

		/// <summary>
		/// 表示するかどうか
		/// </summary>
		private bool show;

		#endregion

		#region 標準関数
		
		/// <summary>
		/// Awake
		/// </summary>
		private new void Awake()
		{
			base.Awake();
		}

		/// <summary>
		/// LateUpdate
		/// </summary>
		private void LateUpdate()
		{
			// Show is sent from LateUpdate rather than inside Create; the flag is cleared first so
			// it goes out once per successful Create.
			if (show)
			{
				show = false;
				Show();
			}
		}

		#endregion
		
		#region パブリック関数s

		/// <summary>
		/// 判定を行います
		/// </summary>
		static public bool Judge()
		{
			// Instanceが存在しないなら中断
			if (NendAdIconManager.Instance == null)
			{
				return false;
			}

			// 表示しないなら中断
			if (!NendAdIconManager.Instance.isShow)
			{
				return false;
			}

			// 日本限定かつjpじゃないなら中断
			if (NendAdIconManager.Instance.isJapanese && UserDataManager.GetCountry().ToLower() != "jp")
			{
				return false;
			}
			
			// apiKeyが存在しないなら中断
			if (string.IsNullOrEmpty(NendAdIconManager.Instance.apiKey))
			{
				Debug.Log("apiKeyが設定されていません。");
				return false;
			}
			
			// spotIDが存在しないなら中断
			if (NendAdIconManager.Instance.spotID == 0)
			{
				// Zero counts as an unset spot ID, so 0 cannot be used as a real one.
				Debug.Log("spotIDが設定されていません。");
				return false;
			}

			// Cameraが存在しないなら中断
			if (NendAdIconManager.Instance.camera == null)
			{
				Debug.Log("カメラが設定されていません。");
				return false;
			}

			return true;
		}

		/// <summary>
		/// 表示位置を設定して表示位置を生成します
		/// </summary>
		public void Create(GameObject target)
		{
			if (!Judge())
			{
				return;
			}

			// 回転しているのは認識する端が変わるのでwarning
			if (target.transform.rotation != Quaternion.identity)
			{
				Debug.Log("結果が正しくない可能性があります。");
			}
			
			// Box centred on the target and sized by its world scale; rotation is not applied.
			// Example: position (3, 2, 0) and lossyScale (4, 2, 1) give topLeft (1, 3, 0) and
			// bottomRight (5, 1, 0).
			Vector3 topLeft = new Vector3(
				target.transform.position.x - target.transform.lossyScale.x * 0.5f,
				target.transform.position.y + target.transform.lossyScale.y * 0.5f,
				target.transform.position.z);
			
			Vector3 bottomRight = new Vector3(
				target.transform.position.x + target.transform.lossyScale.x * 0.5f,
				target.transform.position.y - target.transform.lossyScale.y * 0.5f,
				target.transform.position.z);

			Create(topLeft, bottomRight);
		}
		
		/// <summary>
		/// 表示位置を設定して表示位置を生成します
		/// </summary>
		public void Create(Vector3 topLeft, Vector3 bottomRight)
		{
			if (!Judge())
			{
				return;
			}

			// Cameraが存在しないなら中断
			if (camera == null)
			{
				Debug.Log("Cameraが指定されていません。");
				return;
			}
			
			// WorldToScreenPoint gives bottom-left-origin pixels; y is flipped below to count from
			// the top, e.g. Screen.height 1280 and y 1000 give 280.
			topLeft = camera.WorldToScreenPoint(topLeft);
			bottomRight = camera.WorldToScreenPoint(bottomRight);
			int x0 = (int)topLeft.x;
			int y0 = (int)(Screen.height - topLeft.y);
			int x1 = (int)bottomRight.x;
			int y1 = (int)(Screen.height - bottomRight.y);

			CallStaticAction("Create", spotID, apiKey, x0, y0, x1, y1);
			
			// Neither flag is set when Judge or the camera check stops the call, so a failed
			// Create leaves nothing to show or remove.
			isDestroy = true;
			show = true;
		}

		/// <summary>
		/// アイコンを表示させます
		/// </summary>
		public void Show()
		{			
			CallStaticAction("Show");
		}
		
		/// <summary>
		/// すべて削除します
		/// </summary>
		public void AllDestroy()
		{
			// Sends nothing unless a Create reached the native side since the last AllDestroy, so
			// back-to-back calls such as OnDisable then OnDestroy send it once.
			if (!isDestroy)
			{
				return;
			}
			isDestroy = false;

			CallStaticAction("AllDestroy");
		}

		#endregion
	}
}
