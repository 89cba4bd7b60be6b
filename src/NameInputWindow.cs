/*
 * Asks once for a player name. On start it opens a prompt unless a PlayerPrefs flag records an
 * earlier entry, prefilling any saved name. SaveUserName stores the name and sets that flag.
 */
using UnityEngine;

public class NameInputWindow : MonoBehaviour
{
				//PlayerPrefsに入力完了を保存するためのセーブキー
				private const string AlreadyNameInputFlag_SaveKey = "AlreadyNameInputFlag";

				//入力した名前を取得するためのオブジェクト
				public UIInput inputName;
		
				public MessageWindow window;
		
				// Use this for initialization
				void Start ()
				{
						//すでに入力が完了していたら処理しない
						if (PlayerPrefs.GetInt(AlreadyNameInputFlag_SaveKey, 0) == 1) return;
			
						//Saveして再生成したら再生成前の入力文字列を引っ張り出すために使う
						inputName.text = SaveData.instance.data.userName;
			
						window.text = Global.country == "JP" ? "名前を入力してください" : "Please enter your name";
						window.openFlag = true;
				}
		
				// Update is called once per frame
				void Update ()
				{
			
				}
		
				//名前入力完了
				private void SaveUserName ()
				{			
						// In the Ranking scene the name is also copied into RankingManager's input
						// field; the Event scene, like any other, skips this.
						switch (Application.loadedLevelName) {
								case "Ranking":
										RankingManager rankingManager = FindObjectOfType (typeof(RankingManager)) as RankingManager;
										rankingManager.uiInput.text = inputName.text;
										break;
				
								case "Event":
					
										break;
						}
			
						SaveData.instance.data.userName = inputName.text;
						SaveData.instance.Save ();
						MainManager.instance.InitUserStatus ();
			
						//入力完了を保存する。起動時に再度確認しない。
						PlayerPrefs.SetInt(AlreadyNameInputFlag_SaveKey, 1);
				}
}
