/*
 * Forwards dialog requests to the native side: OpenDialog passes thirteen strings in a fixed order
 * under "openDialog", and CloseDialog and CloseAllDialog send "closeDialog" and "closeAllDialog"
 * with no arguments.
 */
using UnityEngine;
using ObveZa.MonoBehaviour.Singleton;

namespace ObveZa.Android.Dialog
{
	/// <summary>
	/// コモンダイアログマネージャクラスです
	/// </summary>
	public class DialogManager : DontDestroyAndroidSingleton<DialogManager>
	{
		/// <summary>
		/// Start
		/// </summary>
		void Start()
		{
		}
	
		/// <summary>
		/// ダイアログを開く
		/// </summary>
		public void OpenDialog(string title, string text, string positiveText, string positiveGameObject, string positiveMethod,
			string neutralText, string neutralGameObject, string neutralMethod, string negativeText, string negativeGameObject,
			string negativeMethod, string icon, string parameter)
		{
			// The argument order must match what the native receiver expects; SimpleDialog passes
			// GameObject names rather than objects, and the icon as an integer string.
			CallStaticAction("openDialog",
				title, text, positiveText, positiveGameObject, positiveMethod, neutralText, neutralGameObject, neutralMethod,
				negativeText, negativeGameObject, negativeMethod, icon, parameter);
		}

		/// <summary>
		/// ダイアログを閉じる
		/// </summary>
		public void CloseDialog()
		{
			CallStaticAction("closeDialog");
		}

		/// <summary>
		/// ダイアログを全て閉じる
		/// </summary>
		public void CloseAllDialog()
		{
			CallStaticAction("closeAllDialog");
		}
	}
}
