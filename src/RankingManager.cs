/*
 * Shows the ranking screen in three modes: star ranking, world ranking filtered by period, and a
 * local list built from saved scores. Two flags plus a Period hold the mode. SwitchTab updates
 * them, sets the tab and period filter objects to match, then requests star or world data from the
 * server. LoadWebDataSuccess stores the reply, shows the player's own rank in star mode, rebuilds
 * rows by cloning a hidden template and resets the scroll panel. A message window shows
 * Loading..., which taps cannot close, or Network error, which they can.
 */
using UnityEngine;
using ObveZa.MonoBehaviour.WWW.Json;
using System.Collections.Generic;

public class RankingManager : MonoBehaviour
{
		
		private const int indexMax = 100;
		/// <summary>
		/// Row n is placed n*90 below the template.
		/// </summary>
		private const float indexHeight = 90f;
		
		//作業用Vector3
		private Vector3 vecTemp;

		//遷移元がステージセレクトだったら
		public static bool stageSelectToRankingFlag = false;
	
		//インデックス
		public RankingIndex indexOriginal;
	
		//ドラッグ制御を行うパネル
		public UIPanel dragPanel;
		//リストで管理
		private List<RankingIndex> indexList = new List<RankingIndex> ();
	
		//ランキングリスト
		public RankList rankList;
		//自分の順位
		private int selfRank = -1;
		
		//フィルタオブジェクト
		public GameObject localFilter;
		public GameObject worldFilter;
		public GameObject starFilter;
		public GameObject yesterdayFilter;
		public GameObject todayFilter;
		public GameObject allFillter;
	
		//ランキング期間
		private enum Period
		{
				/// <summary>
				/// The numeric value is sent as the period parameter: All is 0, Today 1, Yesterday
				/// 2.
				/// </summary>
				All,
				Today,
				Yesterday,
		}
		
		//期間
		private Period period;
		
		//期間フィルタオブジェクト
		public GameObject periodGameobject;
	
		/// <summary>
		/// The two flags encode the mode: Local is local true and star false, Star is false and
		/// true, World is false and false.
		/// </summary>
		private bool localFlag = false;
		private bool starRankingFlag = false;
	
		//jsonCS
		private JsonOperation operation;
	
		//自身の順位表示オブジェクト
		public GameObject selfRankGameObject;
		public UILabel selfRankLabel;
	
		//ロード中
		public GameObject messageWindow;
		public UILabel messageText;
		public GameObject touchFillter;
	
		//ユーザー名入力
		public UIInput uiInput;
	
		void Awake ()
		{
	
		}
	
		void Start ()
		{
				//インデックスリストの作成
				StartIndexList ();
				//タブの初期化
				StartTab ();
				//システムメッセージウィンドウの初期化
				StartMessageWindow ();
				//ユーザー名の初期化
				StartUserName ();
		}
		
		void Update ()
		{
				
				UpdateMessageWindow ();
		}
		
		//リスト作成
		void StartIndexList ()
		{
		}
	
