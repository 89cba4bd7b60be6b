using UnityEngine;

namespace ObveZa.Android.Ad
{
	/// <summary>
	/// 広告アイコン枠用クラスです
	/// </summary>
	public class NendAdIconTarget : UnityEngine.MonoBehaviour
	{
		#region 変数
		
		/// <summary>
		/// OnStartで生成するかどうか
		/// </summary>
		public bool autoStart;
		
		/// <summary>
		/// OnDestroyで破棄するかどうか
		/// </summary>
		public bool autoDestroy;
		
		/// <summary>
		/// ロードレベルで破棄するかどうか
		/// </summary>
		public bool autoDestroyInLoadLevel;

		/// <summary>
		/// 生成するかどうか
		/// </summary>
		private bool isCreate;

		#endregion

		#region 標準関数

		/// <summary>
		/// Start
		/// </summary>
		private void Start()
		{
			// 非表示
			if (gameObject.renderer != null)
			{
				gameObject.renderer.enabled = false;
			}
			if (gameObject.collider != null)
			{
				gameObject.collider.enabled = false;
			}
			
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
				AllDestroy();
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
				AllDestroy();
			}
		}
		
		/// <summary>
		/// LateUpdate
		/// </summary>
		private void LateUpdate()
		{
			// Creation waits for LateUpdate, so the manager and transforms are ready even when
			// this runs on the first frame.
			if (isCreate)
			{
				isCreate = false;
				Create();
			}
		}

		#endregion

		#region パブリック関数s

		/// <summary>
		/// Static関数を呼び出す
		/// </summary>
		public void Create()
		{
			if (!NendAdIconManager.Judge())
			{
				return;
			}
			NendAdIconManager.Instance.Create(gameObject);
		}
		
		/// <summary>
		/// アイコンを削除します
		/// </summary>
		public void AllDestroy()
		{
			// Instanceが存在しないなら中断
			if (NendAdIconManager.Instance == null)
			{
				return;
			}
			NendAdIconManager.Instance.AllDestroy();
		}

		#endregion
	}
}
