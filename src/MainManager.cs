/*
 * Acts as the game's central hub. At startup it registers one instance and starts background
 * music. It then credits chance points and the stage play-lock timer for time spent offline, and
 * sends HTTP JSON requests for user status, ad probabilities, the information dialog and login
 * history. Each frame it advances play time, refills chance points up to the cap, counts down the
 * play lock and runs a delayed dialog opener. All progress lives in SaveData.instance.data, which
 * other managers share. The logoutTime written on pause or quit is what the Init methods subtract
 * from on resume, so pause saving must come before resume initialisation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using JsonFx.Json;
using ObveZa.Android;
using ObveZa.Android.Ad;
using ObveZa.Native.iPhone;
using ObveZa.Ios2x;
using ObveZa.MonoBehaviour.Singleton;
using ObveZa.MonoBehaviour.WWW.Json;

/// <summary>
/// 遊びの母体となっているクラスです
/// 時間の管理やチャンスポイントの管理etc・・・
/// </summary>
public class MainManager:MonoBehaviour
{
	/// <summary>
	/// クリック音
	/// </summary>
	public AudioSource touchSound;
	
	/// <summary>
	/// BGM用オーディオソース
	/// </summary>
	public static AudioSource bgm = null;
	
	/// <summary>
	/// メッセージウィンドウ
	/// </summary>
	public MessageWindow messageWindow;
	
	/// <summary>
	/// MainManagerのインスタンス
	/// </summary>
	public static MainManager instance
	{
		// Set by InitInstance during Awake; the first MainManager to wake keeps it, and any later
		// one deactivates and destroys itself.
		get;
		private set;
	}
	
	////////////////////////////////////////////////////////////
	#region ユーザーステータス
	
	/// <summary>
	/// ユーザーステータスのデータ
	/// </summary>
	[System.SerializableAttribute]
	public class UserStatus
	{
		/// <summary>
		/// Response shape of the status update request; only user_id and deviceId are read back, in
		/// SaveUserStatusFinish.
		/// </summary>
		public int user_id = 0;
		public string deviceId = null;
		public string user_state01 = null;
		public string user_state02 = null;
		public string user_state03 = null;
		public string user_state04 = null;
		public string user_state05 = null;
		public bool status = false;
		public bool eof = false;
	}
	
	/// <summary>
	/// ユーザーステータス
	/// </summary>
	private UserStatus userStatus = null;
	
	/// <summary>
	/// ユーザーステータスのJSONオペレート
	/// </summary>
	private JsonOperation userStatusOperation = null;
	
	/// <summary>
	/// ユーザーステータスの送信中フラグ
	/// </summary>
	private bool sendUserStatus = false;
	
	#endregion
	
	////////////////////////////////////////////////////////////
	#region 広告ステータス
	
	/// <summary>
	/// 広告開幕確率リスト
	/// </summary>
	[System.SerializableAttribute]
	public class AdList
	{
		/// <summary>
		/// One server-side ad slot. GetAdFlag finds it by id, percentage is compared against a roll
		/// in 0..99, and string01/string02 carry a label and URL for ids 2, 3 and 4; state01 picks
		/// a provider for id 26.
		/// </summary>
		[System.SerializableAttribute]
		public class Ad
		{
			public int id;
			public int appearanceId;
			public int percentage;

			public int state01;
			public int state02;
			public int state03;
			public int state04;
			public int state05;
			public int state06;
			public string string01;
			public string string02;
		}
		public Ad[] adList = null;
	}
	/// <summary>
	/// 広告開幕確率リスト
	/// </summary>
	public AdList adList = null;
	
	/// <summary>
	/// 広告ステータスのJSONオペレート
	/// </summary>
	private JsonOperation adStatusOperation = null;
	
	/// <summary>
	/// AndroidのBACKボタン
	/// </summary>
	private AndroidBackButton androidBackButton = null;
	

	/// <summary>
	/// BACKボタンのダイアログで真ん中のボタンを押した時のURL
	/// </summary>
	[HideInInspector]
	public string backButtonNeutralUrl = null;
	
	#endregion
	
	////////////////////////////////////////////////////////////
	#region ユーザーログイン
	
	/// <summary>
	/// ユーザーを識別する為の端末IDのJSONオペレート
	/// </summary>
	private JsonOperation firstLoginOperation = null;
	
	/// <summary>
	/// ユーザーログインのJSONオペレート
	/// </summary>
	private JsonOperation userLoginOperation = null;
	
	/// <summary>
	/// ユーザーログインの送信中フラグ
	/// </summary>
	private bool sendUserLogin = false;
	
	#endregion

	////////////////////////////////////////////////////////////
	#region インフォーメーションダイアログ
	
	/// <summary>
	/// ランダムインフォメーションフラグのデータ
	/// </summary>
	[System.SerializableAttribute]
	public class IncentiveFlag
	{
		[System.SerializableAttribute]
		public class Attribute
		{
			public int id;					//広告ID(SMALLINT)
			public int activeFlg;			//有効フラグ(BOOLEAN)
			public string startDatetime;	//表示期間開始(DATETIME)
			public string endDatetime;		//表示期間最終(DATETIME)
			public int dispType;			//表示タイミング(SMALLINT)
			public int intervalType;		//表示間隔率		(離脱回数で初期値1)
			public int intervalVolume;		//表示設定率入力値(離脱回数で初期値20)
			public int stateCode;			//カウントダウンステータスフラグ(離脱回数で初期値50)
			public int isOneTimeOnly;		//ユーザーごとに1回だけタップ制御フラグ(1回だけは-1)
			public int incentiveType;		//インセンティブ発生ユーザー扱い(SMALLINT)
			public int incentiveVolume;		//インセンティブアイテム量設定(SMALLINT)
			public string title;			//タイトルテキスト(V)
			public string message;			//メッセージテキスト(V)
			public string textOk;			//OKテキスト(V)
			public string textNg;			//キャンセルテキスト(V)
			public string imageName;		//イメージリソース名称(V)
			public string url;				//URL　“http://” ＋URL名(V)
		}
		/// <summary>
		/// Entries are filtered in LoadIncentiveFlagSuccess: the first with activeFlg 1 is used,
		/// intervalVolume divides loginTotal, intervalType is a minimum stage count, isOneTimeOnly
		/// -1 limits it to one OK, and incentiveType 1 to 3 picks the reward.
		/// </summary>
		public Attribute[] incentive_list = null;
	}
	
	/// <summary>
	/// 情報表示用フラグのJSONオペレート
	/// </summary>
	private JsonOperation incentiveFlagOperation = null;
	
	/// <summary>
	/// 順番に実行するJSON操作の待ち行列
	/// </summary>
	private List<JsonOperation> operationList = new List<JsonOperation>();

	/// <summary>
	/// 情報表示用フラグデータ
	/// </summary>
	private IncentiveFlag incentiveFlag = null;
	
	/// <summary>
	/// インフォーメーションダイアログ
	/// </summary>
	public MessageWindow informationDialog;
	
	/// <summary>
	/// インフォメーションダイアログのタイトルラベル
	/// </summary>
	public UILabel informationDialogTitle;
	
	/// <summary>
	/// インフォメーションダイアログの右ボタンラベル
	/// </summary>
	public UILabel informationDialogPositiveLabel;
	
	/// <summary>
	/// インフォメーションダイアログの左ボタンラベル
	/// </summary>
	public UILabel informationDialogNegativeLabel;
	
	/// <summary>
	/// インフォメーションダイアログの表示位置
	/// </summary>
	private int incentiveDispType = 0;

	/// <summary>
	/// インフォメーションダイアログ表示まで待つタイマー
	/// </summary>
	private float dialogOpenTimer = 0;

	/// <summary>
	/// インフォメーションダイアログを一回表示する為のフラグ
	/// </summary>
	private bool[] incentiveMessageEndFlags = new bool[5];
	
	/// <summary>
	/// インフォメーションダイアログのインデックス番号
	/// </summary>
	private int attributeIndex = 0;

	#endregion
	
	////////////////////////////////////////////////////////////
	#region デバッグ
	
	/// <summary>
	/// デバッグモード
	/// </summary>
	public bool debugFlag = false;
	
	/// <summary>
	/// デバッグ表示
	/// </summary>
	public bool debugPrintFlag = false;
	
	/// <summary>
	/// リセットフラグ
	/// </summary>
	public bool clearFlag = false;
	
	/// <summary>
	/// セーブデータ
	/// </summary>
	public SaveData saveData;
	
	/// <summary>
	/// デバッグ用視点オブジェクト
	/// </summary>
	public GameObject debugView;
	
	#endregion
	
	////////////////////////////////////////////////////////////

	/// <summary>
	/// Awake
	/// </summary>
	private void Awake()
	{
		// InitDebug still runs on a duplicate, because InitInstance only returns and Destroy takes
		// effect at the end of the frame.
		InitInstance();
		InitDebug();
	}

	/// <summary>
	/// 開始時の初期化
	/// </summary>
	private void Start()
	{
		// Order matters: InitChancePoint and InitStagePlayLockTimer use the logoutTime from the
		// last save, and InitFirstLogin must test loginTotal before InitUserLogin increments it
		// for this launch. OpenInformationDialog(0) requests the dialog for the launch timing.
		InitBGM();
		InitChancePoint();
		InitStagePlayLockTimer();
		InitPlayTime();
		
		InitUserStatus();
		InitAdvertisement();
		OpenInformationDialog(0);
		InitFirstLogin();
		InitUserLogin();
	}
	
	/// <summary>
	/// 毎フレームの更新
	/// </summary>
	private void Update()
	{
		// Play time, chance refill and the lock timer all advance by Time.deltaTime, so they slow
		// or stop with Time.timeScale.
		UpdatePlayTime();
		UpdateChancePoint();
		UpdateStagePlayLockTimer();
		UpdateInformationDialog();
	}
	
	private void LateUpdate()
	{
	}
	private void FixedUpdate()
	{
	}
	private void OnDestroy()
	{
	}
	
	/// <summary>
	/// 有効化された時
	/// </summary>
	private void OnEnable()
	{
	}
	
	/// <summary>
	/// 無効化された時
	/// </summary>
	private void OnDisable()
	{
	}

	/// <summary>
	/// ポーズ時に呼ばれるコールバック
	/// </summary>
	private void OnApplicationPause(bool pause)
	{
		// SaveUserStatus sends playTime before SaveUserLogin adds this session's seconds, so the
		// server gets the value from before the pause. SaveUserLogin writes logoutTime, which the
		// resume branch measures offline time from.
		if (pause == true)
		{
			SaveUserStatus();
			SaveUserLogin();
			SetNotification();
		}
		else
		{
			// Resetting startTime makes the next SaveUserLogin add only the seconds since resume.
			// The Init calls then subtract the time elapsed since the logoutTime written on pause.
			startTime = (int)Time.realtimeSinceStartup;
			InitPlayTime();
			InitChancePoint();
			InitStagePlayLockTimer();
			InitNotification();
		}
	}

	/// <summary>
	/// フォーカスが変化した時に呼ばれるコールバック
	/// </summary>
	private void OnApplicationFocus(bool focus)
	{
	}
	
	/// <summary>
	/// 終了時に呼ばれるメソッド
	/// </summary>
	private void OnApplicationQuit()
	{
	}
	
	/// <summary>
	/// インスタンスを初期化する
	/// </summary>
	private void InitInstance()
	{
		//重複していたら消す
		if (instance != null)
		{
			// Deactivating first stops this copy's Update and other callbacks for the rest of the
			// frame before the deferred Destroy runs.
			this.gameObject.SetActive(false);
			Destroy(this.gameObject);
			return;
		}
		
		//インスタンス登録
		instance = this;
	}
	
	////////////////////////////////////////////////////////////

	/// <summary>
	/// BGMを再生
	/// </summary>
	private void InitBGM()
	{
		//音オブジェクト取得
		bgm = this.gameObject.GetComponent<AudioSource>();
		// bgm is static and comes from this object's AudioSource. muteFlag is checked only here,
		// so later mute changes must stop or play bgm themselves.
		if (SaveData.instance.data.muteFlag == false)
		{
			bgm.Play();
		}
	}
	
	/// <summary>
	/// 終了時の処理
	/// </summary>
	public void ApplicationQuit()
	{
		SaveUserStatus();
		SaveUserLogin();
		SetNotification();
		// Quitting is deferred to the coroutine so the two requests just started can report back
		// first.
		StartCoroutine(Wait());
	}
	
	/// <summary>
	/// 終了時の処理の終了を待つ
	/// </summary>
	public IEnumerator Wait()
	{
		//処理が終わるのを待つ
		while(sendUserStatus == true || sendUserLogin == true)
		{
			yield return null;
		}
		// Reached once both send flags have been cleared by a success or failure callback.
		ObveZa.Android.Ad.MediationAdManager.DestroyAd();
		Application.Quit();
	}

	////////////////////////////////////////////////////////////
	#region チャンスポイント
	
	/// <summary>
	/// チャンスポイントを初期化する
	/// </summary>
	private void InitChancePoint()
	{
		//ゲーム終了時から経過した時間を
		//チャンスポイント追加タイマーから引く
		SaveData.instance.data.addChanceTimer -= (System.DateTime.Now.Ticks - SaveData.instance.data.logoutTime) / System.TimeSpan.TicksPerSecond;
		
		//チャンスポイントが最大値以下だったら再度追加の処理を行う
		while(SaveData.instance.data.addChanceTimer < 0)
		{
			//チャンスポイントが最大値以下だったら
			if (SaveData.instance.data.chancePoint < SaveData.chanceMax + SaveData.instance.data.addChance)
			{
				//チャンスポイントを追加し追加タイマーをリセット
				SaveData.instance.data.chancePoint++;
				// The offline gap is measured in whole seconds: the tick difference divided by
				// TicksPerSecond, truncated. Example with addChanceTime 600: a timer of 100 after
				// 1000 s offline becomes -900; one point makes it -300, another makes it 300 and
				// the loop stops, so two points are gained.
				SaveData.instance.data.addChanceTimer += SaveData.addChanceTime;
			}
			//チャンスポイントが最大値以上だったら抜ける
			else
			{
				// At the cap, the leftover offline time is dropped and a full interval is
				// restarted.
				SaveData.instance.data.addChanceTimer = SaveData.addChanceTime;
				break;
			}
		}
	}
	
	/// <summary>
	/// チャンスポイントの増分処理
	/// </summary>
	private void UpdateChancePoint()
	{
		//チャンスポイントが最大値以下しか増えない
		if (SaveData.instance.data.chancePoint < SaveData.chanceMax + SaveData.instance.data.addChance)
		{
			//チャンスポイントの増分処理
			SaveData.instance.data.addChanceTimer -= Time.deltaTime;
			// Any overshoot below zero is discarded, because the timer is reset to a full interval
			// rather than increased by it.
			if (SaveData.instance.data.addChanceTimer < 0)
			{
				SaveData.instance.data.chancePoint++;
				SaveData.instance.data.addChanceTimer = SaveData.addChanceTime;
			}
		}
		//チャンスポイントが最大だったら止める
		else
		{
			// While at the cap the timer is held full, so spending a point restarts a whole
			// interval.
			SaveData.instance.data.addChanceTimer = SaveData.addChanceTime;
		}
	}
	
	#endregion
	
	////////////////////////////////////////////////////////////

	/// <summary>
	/// プレイ時間の初期化
	/// </summary>
	private void InitPlayTime()
	{
		// Reloads the saved whole-second total. UpdatePlayTime then adds frame time on top, and
		// this value is not written back here.
		playTimeTotal = SaveData.instance.data.playTime;
	}
	
	/// <summary>
	/// プレイ時間の加算
	/// </summary>
	private void UpdatePlayTime()
	{
		playTimeTotal += Time.deltaTime;
	}
	
	////////////////////////////////////////////////////////////

	/// <summary>
	/// JSON操作セット
	/// </summary>
	private void AddJsonOperation(JsonOperation operation)
	{
		// Serial request queue: each operation gets JsonOperationFinish on both outcomes, so the
		// queue advances whether the request succeeds or fails.
		if (operation.success == null) operation.success = new List<System.Action>();
		if (operation.failure == null) operation.failure = new List<System.Action>();
		
		operation.success.Add(JsonOperationFinish);
		operation.failure.Add(JsonOperationFinish);
		
		operationList.Add(operation);
		
		// A count of 1 means nothing was running, so this operation starts now. Otherwise it waits
		// for JsonOperationFinish.
		if (operationList.Count == 1)
		{
			operationList[0].Start();
		}
	}

	/// <summary>
	/// JSONの操作を終了させる
	/// </summary>
	private void JsonOperationFinish()
	{
		// Assumes the head entry is the one that just finished; the next queued operation is then
		// started.
		operationList.Remove(operationList[0]);
		if (operationList.Count > 0)
		{
			operationList[0].Start();
		}
	}
	
	////////////////////////////////////////////////////////////
	#region インスタンス変数ゲット用プロパティー
	
	/// <summary>
	/// トータルプレイ時間
	/// </summary>
	public double playTimeTotal
	{
		// Seconds played across sessions, as a double: the saved integer total plus frame time of
		// the current run.
		get;
		private set;
	}
	
	#endregion
	
	////////////////////////////////////////////////////////////
	#region ユーザーステータス
	
	/// <summary>
	/// ユーザーステータスの初期化
	/// </summary>
	public void InitUserStatus()
	{
		// Initialisation is just an immediate status send.
		SaveUserStatus();
	}
	
	/// <summary>
	/// ユーザーステータスの保存
	/// </summary>
	private void SaveUserStatus()
	{
		// In debug mode nothing is sent and sendUserStatus stays false, so Wait does not block on
		// it.
		if (debugFlag == true)
		{
			return;
		}
		// user_state01 is the stageStars entry count, 02 the saved playTime, 03 endressScore and
		// 04 the total from WorldManager.getStageStarsNumAll; app_ver is sent as "3".
		userStatusOperation = JsonManager.Create("http://203.0.113.10:8080/jewels10freeweb/rest/user/updateUserStatus",
													SaveUserStatusFinish,
													SaveUserStatusFailure,
													"device_id", Global.deviceId,
													"country_code", Global.country,
													"user_name", SaveData.instance.data.userName,
													"user_state01", SaveData.instance.data.stageStars.Count.ToString(),
													"user_state02", SaveData.instance.data.playTime.ToString(),
													"user_state03", SaveData.instance.data.endressScore.ToString(),
													"user_state04", WorldManager.getStageStarsNumAll().ToString(),
													"app_ver", (3).ToString());
		userStatusOperation.Start();
		// Cleared by either callback; Wait polls this flag before quitting.
		sendUserStatus = true;
	}
	
	/// <summary>
	/// ユーザーステータスの保存が成功した
	/// </summary>
	private void SaveUserStatusFinish()
	{
		// Server identity is adopted only while the save has no deviceId, so the first successful
		// response assigns user_id and deviceId and later ones leave them unchanged.
		if (string.IsNullOrEmpty(SaveData.instance.data.deviceId) == true &&
			userStatusOperation.GetJson<UserStatus>() != null)
		{
			SaveData.instance.data.user_id = userStatusOperation.GetJson<UserStatus>().user_id;
			SaveData.instance.data.deviceId = userStatusOperation.GetJson<UserStatus>().deviceId;
			SaveData.instance.Save();
		}
		sendUserStatus = false;
	}
	
	/// <summary>
	/// ユーザーステータスの保存が失敗した
	/// </summary>
	private void SaveUserStatusFailure()
	{
		sendUserStatus = false;
	}
	#endregion
	
	////////////////////////////////////////////////////////////
	#region 広告
	
	/// <summary>
	/// 広告確率の取得
	/// </summary>
	private void InitAdvertisement()
	{
		// The ad request starts right away. The back-button component is captured now, but it is
		// configured only in the success callback. Without an AndroidManager, androidBackButton
		// stays null.
		adStatusOperation = JsonManager.Create("http://203.0.113.10:8080/jewels10freeweb/rest/user/loadAdStatus",
													LoadAdvertisementFlagSuccess,
													LoadAdvertisementFlagFailure,
													"device_id", Global.deviceId,
													"country_code", Global.country);
		adStatusOperation.Start();
		
		if (AndroidManager.Instance != null)
		{
			androidBackButton = AndroidManager.Instance.GetComponent<AndroidBackButton>();
		}
	}
	
	/// <summary>
	/// 広告確率が取得できた
	/// </summary>
	private void LoadAdvertisementFlagSuccess()
	{
		// The rolls cascade so each percentage is a share of 100. Example: id 1 = 30, id 7 = 20,
		// id 10 = 10, id 26 = 10. The first roll shows an interstitial 30% of the time. The next
		// rolls are 20 out of 70, then 10 out of 50, then 10 out of 40, giving 20%, 10% and 10%
		// overall; 30% shows nothing.
		adList = adStatusOperation.GetJson<MainManager.AdList>();
		// Every provider in this chain is tried only when InterstitialAdManager.Instance exists,
		// even those that do not use it.
		MainManager.AdList.Ad tempAd = GetAdFlag(1);
		if (tempAd != null)
		{
			if (InterstitialAdManager.Instance != null)
			{
				//取得した確率でAutoShow
				if (Random.Range(0, 100) < tempAd.percentage)
				{
					InterstitialAdManager.Instance.AutoShowCreate();
				}
				
				else if (Random.Range(0, 100 - tempAd.percentage) < (MainManager.instance.GetAdFlag(7)?.percentage ?? 0))
				{
					ExchangerPluginAndroid.ShowFullScreen(false, false);
				}
				
				else if (Random.Range(0, 100 - tempAd.percentage - (MainManager.instance.GetAdFlag(7)?.percentage ?? 0)) < (MainManager.instance.GetAdFlag(10)?.percentage ?? 0))
				{
					AppExTradeManager.Show();
				}
				else if (Random.Range(0, 100 - tempAd.percentage - (MainManager.instance.GetAdFlag(7)?.percentage ?? 0) - (MainManager.instance.GetAdFlag(10)?.percentage ?? 0)) < (MainManager.instance.GetAdFlag(26)?.percentage ?? 0))
				{
					// For id 26, a lowercased country of "jp" uses one interstitial. Otherwise
					// state01 1 uses the auto-show interstitial, 2 the full-screen call, and any
					// other value shows nothing.
					if (UserDataManager.GetCountry().ToLower () ==  "jp") 
					{
						ImobileInterstitialAdManager.Create(true, false, true);
					}
					else 
					{
						if (MainManager.instance.GetAdFlag(26).state01 == 1)
						{
							InterstitialAdManager.Instance.AutoShowCreate();
						}
						else if (MainManager.instance.GetAdFlag(26).state01 == 2)
						{
							ExchangerPluginAndroid.ShowFullScreen(false, false);
						}
					}
				}
			}
		}
		else 
		{
			// Used when there is no id 1 entry. The first roll gives 10%, and the second, 10 out
			// of 90, gives another 10% of the total.
			int adPer = 10;
			if (InterstitialAdManager.Instance != null)
			{
				//10%の確率でAutoShow
				if (Random.Range(0, 100) < adPer)
				{
					InterstitialAdManager.Instance.AutoShowCreate();
				}
				
				else if (Random.Range(0, 100 - adPer) < adPer)
				{
					ExchangerPluginAndroid.ShowFullScreen(false, false);
				}
				
			}
		}
			
		// The neutral button calls AndroidBackButtonNeutral on this object by method name, so
		// renaming that method breaks the link.
		if (androidBackButton != null)
		{
			androidBackButton.neutralGameObject = gameObject;
			androidBackButton.neutralMethod = "AndroidBackButtonNeutral";
			
			// Here the country is compared as uppercase "JP": id 2 supplies the label and URL for
			// Japan, and id 3 for everyone else.
			if (Global.country == "JP")
			{
				tempAd = GetAdFlag(2);
				if (tempAd != null)
				{
					androidBackButton.neutralText = tempAd.string01;
					backButtonNeutralUrl = tempAd.string02;
				}
			}
			else
			{
				tempAd = GetAdFlag(3);
				if (tempAd != null)
				{
					androidBackButton.neutralText = tempAd.string01;
					backButtonNeutralUrl = tempAd.string02;
				}
			}
		}

		// Id 4's string02 becomes the title screen's more URL; without it, moreUrl keeps whatever
		// it had.
		tempAd = GetAdFlag(4);
		if(tempAd != null)
		{
			TitleManager.moreUrl = tempAd.string02;
		}
	}
	
	/// <summary>
	/// IDを指定して対象の広告のデータを取得
	/// </summary>
	public MainManager.AdList.Ad GetAdFlag(int id)
	{
		// Linear search in which the first matching id wins. It returns null before the list loads
		// or when the id is absent.
		if (adList != null)
		{
			for(int i = 0; i < adList.adList.Length; i++)
			{
				if(adList.adList[i].id == id)
				{
					return adList.adList[i];
				}
			}
		}
		return null;
	}
	
	/// <summary>
	/// 広告確率の取得に失敗した
	/// </summary>
	private void LoadAdvertisementFlagFailure()
	{
		// On failure only the flat 10% interstitial is tried. The back-button label, its URL and
		// moreUrl are left unset.
		int adPer = 10;
		if (InterstitialAdManager.Instance != null)
		{
			//10%の確率でAutoShow
			if (Random.Range(0, 100) < adPer)
			{
				InterstitialAdManager.Instance.AutoShowCreate();
			}
		}
		adStatusOperation.DebugLog();
	}
	
	private void AndroidBackButtonNeutral()
	{
		// backButtonNeutralUrl stays null until an ad list with id 2 or 3 has loaded.
		Application.OpenURL(backButtonNeutralUrl);
	}
	
	#endregion
	
	////////////////////////////////////////////////////////////
	#region ユーザーログイン

	/// <summary>
	/// ユーザーを識別する為の端末IDの初期化
	/// </summary>
	private void InitFirstLogin()
	{
		// Runs before InitUserLogin's increment, so it fires on the launch where the saved
		// loginTotal is already 1. No callbacks are attached.
		if (SaveData.instance.data.loginTotal == 1)
		{
			firstLoginOperation = JsonManager.Create("http://203.0.113.10:8080/jewels10freeweb/rest/history/insertUserAction",
														"device_id", Global.deviceId,
														"action_category", "0");
			firstLoginOperation.Start();
		}
	}
	
	/// <summary>
	/// アプリ起動時の時間を入れる
	/// </summary>
	public int startTime
	{
		// Whole seconds of realtimeSinceStartup at launch or at the last resume; SaveUserLogin
		// measures the session from it.
		get;
		private set;
	}

	/// <summary>
	/// ユーザーログインの初期化
	/// </summary>
	private void InitUserLogin()
	{
		// Counted once per Start; resuming from pause does not add a login.
		SaveData.instance.data.loginTotal++;
		startTime = (int)Time.realtimeSinceStartup;
	}
	
	/// <summary>
	/// ユーザーログインの保存
	/// </summary>
	private void SaveUserLogin()
	{
		// Example: startTime 120 and realtime 420.7 add 300 s to playTime. The same 300 is sent as
		// total_playtime, which covers this session only.
		sendUserLogin = true;
		SaveData.instance.data.playTime += (int)Time.realtimeSinceStartup - startTime;
		SaveData.instance.data.logoutTime = System.DateTime.Now.Ticks;
		SaveData.instance.Save();
		userLoginOperation = JsonManager.Create("http://203.0.113.10:8080/jewels10freeweb/rest/history/insertUserLogin",
													SaveUserLoginSuccess,
													SaveUserLoginFailure,
													"device_id", Global.deviceId,
													"total_playtime", ((int)Time.realtimeSinceStartup - startTime).ToString(),
													"app_ver", (3).ToString());
		userLoginOperation.Start();
	}
	
	/// <summary>
	/// ユーザーログインの保存が成功した
	/// </summary>
	private void SaveUserLoginSuccess()
	{
		sendUserLogin = false;
	}
	
	/// <summary>
	/// ユーザーログインの保存が失敗した
	/// </summary>
	private void SaveUserLoginFailure()
	{
		sendUserLogin = false;
	}
	
	#endregion
	
	////////////////////////////////////////////////////////////
	#region インフォーメーション
	
	/// <summary>
	/// ネットインフォメーションダイアログ
	/// 引数はダイアログが開くタイミング
	/// </summary>
	public void OpenInformationDialog(int dispType)
	{
		Debug.Log("OpenInformationDialog");
		
		// dispType indexes a five-slot array, so it must be 0 to 4. Each timing is requested at
		// most once per lifetime of this object.
		if (incentiveMessageEndFlags[dispType] == true)
		{
			return;
		}
		incentiveMessageEndFlags[dispType] = true;
		
		incentiveDispType = dispType;
		// Unlike the other requests, this one sends the country code lowercased.
		incentiveFlagOperation = JsonManager.Create("http://203.0.113.10:8080/jewels10freeweb/rest/user/loadIncentiveFlgResource",
													LoadIncentiveFlagSuccess,
													LoadIncentiveFlagFailure,
													"device_id", Global.deviceId,
													"country_code", Global.country.ToLower(),
													"disp_type", incentiveDispType.ToString());
		incentiveFlagOperation.Start();
	}
	
	/// <summary>
	/// ダイアログの表示を管理する
	/// </summary>
	private void UpdateInformationDialog()
	{
		// Acts only while a positive delay is pending; it opens the dialog once, on the frame the
		// delay reaches zero.
		if (dialogOpenTimer > 0)
		{
			dialogOpenTimer -= Time.deltaTime;
			if (dialogOpenTimer <= 0)
			{
				informationDialog.Open();
			}
		}
	}
	
	/// <summary>
	/// ネットインフォメーションダイアログのデータの取得に成功した
	/// </summary>
	private void LoadIncentiveFlagSuccess()
	{
		Debug.Log("LoadIncentiveFlagSuccess");
		incentiveFlag = incentiveFlagOperation.GetJson<IncentiveFlag>();
		// An empty or missing list ends here without showing anything.
		if (incentiveFlag == null || incentiveFlag.incentive_list == null || incentiveFlag.incentive_list.Length <= 0)
		{
			return;
		}
		
		//有効状況 == 1のデータを取得
		attributeIndex = -1;
		// Only the first active entry is considered; later active entries are ignored.
		for (int i = 0; i < incentiveFlag.incentive_list.Length; i++)
		{
			if (incentiveFlag.incentive_list[i].activeFlg == 1)
			{
				attributeIndex = i;
				break;
			}
		}
		
		//有効なデータがなかったら抜ける
		if (attributeIndex == -1)
		{
			return;
		}

		//データを作りやすいように取得しておく
		IncentiveFlag.Attribute attribute = incentiveFlag.incentive_list[attributeIndex];
		
		//ログイン回数をチェックして抜けるかどうか判定
		if (attribute.intervalVolume > 0 && SaveData.instance.data.loginTotal % attribute.intervalVolume != 0)
		{
			// Example: an intervalVolume of 3 shows the entry only when loginTotal is 3, 6, 9 and
			// so on; 0 or less skips this check.
			return;
		}
		
		//ユーザーごとに一度しか表示しないかどうか
		if (attribute.isOneTimeOnly == -1)
		{
			// A one-time entry is skipped once its id has been recorded as accepted.
			if (SaveData.instance.GetDialogOkIdList(attribute.id) == true)
			{
				return;
			}
		}
		
		//ユーザーステージ数チェックして抜けるかどうか判定
		if (attribute.intervalType > SaveData.instance.data.stageStars.Count)
		{
			// intervalType works as a minimum stage count: with 5, users with fewer than five
			// stageStars entries are skipped.
			return;
		}
		
		//情報を入れる
		informationDialogTitle.text = attribute.title;
		informationDialog.text = attribute.message;
		informationDialogPositiveLabel.text = attribute.textOk;
		informationDialogNegativeLabel.text = attribute.textNg;
		
		//ダイアログを表示させる
		informationDialog.Open();
	}
	
	/// <summary>
	/// ネットインフォメーションダイアログのデータの取得に失敗した
	/// </summary>
	private void LoadIncentiveFlagFailure()
	{
		Debug.Log("LoadIncentiveFlagFailure");
		incentiveFlagOperation.DebugLog();
	}

	/// <summary>
	/// インフォメーションダイアログのOKを押された時の処理
	/// </summary>
	private void InformationDialogPositive()
	{
		//データを作りやすいように取得しておく
		IncentiveFlag.Attribute attribute = incentiveFlag.incentive_list[attributeIndex];

		//ユーザー毎で1度のみのトリガがある場合はユーザーデータに書き込む
		if (attribute.isOneTimeOnly == -1)
		{
			// Uses incentiveFlag and attributeIndex left by the last successful load, so the
			// dialog must have been filled by LoadIncentiveFlagSuccess.
			SaveData.instance.SaveDialogOkIdList(attribute.id, true);
		}
		
		//インセンティブを決める
		switch(attribute.incentiveType)
		{
			// Rewards are added directly, so chancePoint can go above the refill cap;
			// UpdateChancePoint only stops refilling at that point. Any incentiveType other than 1
			// to 3 gives nothing.
			case 1:	SaveData.instance.data.continuePoint += attribute.incentiveVolume;	break;	//コンティニュー
			case 2:	SaveData.instance.data.hammerPoint += attribute.incentiveVolume;	break;	//ハンマー
			case 3:	SaveData.instance.data.chancePoint += attribute.incentiveVolume;	break;	//挑戦
		}

		Application.OpenURL(attribute.url);	//しっかりと書き込みが掛かったら、ブラウザを飛ばす
	}
	
	/// <summary>
	/// インフォメーションダイアログの真ん中を押された時の処理
	/// </summary>
	private void InformationDialogNeutral()
	{
	}
	
	/// <summary>
	/// インフォメーションダイアログのキャンセルを押された時の処理
	/// </summary>
	private void InformationDialogNegative()
	{
	}
	
	#endregion

	////////////////////////////////////////////////////////////
	#region デバッグ
	
	/// <summary>
	/// デバッグを初期化する
	/// </summary>
	private void InitDebug()
	{
		//セーブデータをリセットする
		if(clearFlag)
		{
			// Works on the inspector-assigned saveData rather than SaveData.instance, replacing
			// its data with a fresh instance and saving it.
			saveData.data = new SaveData.Data();
			saveData.Save();
		}
		
		//デバッグ用の値を入れる
		if(debugFlag)
		{
			// Appends a one-star entry for every stage on top of existing entries, then sets fixed
			// point values for testing.
			for(int i = 0; i < StageData.stageTotal; i++)
			{
				saveData.data.stageStars.Add(1);
			}
			
			for(int i = 0; i < DifficultStageData.stageTotal; i++)
			{
				saveData.stageStarsData.difficult.Add(1);
			}
			
			saveData.data.chancePoint = 1000;
			saveData.data.hammerPoint = 5;
			saveData.data.continuePoint = 3;
		}
		
		//デバッグ表示がされていなかったらオンにする
		if(debugPrintFlag != false && debugView.gameObject.activeSelf == false)
		{
			// Turns on debugView only when printing is requested and the view is currently
			// inactive.
			debugView.gameObject.SetActive(true);
		}
	}
	
	#endregion

	////////////////////////////////////////////////////////////
	#region 通知
	
	/// <summary>
	/// 通知をセットする
	/// </summary>
	private void SetNotification()
	{
		if (MyNotificationManager.Instance != null)
		{
			if (SaveData.instance.data.chancePoint < SaveData.chanceMax + SaveData.instance.data.addChance && SaveData.instance.data.notificationFlag == false)
			{
				// The delay is in milliseconds. Example: a cap of 5, chancePoint 2 and
				// addChanceTimer 250 give (5-2-1)*600+250 = 1450 s, sent as 1,450,000 ms. No
				// notification is scheduled at the cap or when notificationFlag is set.
				MyNotificationManager.Instance.SetOneTimeNotificationFromApp(0, (int)((SaveData.chanceMax + SaveData.instance.data.addChance - SaveData.instance.data.chancePoint - 1) * 600 + SaveData.instance.data.addChanceTimer) * 1000);
			}
		}
	}

	private void InitNotification()
	{
		if (MyNotificationManager.Instance != null)
		{
			// Called on resume.
			MyNotificationManager.Instance.Init(false);
		}
	}
	#endregion

	////////////////////////////////////////////////////////////
	#region ツイッター

	/// <summary>
	/// ツイッターを開く
	/// </summary>
	private void OpenTwitter()
	{
	
	}
	#endregion

	////////////////////////////////////////////////////////////
	#region ステージのプレイ制限
	
	/// <summary>
	/// プレイ制限タイマーを初期化する
	/// </summary>
	private void InitStagePlayLockTimer()
	{
		if (SaveData.instance.data.playLockTimer > 0)
		{
			// Subtracts the whole seconds spent offline from a running lock.
			SaveData.instance.data.playLockTimer -= (System.DateTime.Now.Ticks - SaveData.instance.data.logoutTime) / System.TimeSpan.TicksPerSecond;
			if (SaveData.instance.data.playLockTimer <= 0)
			{
				// Clamped to 1 instead of ending the lock here, so the expiry path in
				// UpdateStagePlayLockTimer still runs and advances playLockStage.
				SaveData.instance.data.playLockTimer = 1;
			}
		}
	}

	/// <summary>
	/// 制限タイマー
	/// </summary>
	private void UpdateStagePlayLockTimer()
	{
		//タイマーが起動 = 制限が掛かっている
		if (SaveData.instance.data.playLockTimer > 0)
		{
			SaveData.instance.data.playLockTimer -= Time.deltaTime;
			if (SaveData.instance.data.playLockTimer <= 0)
			{
				// -1 marks an expired lock; a value of exactly 0 matches neither branch, so no
				// lock is ever started from it.
				SaveData.instance.data.playLockTimer = -1;
				// Example: with playLockStage 10 and a span of 5, expiry moves the next lock point
				// to 15.
				SaveData.instance.data.playLockStage += SaveData.playLockStageSpan;
				if (MainManager.sendTimePlayUnlockFlag == false)
				{
					// Reports the unlock as action category "7" with the current stage count and
					// the new lock stage; there are no callbacks.
					JsonOperation operation = JsonManager.Create("http://203.0.113.10:8080/jewels10freeweb/rest/history/insertUserAction",
																	"device_id", Global.deviceId,
																	"action_state01", "" + SaveData.instance.data.stageStars.Count,
																	"action_state02", "" + SaveData.instance.data.playLockStage,
																	"action_category", "7",
																	"app_ver", "3");
					operation.Start();
				}
			}
		}
		//制限解除できるまでにステージクリアできなかった場合も制限を掛ける
		else if (SaveData.instance.data.playLockStage <= SaveData.instance.data.stageStars.Count &&
			SaveData.instance.data.playLockTimer < 0 &&
			Mathf.Abs(SaveData.instance.data.stageStars.Count - SaveData.instance.data.playLockStage) < 1)
		{
			// With integer counts these checks hold only when the stageStars count equals
			// playLockStage exactly; passing it without landing on it starts no lock.
			SaveData.instance.data.playLockTimer = SaveData.playLockTime;
		}
	}
	
	/// <summary>
	/// When true, the expiry report is skipped; the lock still advances.
	/// </summary>
	public static bool sendTimePlayUnlockFlag = false;
	
	#endregion
}