		//インデックスを生成する
		public void CreateIndexList ()
		{
				//すでに登録されているインデックスを削除する
				for (int i = 0; i < indexList.Count; i++) {
						// Rows from the previous load are destroyed so a reload doesn't stack
						// duplicates.
						ObveZa.Basic.GameObject.Destroy (indexList [i].gameObject);
				}
				indexList.Clear ();
				
				//originalが非アクティブっだったらアクティブにする
				if (!indexOriginal.gameObject.activeSelf)
						indexOriginal.gameObject.SetActive (true);
				
				// In local mode the server reply is discarded here and the list is rebuilt from
				// SaveData scores, with rankNo set from the zero-based index.
				if (localFlag) {
						rankList = new RankList();
						List<Tbl_Score> scoreList = SaveData.instance.GetScore();
						
						rankList.rankList = new RankList.Rank[scoreList.Count];
						for (int i = 0; i < scoreList.Count; ++i) {
							rankList.rankList[i] = new RankList.Rank();
							rankList.rankList[i].countryCode = scoreList[i].CountryCode;
							rankList.rankList[i].insertTime = scoreList[i].InsertTime;
							rankList.rankList[i].point = scoreList[i].Score;
							rankList.rankList[i].userName = scoreList[i].Name;
							rankList.rankList[i].rankNo = i;
						}
				}
			
				// Star rows read like ★120; world and local rows read like 120pt.
				string pointPrefix = !starRankingFlag ? string.Empty : "★";
				string pointSuffix = !starRankingFlag ? "pt" : string.Empty;
			
				//表示する上限人数分だけ表示する
				for (int i = 0; i < rankList.rankList.Length; i++) {
						//データ量が少なければ表示しない
						if(rankList.rankList[i].point == 0)
							continue;
                                            
						//オリジナルを複製して作成する
						GameObject clone = Instantiate (indexOriginal.gameObject) as GameObject;
						clone.transform.parent = indexOriginal.transform.parent;
						clone.transform.localPosition = indexOriginal.transform.localPosition;
						clone.transform.localScale = indexOriginal.transform.localScale;
						
						indexList.Add (clone.GetComponent<RankingIndex> ());
						// row counts only added clones, so zero-point entries leave no gap, while
						// the rank label uses i+1 and can skip numbers.
						int row = indexList.Count - 1;
		
						if (rankList.rankList [i] != null) {
							//名前は必ず表示
							indexList [row].playerName.text = rankList.rankList [i].userName;
							indexList [row].rank.text = (i + 1).ToString () + "th";
							indexList [row].date.text = rankList.rankList[i].insertTime;
							indexList [row].point.text = pointPrefix + rankList.rankList[i].point.ToString () + pointSuffix;
							indexList [row].country.text = rankList.rankList[i].countryCode;
							// The flag sprite is the lowercased country code, e.g. JP gives jp.
							indexList[row].countrySprite.spriteName = rankList.rankList[i].countryCode.ToLower();
						}
						
						vecTemp = indexList [row].transform.localPosition;
						// Y comes from the template, so rows stack downward in indexHeight steps.
						vecTemp.y = indexOriginal.transform.localPosition.y - (row * indexHeight);
						
						indexList [row].transform.localPosition = vecTemp;
				}
		
				//元となるindexは非アクティブにする
				indexOriginal.gameObject.SetActive (false);
		}
		
		
		/**************************************************/
		
		//初回処理のタブ制御
		private void StartTab ()
		{
				//初期値
				period = Period.Today;
				// Opens on the star ranking, with Today preselected for when the world tab is
				// chosen.
				starRankingFlag = true;
				
				// An empty name matches no case, so the call skips to the filter update and the
				// first star load.
				SwitchTab (string.Empty);
		}
		
