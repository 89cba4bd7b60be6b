/*
 * Holds the player's persistent data in one Data object reached through the static instance. It
 * loads that data from ORMAccess rows on the first Awake of the process and writes it back on
 * pause and quit. Integer fields map to rows by tbl_data_int_index and text fields by
 * tbl_data_str_index, so Load and Save must agree on ids and conversions, such as 0 for true and
 * invariant-culture numbers. It also keeps per-dialog flags in PlayerPrefs and fills Global's
 * device id and country.
 */
using UnityEngine;
using System.Collections.Generic;
using ObveZa.Android;

public class SaveData : MonoBehaviour
{
	/// <summary>
	/// Field defaults here apply to any row that is missing, because Load starts from a new Data.
	/// </summary>
	[System.Serializable]
	public class Data
	{
		//ユーザーデータ
		public int user_id;
		public string userName = "Player";
		public string deviceId;
		
		//サーバーから取得した値
		public double playTime;
		public int loginTotal;
		
		//LIFEが加算される速度を変える
		//リフレッシュ用のみ
		public float addChanceTimer;
		//強制ログアウトした時刻を取っておくための変数
		//リフレッシュ用のみ
		public long logoutTime;
		
		//各種ポイント
		public int chancePoint = 5;
		public int continuePoint = 1;
		//スコアを四倍にするポイント
		public int hammerPoint = 1;
		public int endressScore = 0;
		public int rainbowPoint = 0;
		
		//ログボ用
		public int continueLoginTotal;
		public int totalLoginDay;
		
		//ミュートフラグ
		public bool muteFlag;
		
		//プッシュ通知系統のフラグ
		public bool notificationFlag;
		
		//ライフ自動回復用フラグ
		public int addChance;
		
		//作品内通貨
		public int diamondPoint;
		//保存型ブーストアイテム
		public int slowPoint;
		public int bombPoint;
		public int crossPoint;
		
		public int playLockStage = 50;
		public float playLockTimer = -1;//-1で負荷してないよ
		
		//現在遊んでるステージ
		public List<int> stageStars = new List<int>();
		//ローカルランキングデーター。
		public List<RankingManager.RankList.Rank> localScoreList = new List<RankingManager.RankList.Rank>();
	}
	
	/// <summary>
	/// The numeric values are the database row ids that Load and Save both use. Add
	/// entries only before total.
	/// </summary>
	public enum tbl_data_int_index
	{
		user_id = 0,
		loginTotal,
		chancePoint,
		continuePoint,
		endressScore,
		hammerPoint,
		rainbowPoint,
		continueLoginTotal,
		totalLoginDay,
		muteFlag,
		notificationFlag,
		addchance,
		diamondPoint,
		slowPoint,
		bombPoint,
		crossPoint,
		playLockStage,
		playLockTimer,
		
		total
	}
	
	/// <summary>
	/// Ids of the text rows; the numeric values among them are stored as invariant-culture text.
	/// </summary>
	public enum tbl_data_str_index
	{
		deviceId = 0,
		userName,
		playTime,
		addChanceTimer,
		logoutTime,
		
		total
	}
	
	/// <summary>
	/// 各ステージの☆のデータ構造。
	/// </summary>
	[System.Serializable]
	public class StageStarsData
	{
		public List<int> difficult = new List<int>();
		public List<int> eventStage1 = new List<int>();
		public List<int> eventStage2 = new List<int>();
		public List<int> eventStage3 = new List<int>();
		public List<int> eventStage4 = new List<int>();
		public List<int> eventStage5 = new List<int>();
		public List<int> saturday_sunday = new List<int>();
		public List<int> monday = new List<int>();
		public List<int> tuesday = new List<int>();
		public List<int> wednesday = new List<int>();
		public List<int> thursday = new List<int>();
		public List<int> friday = new List<int>();
	}
	
	public const string plesentIconActive_key = "plesentIconActive";
	
	public const int chanceMax = 5;
	public const float addChanceTime = 600f;	// 10分.
	public const int playLockStageSpan = 50;
	public const float playLockStageUnlockStar = 2.4f;
	public const float playLockTime = 172800f;	// 48時間.172800
	
	[SerializeField]
	MainManager mainManager;
	
	public ORMAccess oRMAccess;
	/// <summary>
	/// Set by the first SaveData to wake; other code reads and writes data through it.
	/// </summary>
	public static SaveData instance;
	
	//データの形式
	public Data data;
	
