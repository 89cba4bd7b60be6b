using UnityEngine;

namespace ObveZa.Basic.Data
{
	public static class Serialize
	{
		/// <summary>
		/// 保存データをストレージへ書き出す
		/// </summary>
		public static void Commit()
		{
			// Writes PlayerPrefs to disk now rather than only when the application quits.
			PlayerPrefs.Save();
		}
	}
}