		void SwitchTab (string tabName)
		{		
				// Each case returns when already in that state; period cases are also ignored in
				// local mode.
				switch (tabName) {
						//ローカルランキング表示
						case "Local":
								//すでにtrueなら処理しない
								if (localFlag)
										return;
								localFlag = true;
								starRankingFlag = false;
								break;
						case "Star":  //スターランキング
								//すでにtrueなら処理しない
								if (starRankingFlag && !localFlag)
										return;
								localFlag = false;
								starRankingFlag = true;
								break;
						case "World":   //ワールドランキング
								//すでにワールドなら処理しない
								if (!starRankingFlag && !localFlag)
										return;
								localFlag = false;
								starRankingFlag = false;
								break;
						case "Yesterday":
								//すでにtrueだったり、ローカルならなにもしない
								if (localFlag || period == Period.Yesterday)
										return;
								period = Period.Yesterday;
								break;
						case "Today":
								//すでにtrueだったり、ローカルならなにもしない
								if (localFlag || period == Period.Today)
										return;
										
								period = Period.Today;
								break;
						case "All":
								//すでにtrueだったり、ローカルならなにもしない
								if (localFlag || period == Period.All)
										return;
								period = Period.All;
								break;
				}
				
				//==============================================================
		
				//スターランキング表示中だったら
				if (starRankingFlag) {
						// Star mode hides the star filter, shows the world filter and hides the
						// period selector; other modes do the reverse and also hide the own-rank
						// panel.
						if (starFilter.activeSelf)
								starFilter.SetActive (false);
						if (!worldFilter.activeSelf)
								worldFilter.SetActive (true);
								
								//期間を非アクティブ
								if (periodGameobject.activeSelf)
								periodGameobject.SetActive (false);
				} else {
						if (!starFilter.activeSelf)
								starFilter.SetActive (true);
						if (worldFilter.activeSelf)
								worldFilter.SetActive (false);
								
								//期間アクティブ
								if (!periodGameobject.activeSelf)
								periodGameobject.SetActive (true);
								
								if (selfRankGameObject.activeSelf)
										selfRankGameObject.SetActive (false);
				}
		
				//選択中の期間はフィルタを外す
				if (!starRankingFlag && period == Period.Yesterday) {
						// A period's filter comes off only for the selected period outside star
						// mode; World with Today leaves only todayFilter off.
						if (yesterdayFilter.activeSelf)
								yesterdayFilter.SetActive (false);
				} else {
						if (!yesterdayFilter.activeSelf)
								yesterdayFilter.SetActive (true);
				}
		
				if (!starRankingFlag && period == Period.Today) {
						if (todayFilter.activeSelf)
								todayFilter.SetActive (false);
				} else {
						if (!todayFilter.activeSelf)
								todayFilter.SetActive (true);
				}
		
				if (!starRankingFlag && period == Period.All) {
						if (allFillter.activeSelf)
								allFillter.SetActive (false);
				} else {
						if (!allFillter.activeSelf)
								allFillter.SetActive (true);
				}
		
		
				//==============================================================
		
				//ワールドランキングだったら
				if (!starRankingFlag) {
						//取得
						LoadWebData ();
				} else { //スターランキングだったら
						//スターランキングの取得
						LoadWebDataStar ();
				}
		}
		
		
		/// <summary>
		/// Local mode also sends this request; its success handler then swaps the reply for saved
		/// scores.
		/// </summary>
		private void LoadWebData ()
		{
				// period goes out as its enum number, so Today is sent as 1.
				operation = JsonManager.Create ("http://203.0.113.10:8080/jewels10freeweb/rest/battle/loadRankingList", LoadWebDataSuccess, LoadWebDataFailure, "device_id", Global.deviceId, "country_code", Global.country, "period", ((int)period).ToString (), "sort_type", "2");
				operation.Start ();
				//ローディング画面の表示
				OpenMessageWindow ("Loading...", true);
		}
		
		//スコアアタックランキング取得
		private void LoadWebDataStar ()
		{
				operation = JsonManager.Create ("http://203.0.113.10:8080/jewels10freeweb/rest/battle/loadStarRankingList", LoadWebDataSuccess, LoadWebDataFailure, "device_id", Global.deviceId, "country_code", Global.country, "sort_type", "2");
				operation.Start ();
				//ローディング画面の表示
				OpenMessageWindow ("Loading...", true);
		}
		