	public StageStarsData stageStarsData;
	/// <summary>
	/// Static, so it survives scene loads: only the first SaveData of the process runs InitGlobal
	/// and Load.
	/// </summary>
	private static bool initFlag = true;
	
	public static readonly string dialogOkIdListKey = "dialog_ok_id_list_Key";
	
	private void Awake()
	{
		// Later copies remove their component in AwakeInstance, and instance keeps pointing at the
		// first one.
		AwakeInstance();
		
		//グローバル変数の初期化
		if(initFlag)
		{
			InitGlobal();
			InitData();
			initFlag = false;
		}
	}
	
	// Use this for initialization
	private void Start()
	{
	}
	
	// Update is called once per frame
	private void Update()
	{
	}
	
	private void OnApplicationPause(bool pause)
	{
		if (pause)
		{
			// Quit is not always reported on mobile platforms, so going to the background also
			// saves.
			Save();
		}
	}
	
	private void OnApplicationQuit()
	{
		Save();
	}
	
	
	
	private void AwakeInstance()
	{
		if (instance == null)
		{
			instance = this;
		}
		else
		{
			// Destroy(this) removes only this component, not its GameObject.
			Destroy(this);
		}
	}
	
	private void InitData()
	{
		Load();
	}
	
	//永続データーを読み込んで保存
	private void Load()
	{
		// In these cases data keeps its serialized values and stage data is not loaded.
		if (mainManager.debugFlag||mainManager.clearFlag || oRMAccess == null || oRMAccess.dbManager == null)
		{
			return;
		}
		
		// Built fresh so rows that are absent keep the Data defaults, such as chancePoint 5,
		// rather than the values held before the load.
		Data loaded = new Data();
		List<Tbl_Data_Int> intRows = oRMAccess.GetDataInt();
		for ( int i = 0; i < intRows.Count; ++i )
		{
			// Row ids with no case here are ignored.
			switch( intRows[i].Id)
			{
			case (int)tbl_data_int_index.user_id:
				loaded.user_id = intRows[i].Data;
				break;
			case (int)tbl_data_int_index.loginTotal:
				loaded.loginTotal = intRows[i].Data;
				break;
			case (int)tbl_data_int_index.chancePoint:
				loaded.chancePoint = intRows[i].Data;
				break;
			case (int)tbl_data_int_index.continuePoint:
				loaded.continuePoint = intRows[i].Data;
				break;
			case (int)tbl_data_int_index.endressScore:
				loaded.endressScore = intRows[i].Data;
				break;
			case (int)tbl_data_int_index.hammerPoint:
				loaded.hammerPoint = intRows[i].Data;
				break;
			case (int)tbl_data_int_index.rainbowPoint:
				loaded.rainbowPoint = intRows[i].Data;
				break;
			case (int)tbl_data_int_index.continueLoginTotal:
				loaded.continueLoginTotal = intRows[i].Data;
				break;
			case (int)tbl_data_int_index.totalLoginDay:
				loaded.totalLoginDay = intRows[i].Data;
				break;
			case (int)tbl_data_int_index.muteFlag:
				{
					//DBの型がint型なので、代入の時に直してる
					if(intRows[i].Data == 0)
					{
						// The database holds 0 for true and any other value for false; Save writes
						// 0 or 1 to match.
						loaded.muteFlag = true;
					}
					else
					{
						loaded.muteFlag = false;
					}
				}
				break;
			case (int)tbl_data_int_index.notificationFlag:
				{
					//DBの型がint型なので、代入の時に直してる
					if(intRows[i].Data == 0)
					{
						// Same mapping as muteFlag: 0 reads as true.
						loaded.notificationFlag = true;
					}
					else
					{
						loaded.notificationFlag = false;
					}
				}
				break;
			case (int)tbl_data_int_index.addchance:
				{
					loaded.addChance = intRows[i].Data;
				}
				break;
			case (int)tbl_data_int_index.diamondPoint:
				{
					loaded.diamondPoint = intRows[i].Data;
				}
				break;
			case (int)tbl_data_int_index.slowPoint:
				{
					loaded.slowPoint = intRows[i].Data;
				}
				break;
			case (int)tbl_data_int_index.bombPoint:
				{
					loaded.bombPoint = intRows[i].Data;
				}
				break;
			case (int)tbl_data_int_index.crossPoint:
				{
					loaded.crossPoint = intRows[i].Data;
				}
				break;
			case (int)tbl_data_int_index.playLockStage:
				loaded.playLockStage = intRows[i].Data;

				break;
			case (int)tbl_data_int_index.playLockTimer:
				loaded.playLockTimer = intRows[i].Data;
			
				break;
			
			}
		}
		
		List<Tbl_Data_Str> strRows = oRMAccess.GetDataStr();
		for ( int i = 0; i < strRows.Count; ++i )
		{
			switch( strRows[i].Id )
			{
			case (int)tbl_data_str_index.deviceId:
				loaded.deviceId = strRows[i].Data;
				break;
				
			case (int)tbl_data_str_index.userName:
				loaded.userName = strRows[i].Data;
				break;
				
			case (int)tbl_data_str_index.playTime:
				// The invariant culture, as in Save, so a change of the device's locale reads the
				// same number.
				loaded.playTime = double.Parse(strRows[i].Data, System.Globalization.CultureInfo.InvariantCulture);
				break;
				
			case (int)tbl_data_str_index.addChanceTimer:
				loaded.addChanceTimer = float.Parse(strRows[i].Data, System.Globalization.CultureInfo.InvariantCulture);
				break;
				
			case (int)tbl_data_str_index.logoutTime:
				// Holds DateTime ticks as Save writes them; they are digits only, so no culture is
				// passed.
				loaded.logoutTime = long.Parse(strRows[i].Data);
				break;
			}
		}
		
		// loaded is never null here, so the assignment always runs.
		if (loaded != null)
		{
			// プレイデータを保存させて.
			instance.data = loaded;
			
		}
		
		// Stage data loads only on this path, after the main rows.
		WorldManager.LoadStageData();
		
		//デバイスidを引き継ぎ
		//DB上から取ってくる時用の処理
		if(instance.data.deviceId != null && instance.data.deviceId.Length>0)
		{
			// A stored id takes precedence over the one InitGlobal took from UserDataManager; a
			// null or empty stored id leaves that one in place.
			Global.deviceId = instance.data.deviceId;
		}
	}
	
