/*
 * Turns the Android back key into an exit flow built on SimpleDialog. Start points both dialog
 * buttons back at this object's Positive and Negative methods; each Update, after the base dialog
 * update, polls the key and on a press picks one of three ad screens by percentage or falls back
 * to a plain confirmation. Positive calls MainManager's ApplicationQuit.
 */
using UnityEngine;
using ObveZa.Android.Ad;
using ObveZa.MonoBehaviour.Singleton;
using ObveZa.Android.Dialog;

namespace ObveZa.Android
{
	/// <summary>
	/// Androidバックボタンクラスです
	/// </summary>
	public class AndroidBackButton: SimpleDialog
	{
		/// <summary>
		/// Start
		/// </summary>
		private new void Start()
		{
			base.Start();

			InitButton();
		}
	
		/// <summary>
		/// Update
		/// </summary>
		private new void Update()
		{
			base.Update();

			UpdateButton();
		}
		
		/// <summary>
		/// ボタンを初期化
		/// </summary>
		private void InitButton()
		{
			// The dialog receives this object's name and these method names as strings, so
			// renaming Positive, Negative or the object breaks the callback.
			positiveGameObject = this.gameObject;
			positiveMethod = "Positive";
			negativeGameObject = this.gameObject;
			negativeMethod = "Negative";
		}
		
		/// <summary>
		/// ボタンを反映する
		/// </summary>
		private void UpdateButton()
		{
			// AndroidManager reports the key only after its shared wait time reaches one second of
			// frame time and resets it on each reported press, so a held key restarts the flow
			// about once a second.
			if (AndroidManager.AndroidButton(KeyCode.Escape))
			{
				if (UserDataManager.GetCountry().ToLower() == "jp")
				{
					title = "確認";
					text = "アプリを終了しますか？";
					positiveText = "終了する";
					negativeText = "戻る";
				}
				else
				{
					title = "Exit";
					text = "Exit the app?";
					positiveText = "Exit";
					negativeText = "Return";
				}
				
				// バックボタン
				MainManager.AdList.Ad ad;
				// offset is the share of 100 not yet claimed by earlier stages, so each percentage
				// is a share of all presses: with 20, 30 and 10 the stages fire 20%, 30% (30/80 of
				// the remaining 80%) and 10% (10/50 of the remaining 50%), leaving 40% for the
				// plain dialog.
				int offset = 100;
				
				// インタースティシャルを生成する
				ad = MainManager.instance.GetAdFlag(8);
				// A missing ad entry ends the press with nothing shown, not even the plain dialog.
				if (ad == null)
				{
					return;
				}
				
				// Random.Range with ints excludes the maximum, so the roll runs from 0 to offset-1
				// and < lets a percentage of 0 never match.
				if (Random.Range(0, offset) < ad.percentage)
				{
					ExchangerPluginAndroid.ShowFinishScreen(false, false);
					return;
				}
				offset -= ad.percentage;
				
				// カスタムダイアログを生成する
				ad = MainManager.instance.GetAdFlag(17);
				if (ad == null)
				{
					return;
				}
				
				if (Random.Range(0, offset) < ad.percentage)
				{
					AppExitDialog.Instance.Open(positiveText, gameObject.name, "Positive", string.Empty, 
						neutralText, negativeText, MainManager.instance.backButtonNeutralUrl);
					return;
				}
				offset -= ad.percentage;
				
				// 広告付き終了ダイアログを生成する
				ad = MainManager.instance.GetAdFlag(24);
				if (ad == null)
				{
					return;
				}
				
				if (Random.Range(0, offset) < ad.percentage)
				{
					NendAppExitDialog.Instance.Open(positiveText, gameObject.name, "Positive", string.Empty, 
						string.Empty, negativeText, string.Empty);
					return;
				}
				offset -= ad.percentage;
				
				
				// The labels set at the start are used only by the ad dialogs; these overwrite
				// them before the plain dialog opens.
				if (UserDataManager.GetCountry().ToLower() == "jp")
				{
					title = "確認";
					text = "アプリを終了しますか？";
					positiveText = "はい";
					negativeText = "いいえ";
				}
				else
				{
					title = "Exit";
					text = "Exit the app?";
					positiveText = "Yes";
					negativeText = "No";
				}
				
				// ダイアログを生成する
				Open();
			}
		}
		
		/// <summary>
			/// リロード成功
		/// </summary>
		private void LoadAdStatusSuccess()
		{
			
		}
		
		/// <summary>
		/// Positive
		/// </summary>
		private void Positive()
		{
			MainManager.instance.ApplicationQuit();
		}
		
		/// <summary>
		/// Negative
		/// </summary>
		private void Negative()
		{
			
		}
	}
}
