using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using JsonFx.Json;

namespace ObveZa.MonoBehaviour.WWW.Json
{
	/// <summary>
	/// RESTサーバーへの一回分のJSON通信です
	/// </summary>
	public class JsonOperation
	{
		#region 変数

		/// <summary>
		/// 通信成功時に順に呼ばれる処理
		/// </summary>
		public List<Action> success = new List<Action>();

		/// <summary>
		/// 通信失敗時に順に呼ばれる処理
		/// </summary>
		public List<Action> failure = new List<Action>();

		private string url;
		private string[] keyValues;
		private string error;
		private string text;

		#endregion

		#region パブリック関数s

		/// <summary>
		/// コンストラクタ (keyValues はフォームの名前と値を交互に並べたもの)
		/// </summary>
		public JsonOperation(string url, string[] keyValues)
		{
			this.url = url;
			this.keyValues = keyValues ?? new string[0];
		}

		/// <summary>
		/// 通信を開始する (Global.mono のコルーチンで送信し、終わったら success か failure を呼ぶ)
		/// </summary>
		public void Start()
		{
			error = null;
			text = null;
			if (Global.mono == null)
			{
				// SaveData.InitGlobal has not run (or its object is gone): nothing can host the request.
				error = "no coroutine host (Global.mono)";
				Invoke(failure);
				return;
			}
			Global.mono.StartCoroutine(Request());
		}

		/// <summary>
		/// 受信したJSONを T として取得する (本文が無い・読めない時は default)。何度でも呼べる。
		/// </summary>
		public T GetJson<T>()
		{
			if (string.IsNullOrEmpty(text))
			{
				return default(T);
			}
			try
			{
				return JsonReader.Deserialize<T>(text);
			}
			catch (Exception e)
			{
				Debug.Log("JsonOperation.GetJson<" + typeof(T).Name + "> failed : " + e.Message);
				return default(T);
			}
		}

		/// <summary>
		/// 通信内容をログに出す
		/// </summary>
		public void DebugLog()
		{
			StringBuilder fields = new StringBuilder();
			for (int i = 0; i < keyValues.Length; i += 2)
			{
				fields.Append(i == 0 ? "" : ", ").Append(keyValues[i]).Append('=').Append(i + 1 < keyValues.Length ? keyValues[i + 1] : "");
			}
			Debug.Log("JsonOperation url = " + url + "\nfields = " + fields + "\nerror = " + error + "\ntext = " + text);
		}

		#endregion

		#region プライベート関数s

		/// <summary>
		/// フォームを送信し、結果で success か failure を呼ぶ
		/// </summary>
		private IEnumerator Request()
		{
			WWWForm form = new WWWForm();
			for (int i = 0; i + 1 < keyValues.Length; i += 2)
			{
				form.AddField(keyValues[i], keyValues[i + 1] ?? string.Empty);
			}
			UnityEngine.WWW www = new UnityEngine.WWW(url, form);
			yield return www;

			error = www.error;
			text = www.text;
			Invoke(string.IsNullOrEmpty(error) ? success : failure);
		}

		/// <summary>
		/// 処理の一覧を順に呼ぶ (呼び出し中に一覧が変わっても良いように写しで回す)
		/// </summary>
		private static void Invoke(List<Action> actions)
		{
			if (actions == null)
			{
				return;
			}
			foreach (Action action in actions.ToArray())
			{
				if (action != null)
				{
					action();
				}
			}
		}

		#endregion
	}
}