	public void StageSave(int gameMode, int stage, int data)
	{
		// Without a database, the stage result is not written.
		if(oRMAccess != null && oRMAccess.dbManager != null)
		{
			oRMAccess.UpdateStage(gameMode, stage, data);
		}
	}
	
	public void Save()
	{
		Save(true);
	}
	
	public void Save(bool commitFlag)
	{
		if (mainManager.debugFlag || oRMAccess == null || oRMAccess.dbManager == null)
		{
			return;
		}
		
		// Visits every id below total and writes the matching field, using the enum value as the
		// row id.
		for ( int i = 0; i < (int)tbl_data_int_index.total; ++i )
		{
			switch ((tbl_data_int_index)i)
			{
			case  tbl_data_int_index.user_id:
				oRMAccess.UpdateDataInt(i, instance.data.user_id);
				break;
			case tbl_data_int_index.loginTotal:
				oRMAccess.UpdateDataInt(i, instance.data.loginTotal);
				break;
			case tbl_data_int_index.chancePoint:
				oRMAccess.UpdateDataInt(i, instance.data.chancePoint);
				break;
			case tbl_data_int_index.continuePoint:
				oRMAccess.UpdateDataInt(i, instance.data.continuePoint);
				break;
			case tbl_data_int_index.endressScore:
				oRMAccess.UpdateDataInt(i, instance.data.endressScore);
				break;
			case tbl_data_int_index.hammerPoint:
				oRMAccess.UpdateDataInt(i, instance.data.hammerPoint);
				break;
			case tbl_data_int_index.rainbowPoint:
				oRMAccess.UpdateDataInt(i, instance.data.rainbowPoint);
				break;
			case tbl_data_int_index.continueLoginTotal:
				oRMAccess.UpdateDataInt(i, instance.data.continueLoginTotal);
				break;
			case tbl_data_int_index.totalLoginDay:
				oRMAccess.UpdateDataInt(i, instance.data.totalLoginDay);
				break;
			case tbl_data_int_index.muteFlag:
				{
					//boolがint型に変更される
					if(instance.data.muteFlag)
					{
						// true is written as 0, the value Load reads as true.
						oRMAccess.UpdateDataInt(i, 0);
					}
					else
					{
						oRMAccess.UpdateDataInt(i, 1);
					}
				}
				break;
			case tbl_data_int_index.notificationFlag:
				{
					//boolがint型に変更される
					if(instance.data.notificationFlag)
					{
						oRMAccess.UpdateDataInt(i, 0);
					}
					else
					{
						oRMAccess.UpdateDataInt(i, 1);
					}
				}
				break;
			case tbl_data_int_index.addchance:
				{
					//加算された状態の回復計算用数値
					oRMAccess.UpdateDataInt(i, instance.data.addChance);
				}
				break;
			case tbl_data_int_index.diamondPoint:
				{
					//作品内通貨の数
					oRMAccess.UpdateDataInt(i, instance.data.diamondPoint);
				}
				break;
				
			case tbl_data_int_index.slowPoint:
				{
					//作品内アイテムの数
					oRMAccess.UpdateDataInt(i, instance.data.slowPoint);
				}
				break;
			case tbl_data_int_index.bombPoint:
				{
					//作品内アイテムの数
					oRMAccess.UpdateDataInt(i, instance.data.bombPoint);
				}
				break;
			case tbl_data_int_index.crossPoint:
				{
					//作品内アイテムの数
					oRMAccess.UpdateDataInt(i, instance.data.crossPoint);
				}
				break;
			case tbl_data_int_index.playLockStage:
				{
					//作品内アイテムの数
					oRMAccess.UpdateDataInt(i, instance.data.playLockStage);
				}
				break;
			case tbl_data_int_index.playLockTimer:
				{
					//作品内アイテムの数
					oRMAccess.UpdateDataInt(i, (int)instance.data.playLockTimer);
				}
				break;

			}
		}
		
		// Writes the five text rows, turning numbers into invariant-culture text that Load parses
		// back.
		for ( int i = 0; i < (int)tbl_data_str_index.total; ++i )
		{
			switch ((tbl_data_str_index)i)
			{
			case  tbl_data_str_index.deviceId:
				oRMAccess.UpdateDataStr(i, instance.data.deviceId);
				break;
				
			case tbl_data_str_index.userName:
				oRMAccess.UpdateDataStr(i, instance.data.userName);
				break;
				
			case tbl_data_str_index.playTime:
				oRMAccess.UpdateDataStr(i, instance.data.playTime.ToString(System.Globalization.CultureInfo.InvariantCulture));
				break;
			case tbl_data_str_index.addChanceTimer:
				oRMAccess.UpdateDataStr(i, instance.data.addChanceTimer.ToString(System.Globalization.CultureInfo.InvariantCulture));
				break;
			case tbl_data_str_index.logoutTime:
				// Writes the current time rather than data.logoutTime, so the row holds the moment
				// of the latest save.
				oRMAccess.UpdateDataStr(i, System.DateTime.Now.Ticks.ToString());
				break;
				
			}
		}

	}
	