		//ランキングのWebアクセス成功
		private void LoadWebDataSuccess ()
		{
				//データがNULLなら通信失敗として扱う
				if (operation.GetJson<RankList> () == null) {
						LoadWebDataFailure ();
						return;
				}
				
				rankList = operation.GetJson<RankList> ();
				
				selfRank = rankList.selfRank;
			
				if (starRankingFlag) {
						if (Global.country == "JP") {
								// The own rank shows only when positive and the player holds at
								// least one stage star; otherwise out of range.
								if (selfRank > 0 && WorldManager.getStageStarsNumAll() > 0)
										selfRankLabel.text = "現在の順位 : [2222FF]" + selfRank + "位";
								else
										selfRankLabel.text = "現在の順位 : [2222FF]圏外";
						} else {
								if (selfRank > 0 && WorldManager.getStageStarsNumAll() > 0)
										selfRankLabel.text = "Your rank : [2222FF]" + selfRank;
								else
										selfRankLabel.text = "Your rank : [2222FF]out of range";
						}
			
						if (!selfRankGameObject.activeSelf)
								selfRankGameObject.SetActive (true);
				}
				//json初期化	
				operation = null;
				//インデックスを生成
				CreateIndexList ();
				CloseMessageWindow ();
				// Keeps the clip x, z and w, sets y to 15 and zeroes the panel's local position,
				// so the rebuilt list starts from the same scroll position each load.
				dragPanel.clipRange = new Vector4 (dragPanel.clipRange.x, 15, dragPanel.clipRange.z, dragPanel.clipRange.w);
				dragPanel.transform.localPosition = Vector3.zero;
		}
		
		//ランキングのWebアクセス失敗
		private void LoadWebDataFailure ()
		{
				// No retry; a tap dismisses the error and any rows from the previous load stay.
				OpenMessageWindow ("Network error", false);
		}
		
		
		//システムメッセージウィンドウ初期化
		private void StartMessageWindow ()
		{
				CloseMessageWindow ();
		}
		
		//システムメッセージウィンドウ更新
		private void UpdateMessageWindow ()
		{
				//フィルタがオフなら
				if (!touchFillter.activeSelf) {
						//画面をタッチしたら
						if (Input.GetMouseButtonUp (0)) {
								//クローズ
								CloseMessageWindow ();
						}
				}	
		}
		
		//ウィンドウを開く(メッセージ内容、フィルターオンオフ)
		private void OpenMessageWindow (string message, bool fillterFlag)
		{
				if (!messageWindow.activeSelf)
						messageWindow.SetActive (true);
				if (touchFillter.activeSelf != fillterFlag)
						touchFillter.SetActive (fillterFlag);
				messageText.text = message;
		}
		
		//ウィンドウを閉じる
		private void CloseMessageWindow ()
		{
				if (messageWindow.activeSelf)
						messageWindow.SetActive (false);
				if (!touchFillter.activeSelf)
						touchFillter.SetActive (true);
		}
		
		
		//*
		// * ユーザー名処理
		// */
		private void StartUserName ()
		{
				// Prefills the name field from save data.
				uiInput.text = SaveData.instance.data.userName;
		}
		
		/// <summary>
		/// Writes the field back to save data, persists it and refreshes user status through
		/// MainManager.
		/// </summary>
		private void SaveUserName ()
		{			
				SaveData.instance.data.userName = uiInput.text;
				SaveData.instance.Save ();
				MainManager.instance.InitUserStatus ();
		}
	
		// back押されたらメニューに戻る
		void TouchBackButton ()
		{
				// Returns to stage select when this screen was reached from there, otherwise to
				// the mode select scene.
				if (stageSelectToRankingFlag)
						SceneManager2.instance.Load ("StageSelect000");
				else
						SceneManager2.instance.Load ("ModeSelect");
		}
	
		/// <summary>
		/// Reply of both ranking endpoints; local mode also builds one of these from saved scores.
		/// </summary>
		[System.Serializable]
		public class RankList
		{
				/**
				 *  ランキングリスト
				 */
				public Rank[] rankList;
		
				/// <summary>
				/// The player's own rank, shown only in star mode.
				/// </summary>
				public int selfRank;
	
				[System.Serializable]
				public class Rank
				{
						/**
						 * 順位
						 */
						public int rankNo;
				
						/**
						 * 総合得点
						 */
						public int point;
				
						//追加	
						public string userName;
						public string countryCode;
						public string insertTime;
				}
	
		}


}
