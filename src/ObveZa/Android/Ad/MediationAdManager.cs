/*
 * Places a native mediation ad over the screen rectangle covered by a scene object. Creation runs
 * through three Create overloads, each narrowing its inputs: the inspector fields, then a target
 * object's bounds, then two world corners turned into top-left-origin pixel coordinates and sent
 * to the native side under the name "Create". With autoStart, Start and OnEnable only raise a flag
 * that LateUpdate consumes; with autoDestroy, OnDisable and OnDestroy send "Destroy". The static
 * CreateAd and DestroyAd wrappers return false when no singleton instance exists.
 */
using UnityEngine;
using ObveZa.MonoBehaviour.Singleton;

namespace ObveZa.Android.Ad
{
	/// <summary>
	/// メディエーション広告管理クラスです
	/// </summary>
	public class MediationAdManager	: DontDestroyAndroidSingleton<MediationAdManager>
	{
		#region 変数

		/// <summary>
		/// アプリケーションID
		/// </summary>
		public string id;

		/// <summary>
		/// OnStartで生成するかどうか
		/// </summary>
		public bool autoStart;

		/// <summary>
		/// OnDestroyで破棄するかどうか
		/// </summary>
		public bool autoDestroy;

		/// <summary>
		/// 日本限定かどうか
		/// </summary>
		public bool isJapanese;

		/// <summary>
		/// カメラ
		/// </summary>
		public Camera camera;

		/// <summary>
		/// ターゲット
		/// </summary>
		public GameObject target;

		/// <summary>
		/// 生成するかどうか
		/// </summary>
		private bool isCreate;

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
		/// Start
		/// </summary>
		private void Start()
		{
			// OnStartで生成
			if (autoStart)
			{
				// 生成する
				isCreate = true;
			}
		}
		
		/// <summary>
		/// OnDestroy
		/// </summary>
		private void OnDestroy()
		{
			// OnDestroyで破棄
			if (autoDestroy)
			{
				// 破棄する
				Destroy();
			}
		}
		
		/// <summary>
		/// OnEnable
		/// </summary>
		private void OnEnable()
		{
			// OnStartで生成
			if (autoStart)
			{
				// 生成する
				isCreate = true;
			}
		}
		
		/// <summary>
		/// OnDisable
		/// </summary>
		private void OnDisable()
		{
			// OnDestroyで破棄
			if (autoDestroy)
			{
				// 破棄する
				Destroy();
			}
		}

		/// <summary>
		/// LateUpdate
		/// </summary>
		private void LateUpdate()
		{
			// The flag is cleared before Create runs, so a failing Create is not retried every
			// frame; OnEnable and Start can both set it before the first LateUpdate, yet only one
			// Create results.
			if (isCreate)
			{
				isCreate = false;
				Create();
			}
		}

		#endregion

		#region パブリック関数s

		/// <summary>
		/// メディエーション広告を生成します
		/// </summary>
		static public bool CreateAd()
		{
			if (MediationAdManager.Instance == null)
			{
				return false;
			}
			return MediationAdManager.Instance.Create();
		}

		/// <summary>
		/// メディエーション広告を生成します
		/// </summary>
		public bool Create()
		{
			if (string.IsNullOrEmpty(id))
			{
				return false;
			}

			// 日本限定かつjpじゃないなら何もしない
			if (isJapanese && UserDataManager.GetCountry().ToLower() != "jp")
			{
				return false;
			}

			// Uses the inspector's camera and target; the id and country checks are repeated in
			// each overload because Create(id, camera, target) is public and can be called
			// directly.
			return Create(id, camera, target);
		}

		/// <summary>
		/// メディエーション広告を生成します
		/// </summary>
		public bool Create(string id, Camera camera, GameObject target)
		{
			if (string.IsNullOrEmpty(id))
			{
				return false;
			}

			// 日本限定かつjpじゃないなら何もしない
			if (isJapanese && UserDataManager.GetCountry().ToLower() != "jp")
			{
				return false;
			}

			// Targetが存在しないなら中断
			if (target == null)
			{
				Debug.Log("Targetが指定されていません。");
				return false;
			}

			// 回転しているのは認識する端が変わるのでwarning
			if (target.transform.rotation != Quaternion.identity)
			{
				Debug.Log("結果が正しくない可能性があります。");
			}

			// Corners of an axis-aligned box centred on the target's position and sized by its
			// world scale, so rotation is ignored. Example: position (0, 0, 5) and lossyScale (2,
			// 1, 1) give topLeft (-1, 0.5, 5) and bottomRight (1, -0.5, 5).
			Vector3 topLeft = new Vector3(
				                  target.transform.position.x - target.transform.lossyScale.x * 0.5f,
				                  target.transform.position.y + target.transform.lossyScale.y * 0.5f,
				                  target.transform.position.z);
			
			Vector3 bottomRight = new Vector3(
				                      target.transform.position.x + target.transform.lossyScale.x * 0.5f,
					target.transform.position.y - target.transform.lossyScale.y * 0.5f,
				                      target.transform.position.z);

			return Create(id, camera, topLeft, bottomRight);
		}

		/// <summary>
		/// メディエーション広告を生成します
		/// </summary>
		private bool Create(string id, Camera camera, Vector3 topLeft, Vector3 bottomRight)
		{
			if (string.IsNullOrEmpty(id))
			{
				return false;
			}
			
			// 日本限定かつjpじゃないなら何もしない
			if (isJapanese && UserDataManager.GetCountry().ToLower() != "jp")
			{
				return false;
			}
			
			// Cameraが存在しないなら中断
			if (camera == null)
			{
				Debug.Log("Cameraが指定されていません。");
				return false;
			}
			
			// World to viewport to screen yields pixel coordinates with the origin at the bottom
			// left.
			topLeft = camera.ViewportToScreenPoint(camera.WorldToViewportPoint(topLeft));
			bottomRight = camera.ViewportToScreenPoint(camera.WorldToViewportPoint(bottomRight));
			int x0 = (int)topLeft.x;
			// Flipped so y counts down from the top edge: with Screen.height 1920, a corner at
			// screen y 1800 gives y0 = 120. The casts truncate toward zero.
			int y0 = (int)(Screen.height - topLeft.y);
			int x1 = (int)bottomRight.x;
			int y1 = (int)(Screen.height - bottomRight.y);

			return CallStaticAction("Create", id, x0, y0, x1, y1);
		}

		/// <summary>
		/// メディエーション広告を破棄します
		/// </summary>
		static public bool DestroyAd()
		{
			if (MediationAdManager.Instance == null)
			{
				return false;
			}
			return MediationAdManager.Instance.Destroy();
		}

		/// <summary>
		/// メディエーション広告を破棄します
		/// </summary>
		public bool Destroy()
		{
			// Returns true after sending "Destroy" whether or not an ad was created; false only in
			// the Japan-only, non-jp case, where nothing is sent.
			if (isJapanese && UserDataManager.GetCountry().ToLower() != "jp")
			{
				return false;
			}
			
			CallStaticAction("Destroy");
			return true;
		}

		#endregion
	}
}