	public void Commit()
	{
		// Save does not call this.
		ObveZa.Basic.Data.Serialize.Commit();
	}
	
	
	//スコアリスト情報の書き込み
	public void ScoreSave(int score)
	{
		oRMAccess.UpdateDataScore(score);
	}
	
	//スコアリストの取得
	public List<Tbl_Score> GetScore()
	{
		return oRMAccess.GetDataScore();
	}

	public void SaveDialogOkIdList(int index, bool flag)
	{
		// Keys are the base key plus the index, for example dialog_ok_id_list_Key3 for index 3;
		// the value is 1 for true and 0 for false.
		if(!PlayerPrefs.HasKey(dialogOkIdListKey + index))
		{
			PlayerPrefs.SetInt(dialogOkIdListKey + index, 0);
		}

		PlayerPrefs.SetInt(dialogOkIdListKey + index, flag == true ? 1 : 0);
	}

	public bool GetDialogOkIdList(int index)
	{
		// A missing key is created as 0 first, so reading also writes, and an unknown index
		// returns false.
		if(!PlayerPrefs.HasKey(dialogOkIdListKey + index))
		{
			PlayerPrefs.SetInt(dialogOkIdListKey + index, 0);
		}

		return PlayerPrefs.GetInt(dialogOkIdListKey + index) >= 1 ? true : false;
	}
	
	//デバイスIDのを読み込む
	//グローバル変数が存在する場ｎ
	private void InitGlobal()
	{
		// Runs before Load, which may then replace Global.deviceId with the stored id.
		Global.mono = this;
		
		Global.deviceId = UserDataManager.GetDeviceID();
		Global.country = UserDataManager.GetCountry();

		Debug.Log("deviceId = " + Global.deviceId);
		Debug.Log("country = " + Global.country);
	}
}
