/*
 * Runs the event screen's three tabs: event details, the star ranking and the reward list, each
 * filled from a web JSON request. Start hides the reward template and asks the server for the
 * current event. If an event exists, eventId is stored and the Star tab opens; otherwise eventId
 * is cleared and the HowTo tab opens. SwitchTab records tabMode, swaps filters and content windows
 * through hideOtherTab, then starts that tab's request. Each success handler parses the reply,
 * builds rows by cloning a hidden template where needed and shows its window, while a shared
 * message window shows Loading... or Network error.
 */
using UnityEngine;
using System.Collections.Generic;
using ObveZa.MonoBehaviour.WWW.Json;

public class EventRankingManager : MonoBehaviour
{
		
		private const int indexMax = 100;
		/// <summary>
		/// Vertical spacing between ranking rows: row n sits n*90 below the template, so row 3 is
		/// 270 lower.
		/// </summary>
		private const float indexHeight = 90f;
		/// <summary>
		/// Spacing between reward rows; the fourth reward, placed while the list holds 3, sits 315
		/// below the template.
		/// </summary>
		private const float rewardIndexHeight = 105f;
		
		//作業用Vector3
		private Vector3 vecTemp;
		
		//タブ(装飾)
		public UISprite howToSprite;
		public UISprite rankSprite;
		public UISprite giftSprite;
		
		//インデックス
		public RankingIndex indexOriginal;
		//リストで管理
		private List<RankingIndex> indexList = new List<RankingIndex>();
		
		//ランキングリスト
		public RankList rankList;
		//自分の順位
		public int selfRank = -1;
		
		//取得した中で最大値の値
		private int rankMax = 200;
		
		//フィルタオブジェクト
		public GameObject howToFilter;
		public GameObject starFilter;
		public GameObject giftFilter;
		
		// ランキングのタブ種別
		enum TabMode
		{
				HowTo,
				Star,
				Gift,
				Max
		}
		
		/// <summary>
		/// Starts as Max, which matches no tab, so the first SwitchTab call for any tab always gets
		/// past its early return.
		/// </summary>
		private TabMode tabMode = TabMode.Max;
		
		//jsonCS
		private JsonOperation operation;
		
		//自身の順位表示オブジェクト
		public GameObject rankingListGameObject;
		public UILabel selfRankLabel;
		
		//ロード中
		public GameObject messageWindow;
		public UILabel messageText;
		public GameObject touchFillter;
	
	
	//*
	// * 応募要項
	// */
		public EventInformation EventInfo;
		private JsonOperation operationInformation;
		public GameObject informationWindow;
		public UILabel informationLabel;
	
		
	//*
	// * イベント報酬
	// */
		public EventReward eventReward;
		private JsonOperation operationReward;
		public GameObject rewardWindow;
		public UILabel rewardLabel;
		public RewardIndex rewardIndexOriginal;
	
	//*
	// * 参加チェック
	// */
		private JsonOperation operationCheckEvent;
		

		
		/// <summary>
		/// Static, so the value outlives this component; -1 means no current event, and the Star
		/// and Gift loaders go straight to their failure path while it is negative. It is set by
		/// CheckEventSuccess, CheckEventFailure and LoadWebDataInformationSuccess.
		/// </summary>
		public static int eventId = -1;
		
