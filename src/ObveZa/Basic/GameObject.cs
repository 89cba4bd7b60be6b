using UnityEngine;

namespace ObveZa.Basic
{
	public static class GameObject
	{
		/// <summary>
		/// GameObjectを削除する。Destroyはフレームの最後に効くので、先に非アクティブにして
		/// 同じフレームで作り直すリストから外す。null は無視する。
		/// </summary>
		public static void Destroy(UnityEngine.GameObject gameObject)
		{
			if (gameObject == null)
			{
				return;
			}
			// Deactivation is immediate, unlike the Destroy below.
			gameObject.SetActive(false);
			UnityEngine.Object.Destroy(gameObject);
		}
	}
}
