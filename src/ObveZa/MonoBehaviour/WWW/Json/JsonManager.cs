using UnityEngine;
using System;

namespace ObveZa.MonoBehaviour.WWW.Json
{
	/// <summary>
	/// RESTサーバーへのJSON通信を作るクラスです
	/// </summary>
	public static class JsonManager
	{
		/// <summary>
		/// 通信を作る (keyValues はフォームの名前と値を交互に並べたもの)。開始は呼び出し側が Start() で行う。
		/// </summary>
		public static JsonOperation Create(string url, Action success, Action failure, params string[] keyValues)
		{
			JsonOperation operation = new JsonOperation(url, keyValues);
			if (success != null) operation.success.Add(success);
			if (failure != null) operation.failure.Add(failure);
			return operation;
		}

		/// <summary>
		/// 成功時の処理だけを持つ通信を作る
		/// </summary>
		public static JsonOperation Create(string url, Action success, params string[] keyValues)
		{
			return Create(url, success, null, keyValues);
		}

		/// <summary>
		/// 結果を使わない通信 (ログ送信など) を作る
		/// </summary>
		public static JsonOperation Create(string url, params string[] keyValues)
		{
			return Create(url, null, null, keyValues);
		}
	}
}
