using UnityEngine;

namespace ObveZa.Android.Dialog
{
	/// <summary>
	/// 簡易的なダイアログ用のクラスです
	/// </summary>
	public class SimpleDialog : UnityEngine.MonoBehaviour
	{
		/// <summary>
		/// Startで開くかどうか
		/// </summary>
		public bool open;

		/// <summary>
		/// 破棄時に閉じるかどうか
		/// </summary>
		public bool autoClose;

		/// <summary>
		/// タイトル
		/// </summary>
		public string title;
		
		/// <summary>
		/// 本文
		/// </summary>
		public string text;
		
		/// <summary>
		/// ポジティブボタンの名前
		/// </summary>
		public string positiveText;
		
		/// <summary>
		/// ポジティブボタンのホストオブジェクト
		/// </summary>
		public GameObject positiveGameObject;

		/// <summary>
		/// ポジティブボタンのメソッド
		/// </summary>
		public string positiveMethod;
		
		/// <summary>
		/// ニュートラルボタンの名前
		/// </summary>
		public string neutralText;

		/// <summary>
		/// ニュートラルボタンのホストオブジェクト
		/// </summary>
		public GameObject neutralGameObject;
		
		/// <summary>
		/// ニュートラルボタンのメソッド
		/// </summary>
		public string neutralMethod;
		
		/// <summary>
		/// ネガティブボタンの名前
		/// </summary>
		public string negativeText;
		
		/// <summary>
		/// ネガティブボタンのホストオブジェクト
		/// </summary>
		public GameObject negativeGameObject;
		
		/// <summary>
		/// ネガティブボタンのメソッド
		/// </summary>
		public string negativeMethod;
		
		/// <summary>
		/// アイコン(drawableファイルのパス)
		/// </summary>
		public R.drawable icon;
		
		/// <summary>
		/// 渡したいパラメータ
		/// </summary>
		public string parameter;

		/// <summary>
		/// Start
		/// </summary>
		protected void Start()
		{
			// Clearing open before calling Open keeps Start, OnEnable and Update from opening the
			// dialog more than once; setting open to true later reopens it on the next Update.
			if (open)
			{
				open = false;
				Open();
			}
		}
		
		/// <summary>
		/// OnEnable
		/// </summary>
		protected void OnEnable()
		{
			if (open)
			{
				open = false;
				Open();
			}
		}
		
		/// <summary>
		/// Update
		/// </summary>
		protected void Update()
		{
			if (open)
			{
				open = false;
				Open();
			}
		}
		
		/// <summary>
		/// Destroy
		/// </summary>
		protected void OnDestroy()
		{
			if (autoClose)
			{
				// autoClose is cleared so OnDisable and OnDestroy together close the dialogs only
				// once.
				autoClose = false;
				CloseAll();
			}
		}
		
		/// <summary>
		/// Disable
		/// </summary>
		protected void OnDisable()
		{
			if (autoClose)
			{
				autoClose = false;
				CloseAll();
			}
		}
		
		/// <summary>
		/// ダイアログを開く
		/// </summary>
		public void Open()
		{
			Open(DialogManager.Instance,
				title, text, positiveText, positiveGameObject, positiveMethod, neutralText, neutralGameObject, neutralMethod,
				negativeText, negativeGameObject, negativeMethod, ((int)icon).ToString(), parameter);
		}

		/// <summary>
		/// ダイアログを開く
		/// </summary>
		public void Open(DialogManager instance, string title, string text, string positiveText, GameObject positiveGameObject, string positiveMethod,
			string neutralText, GameObject neutralGameObject, string neutralMethod, string negativeText, GameObject negativeGameObject,
			string negativeMethod, string icon, string parameter)
		{
			if (instance == null)
			{
				Debug.Log("ObveZa.Android.Dialog.DialogManager.Instanceが生成されていません。");
				return;
			}

			// Game objects are passed by name, since the native side calls back by object name and
			// method name; missing objects become empty strings.
			string positiveGameObjectName = string.Empty;
			string neutralGameObjectName = string.Empty;
			string negativeGameObjectName = string.Empty;
			if (positiveGameObject != null)
			{
				positiveGameObjectName = positiveGameObject.name;
			}
			if (neutralGameObject != null)
			{
				neutralGameObjectName = neutralGameObject.name;
			}
			if (negativeGameObject != null)
			{
				negativeGameObjectName = negativeGameObject.name;
			}

			instance.OpenDialog(title, text, positiveText, positiveGameObjectName, positiveMethod, neutralText, neutralGameObjectName, neutralMethod,
				negativeText, negativeGameObjectName, negativeMethod, icon, parameter);
		}
		
		/// <summary>
		/// ダイアログを閉じる
		/// </summary>
		public void Close()
		{
			Close(DialogManager.Instance);
		}

		/// <summary>
		/// ダイアログを閉じる
		/// </summary>
		public void Close(DialogManager instance)
		{
			if(instance == null)
			{
				Debug.Log("ObveZa.Android.Dialog.DialogManager.Instanceが生成されていません。");
				return;
			}
			
			instance.CloseDialog();
		}
		
		/// <summary>
		/// ダイアログをすべて閉じる
		/// </summary>
		public void CloseAll()
		{
			CloseAll(DialogManager.Instance);
		}

		/// <summary>
		/// ダイアログをすべて閉じる
		/// </summary>
		public void CloseAll(DialogManager instance)
		{
			if(instance == null)
			{
				Debug.Log("ObveZa.Android.Dialog.DialogManager.Instanceが生成されていません。");
				return;
			}
			
			instance.CloseAllDialog();
		}
	}
}
