using UnityEngine;

namespace ObveZa.MonoBehaviour.Singleton
{
	/// <summary>
	/// シーンをまたいで残るシングルトンの基底クラスです
	/// </summary>
	public class DontDestroySingleton<T> : UnityEngine.MonoBehaviour where T : UnityEngine.MonoBehaviour
	{
		/// <summary>
		/// 最初に起動したインスタンス (無い間は null)
		/// </summary>
		static public T Instance { get; protected set; }

		/// <summary>
		/// Awake
		/// </summary>
		protected void Awake()
		{
			// The first instance is kept across scene loads. A later enabled duplicate removes only its
			// own component, so other components sharing its GameObject keep running; a disabled one is
			// left for its own class to handle once it is enabled (GameFeatManager.Init does).
			if (Instance == null)
			{
				Instance = this as T;
				DontDestroyOnLoad(gameObject);
			}
			else if (Instance != this && enabled)
			{
				Destroy(this);
			}
		}
	}
}