		void Awake()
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
		}
		
		void Update ()
		{
				
				// Polled every frame so that a tap can dismiss an error message once touchFillter
				// is off.
				UpdateMessageWindow ();
		}
		
		void StartIndexList ()
		{
		}
		

		//インデックスを生成する
		public void CreateIndexList ()
		{
				//すでに登録されているインデックスを削除する
				for (int i = 0; i < indexList.Count; i++)
				{
						// Rows from an earlier load are destroyed first, so reloading the tab does
						// not stack a second set of rows.
						ObveZa.Basic.GameObject.Destroy (indexList [i].gameObject);
				}
				indexList.Clear ();
				
				//originalが非アクティブっだったらアクティブにする
				if (!indexOriginal.gameObject.activeSelf)
						indexOriginal.gameObject.SetActive (true);
				
				//表示する上限をRankListの数で決める
				int showMax = rankMax;
				// Caps the rows at rankMax (200) or the list length, whichever is smaller; a
				// 50-entry reply gives at most 50 rows.
				if (showMax > rankList.EventUserRankDtoList.Length) {
						showMax = rankList.EventUserRankDtoList.Length;
				}
				
				//表示する上限人数分だけ表示する
				for (int i = 0; i < showMax; i++) {
						//データ量が少なければ表示しない
						if(rankList.EventUserRankDtoList[i].userValue == 0)
							continue;

						//オリジナルを複製して作成する
						GameObject clone = Instantiate (indexOriginal.gameObject) as GameObject;
						// The template was made active above so clones start active. Each clone is
						// parented beside it and copies its local position and scale before its y
						// is moved, and the template is hidden again after the loop.
						clone.transform.parent = indexOriginal.transform.parent;
						clone.transform.localPosition = indexOriginal.transform.localPosition;
						clone.transform.localScale = indexOriginal.transform.localScale;
						
						indexList.Add (clone.GetComponent<RankingIndex> ());
						// row counts only clones actually added, so entries skipped for a zero
						// value leave no gap in the layout.
						int row = indexList.Count - 1;
		
						if (rankList.EventUserRankDtoList [i] != null) {
								//名前は必ず表示
								indexList [row].playerName.text = rankList.EventUserRankDtoList [i].userName;
								// The label uses the list index, not row: values 50, 0, 30 give
								// two rows labelled 1th and 3th.
								indexList [row].rank.text = (i + 1).ToString () + "th";
								//日付
								indexList [row].date.text = string.Empty;
								indexList [row].point.text = "★" + rankList.EventUserRankDtoList [i].userValue.ToString ();
								//国
								indexList [row].country.text = rankList.EventUserRankDtoList [i].countryCode;
										
								// The flag sprite is the lowercased country code, e.g. JP gives
								// jp.
								indexList [row].countrySprite.spriteName = rankList.EventUserRankDtoList[i].countryCode.ToLower();
						}
						
						vecTemp = indexList [row].transform.localPosition;
						// Y is taken from the template rather than the clone, so rows stack
						// downward in indexHeight steps whatever the clone's position.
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
				// The reward template stays hidden; CreateRewardIndex activates each clone it
				// makes.
				rewardIndexOriginal.gameObject.SetActive(false);
				// The current-event reply decides the first tab: Star when an event bean comes
				// back, HowTo otherwise.
				CheckEvent();
		}
		
		void SwitchTab (string tabName)
		{		
				// Each case returns early when its tab is already selected, so repeated taps don't
				// refetch. Otherwise it records the tab, updates the filters and starts that tab's
				// request. Any other name does nothing.
				switch (tabName) {
						case "HowTo":  //イベント情報に切り替え
								//すでにtrueなら処理しない
								if (tabMode == TabMode.HowTo)
										return;
        			tabMode = TabMode.HowTo;
        			hideOtherTab(howToFilter);
								LoadWebDataInformation();
								break;
						case "Star":  //スター(自分の順位含む)
								//すでにtrueなら処理しない
								if (tabMode == TabMode.Star)
										return;
								tabMode = TabMode.Star;
								hideOtherTab(starFilter);
								
								//スターランキングの取得
								LoadWebDataStar ();
								break;
						case "Gift":  //イベント賞品に切り替え
								//すでにtrueなら処理しない
								if (tabMode == TabMode.Gift)
								 		return;
						 		tabMode = TabMode.Gift;
								hideOtherTab(giftFilter);
								LoadWebDataReward();
								break;
				}
		}
		//タブ操作により他のタブを無効にする
		private void hideOtherTab (GameObject mainObject)
	 {
		// For every tab other than the chosen one, its filter is switched on and its content
		// window hidden. The chosen tab's content is shown later by that tab's success handler,
		// not here.
		if(mainObject != howToFilter){
			if(!howToFilter.activeSelf) howToFilter.SetActive(true);
			//フィルタ機能が生きている状態ならオフにする
			if(informationWindow.activeSelf) informationWindow.SetActive(false);
		}
		if(mainObject != starFilter)
		{
			if(!starFilter.activeSelf) starFilter.SetActive(true);
			//フィルタ機能が生きている状態ならオフにする
			if(rankingListGameObject.activeSelf) rankingListGameObject.SetActive(false);
		}
		if(mainObject != giftFilter)
		{
			if(!giftFilter.activeSelf) giftFilter.SetActive(true);
			//フィルタ機能が生きている状態ならオフにする
			if(rewardWindow.activeSelf) rewardWindow.SetActive(false);
		}
		//選択中のタブのフィルタはオフにする
		if(mainObject.activeSelf)
			mainObject.SetActive(false);
	 }
		
		//スコアアタックランキング取得
		private void LoadWebDataStar ()
		{
			// With no known event the request is never sent; control goes straight to the failure
			// handler and its error message.
			if(eventId < 0)
			{
				LoadWebDataFailure();
				return;
			}
			operation = JsonManager.Create ("http://203.0.113.10:8080/jewels10freeweb/rest/battle/LoadEventUserRank", LoadWebDataSuccess, LoadWebDataFailure, "device_id",Global.deviceId, "event_id", eventId.ToString() ,"type_id","4");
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
				
				// rankList keeps this reply until the next successful load replaces it.
				rankList = operation.GetJson<RankList> ();
			
				// A userRank of 0 or less is shown as out of range instead of a number.
				selfRank = rankList.SelfUserRankDto.userRank;
				// Only JP gets Japanese text; every other country code gets English.
				if (Global.country == "JP") {
					if (selfRank > 0)
						selfRankLabel.text = "現在の順位 : [2222FF]" + selfRank + "位";
					else
						selfRankLabel.text = "現在の順位 : [2222FF]圏外";
				} else {
					if (selfRank > 0)
						selfRankLabel.text = "Your rank : [2222FF]" + selfRank;
					else
						selfRankLabel.text = "Your rank : [2222FF]out of range";
				}
				if (!rankingListGameObject.activeSelf)
						rankingListGameObject.SetActive (true);
				//json初期化	
				operation = null;
				//インデックスを生成
				CreateIndexList ();
				// Closing also switches touchFillter back on, ready for the next Loading window.
				CloseMessageWindow ();
		}
		
		//ランキングのWebアクセス失敗
		private void LoadWebDataFailure ()
		{
				// Opened with the filter off, so UpdateMessageWindow lets a tap close it.
				OpenMessageWindow ("Network error", false);
				SwitchTab("Star");
		}
		
		
		//システムメッセージウィンドウ初期化
		private void StartMessageWindow ()
		{
				// Leaves the screen with no message window and touchFillter active.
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
				// Loading passes true, keeping touchFillter on so taps cannot dismiss the window
				// while a request runs; errors pass false so a tap can.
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
		
		
		
		private void LoadWebDataInformation ()
		{
				// Same endpoint as CheckEvent; here the reply fills the details text as well.
				operationInformation = JsonManager.Create ("http://203.0.113.10:8080/jewels10freeweb/rest/battle/LoadCurrentEvent", LoadWebDataInformationSuccess, LoadWebDataInformationFailure, "device_id",Global.deviceId);
				operationInformation.Start ();
				//ローディング画面の表示
				OpenMessageWindow ("Loading...", true);
		}
		
		//イベント情報のWebアクセス成功
		private void LoadWebDataInformationSuccess ()
		{
				//データがNULLなら通信失敗として扱う
				if (operationInformation.GetJson<EventInformation> () == null) {
						LoadWebDataInformationFailure ();
						return;
				}
				
				EventInfo = operationInformation.GetJson<EventInformation> ();
				operationInformation = null;

				// The window is closed before the bean check, so a reply without an event ends
				// with no message, no details window and eventId unchanged.
				CloseMessageWindow ();
				//寝てたらEventInfoBeanがnullになるのでひとまず弾く
				if(EventInfo.EventInfoBean == null)
					return;
				
				// A null description drops only its heading; null concatenates as empty text, so
				// its blank-line gap is still appended.
				if (Global.country == "JP") {
						informationLabel.text = 
							EventInfo.EventInfoBean.eventName + "\n\n"	
            	+ "◆イベント期間:\n" + EventInfo.EventInfoBean.ttlStartDatetime + " ～ " + EventInfo.EventInfoBean.ttlEndDatetime + "\n\n"
            	+ (EventInfo.EventInfoBean.description01 != null ? "◆説明:\n" : "") + EventInfo.EventInfoBean.description01 + "\n\n"
            	+ (EventInfo.EventInfoBean.description02 != null ? "◆ルール:\n" : "") + EventInfo.EventInfoBean.description02 + "\n\n"
            	+ (EventInfo.EventInfoBean.description03 != null ? "◆注意事項:\n" : "") + EventInfo.EventInfoBean.description03 + "\n\n";
				} else {
						informationLabel.text = 
							EventInfo.EventInfoBean.eventNameEn + "\n\n"	
            	+ "Event period:\n" + EventInfo.EventInfoBean.ttlStartDatetime + " ～ " + EventInfo.EventInfoBean.ttlEndDatetime + "\n\n"
            	+ (EventInfo.EventInfoBean.description01En != null ? "◆Information:\n" : "") + EventInfo.EventInfoBean.description01En + "\n\n"
            	+ (EventInfo.EventInfoBean.description02En != null ? "◆Rule:\n" : "") + EventInfo.EventInfoBean.description02En + "\n\n"
            	+ (EventInfo.EventInfoBean.description03En != null ? "◆Notes:\n" : "") + EventInfo.EventInfoBean.description03En + "\n\n";
				}
			
				if (!informationWindow.activeSelf)
						informationWindow.SetActive (true);

			// eventId is refreshed only when event details arrived, after the label is built.
			eventId = EventInfo.EventInfoBean.eventId;
		}
		
		//イベント情報のWebアクセス失敗
		private void LoadWebDataInformationFailure ()
		{
				OpenMessageWindow ("Network error", false);
				SwitchTab("HowTo");
		}
	

		private void LoadWebDataReward ()
		{
			// Old reward rows are cleared only once an event id is known, just before the request
			// is sent.
			if(eventId < 0)
			{
				LoadWebDataRewardFailure();
				return;
			}
			for (int i = 0; i < rewardIndexList.Count; i++) {
				GameObject.Destroy(rewardIndexList[i].gameObject);
			}
			rewardIndexList.Clear();
				
				operationReward = JsonManager.Create ("http://203.0.113.10:8080/jewels10freeweb/rest/battle/LoadEventRewards", LoadWebDataRewardSuccess, LoadWebDataRewardFailure, "device_id",Global.deviceId,"event_id",eventId.ToString());
				operationReward.Start ();
				//ローディング画面の表示
				OpenMessageWindow ("Loading...", true);
		}
		
		//イベント報酬のWebアクセス成功
		private void LoadWebDataRewardSuccess ()
		{
				//データがNULLなら通信失敗として扱う
				if (operationReward.GetJson<EventReward> () == null) {
						LoadWebDataRewardFailure ();
						return;
				}
				
				eventReward = operationReward.GetJson<EventReward> ();
				operationReward = null;
				
				CloseMessageWindow ();
				
				// Rows are built from the parsed reply before the reward window is made visible.
				CreateRewardIndex(eventReward);
				
				if(!rewardWindow.activeSelf) rewardWindow.SetActive(true);
		}
		
		//イベント報酬のWebアクセス失敗
		private void LoadWebDataRewardFailure ()
		{
				OpenMessageWindow ("Network error", false);
				SwitchTab("Gift");
		}
		
		private List<RewardIndex> rewardIndexList = new List<RewardIndex>();
		private void CreateRewardIndex(EventReward data)
		{
				string rankPrefix = Global.country == "JP" ? "" : "Rank.";
				string rankSuffix = Global.country == "JP" ? "位" : string.Empty;
			
				for (int i = 0; i < data.EventRewardBeanList.Length; i++) {
						
					// Instantiating the component returns the clone's RewardIndex directly, so no
					// GetComponent call is needed.
					RewardIndex clone = Instantiate (rewardIndexOriginal) as RewardIndex;
					clone.transform.parent = rewardIndexOriginal.transform.parent;
					clone.transform.localScale = rewardIndexOriginal.transform.localScale;
					// Placement uses rewardIndexList.Count before this clone is added, so reward k
					// sits k*105 below the template.
					clone.transform.localPosition = rewardIndexOriginal.transform.localPosition + Vector3.down * rewardIndexHeight * rewardIndexList.Count;
					// Clones must be activated explicitly because StartTab hid the template they
					// copy.
					clone.gameObject.SetActive(true);
					
					clone.id = data.EventRewardBeanList[i].id;
					clone.presentType = data.EventRewardBeanList[i].presentCatId;
					clone.elementVolume = data.EventRewardBeanList[i].presentVolume;
					
					clone.getCountLabel.text = clone.elementVolume.ToString ();
					// For JP a bracket reads 1位 ～ 10位; elsewhere it reads Rank.1 ～ 10, the prefix
					// appearing only before the start value.
					clone.getRankLabel.text = 
									rankPrefix + data.EventRewardBeanList[i].ptNeededStart + rankSuffix + " ～ " + data.EventRewardBeanList[i].ptNeededEnd + rankSuffix;
					if (Global.country == "JP") {
							clone.itemNameLabel.text = data.EventRewardBeanList[i].description;
					} else {
							clone.itemNameLabel.text = data.EventRewardBeanList[i].descriptionEn;
						
					}
							
					// presentCatId is cast to BuyButton.Category to pick the icon. An unlisted
					// value keeps the template's icon and replaces the item name with a
					// version-unsupported message.
					switch ((BuyButton.Category)clone.presentType) {
					
							case BuyButton.Category.ContinueTicket:
									clone.icon.spriteName = "continue";
									break;
							case BuyButton.Category.LifeUp:
									clone.icon.spriteName = "life";
									break;
							case BuyButton.Category.Hammer:
									clone.icon.spriteName = "sword";
									break;
							case BuyButton.Category.Rainbow:
									clone.icon.spriteName = "block_19_1";
									break;
						case BuyButton.Category.LifeLimitPlus:
								clone.icon.spriteName = "add_life";
								break;
						case BuyButton.Category.Diamond_1:
								clone.icon.spriteName = "diamond_3";
								break;
						case BuyButton.Category.StageUnlock:
								clone.icon.spriteName = "frame_6_1";
								break;
						case BuyButton.Category.DifficultStageUnlock:
								clone.icon.spriteName = "frame_6_6";
								break;
						default:
									clone.itemNameLabel.text = Global.country == "JP" ? "バージョン未対応" : "Version not supported";
									break;
							
					}
					
					rewardIndexList.Add(clone);
				}
		}
	// back押されたらメニューに戻る
	void TouchBackButton()
	{
		// Always returns to the StageSelect000 scene.
		SceneManager2.instance.Load("StageSelect000");
	}
	
	//*
	// * イベント参加チェック
	// * eventが開催中ならイベントランキング、それ以外ならイベント説明画面
	// */
	
	public void CheckEvent()
	{		
		operationCheckEvent = JsonManager.Create ("http://203.0.113.10:8080/jewels10freeweb/rest/battle/LoadCurrentEvent", CheckEventSuccess, CheckEventFailure, "device_id",Global.deviceId);
		operationCheckEvent.Start ();
	}
	//参加情報があった時
	private void CheckEventSuccess()
	{
				//データがNULLなら通信失敗として扱う
				if (operationCheckEvent.GetJson<EventInformation> () == null) {
						CheckEventFailure ();
						return;
				}
				
				EventInformation tmpInfo = operationCheckEvent.GetJson<EventInformation> ();

				operationCheckEvent = null;
				
				// A reply without an event bean is handled as no event at all.
				if (tmpInfo.EventInfoBean == null) {
						CheckEventFailure ();
						return;
				}
				
				eventId = tmpInfo.EventInfoBean.eventId;

				SwitchTab("Star");
	}
	
	//参加情報がなかった時
	private void CheckEventFailure ()
	{
		// With eventId at -1, later Star and Gift requests fail without contacting the server.
		eventId = -1;
		SwitchTab("HowTo");
	}
		
		
		
		
		/// <summary>
		/// Shape of the LoadEventUserRank reply as read through GetJson&lt;RankList&gt;.
		/// </summary>
		[System.Serializable]
		public class RankList
		{
				/**
				 *  自分のランキング
				 */
				public SelfRank SelfUserRankDto;
				
				/**
				 *  EventUserRankDtoListリスト
				 */
				public EventUserRankList[] EventUserRankDtoList;
	
		
				/// <summary>
				/// Only userRank is read from the player's own entry.
				/// </summary>
				[System.Serializable]
				public class SelfRank
				{
						public string deviceId;
						public int userRank;
						public string userName;
						public string countryCode;
						public int userValue;
				}
	
				/// <summary>
				/// Same fields as SelfRank; CreateIndexList reads userName, countryCode and
				/// userValue from each entry.
				/// </summary>
				[System.Serializable]
				public class EventUserRankList
				{
						public string deviceId;
						public int userRank;
						public string userName;
						public string countryCode;
						public int userValue;
				}	
		
		}
		
		
	
		/// <summary>
		/// Reply of LoadCurrentEvent, read by both CheckEvent and the HowTo tab; both treat a null
		/// EventInfoBean as no current event.
		/// </summary>
		[System.Serializable]
		public class EventInformation
		{
			public EventInfoDto EventInfoBean;
			/**
			 *  イベント情報
			 */
			[System.Serializable]
			public class EventInfoDto
			{
						/**
						 *  イベント情報
						 */
						public int eventId;
						public string eventName;
						public int rankingType01;
						public int rankingType02;
						public int rankingType03;
						public string eventStartDatetime;
						public string eventEndDatetime;
						/// <summary>
						/// The ttl start and end times are what the details text shows as the event
						/// period.
						/// </summary>
						public string ttlStartDatetime;
						public string ttlEndDatetime;
						public string description01;
						public string description02;
						public string description03;
						public int rewardFlag;
						public int activeFlag;
						public string eventNameEn;
						public string description01En;
						public string description02En;
						public string description03En;
			}
		}
	
	
		/// <summary>
		/// Reward reply; each entry becomes one row in CreateRewardIndex.
		/// </summary>
		[System.Serializable]
		public class EventReward
		{
				/**
				 *  イベントランキング報酬リスト
				 */
				public EventRewardDto[] EventRewardBeanList;
	
				[System.Serializable]
				public class EventRewardDto
				{
						public int id;
						public string eventId;
						public int rankingCatId;
						public int rankingStatus01;
						/// <summary>
						/// ptNeededStart and ptNeededEnd are printed as the rank bracket on each
						/// reward row.
						/// </summary>
						public int ptNeededStart;
						public int ptNeededEnd;
						public int presentCatId;
						public int presentId;
						public int presentVolume;
						public string description;
						public string descriptionEn;
				}
		}
	
}
