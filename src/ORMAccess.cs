using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using SQLite;

/// <summary>
/// Local save database on the SaveData object: a SQLite file in Application.persistentDataPath,
/// reached through sqlite-net. The schema is the four table classes (Tbl_Data_Int, Tbl_Data_Str,
/// Tbl_Stage, Tbl_Score); CreateTable makes any missing table, so a new database is created on
/// first start. The connection opens in Awake or on first use, whichever comes first, because
/// SaveData.Awake on the same object may run before this Awake and already needs it.
/// </summary>
public class ORMAccess : MonoBehaviour
{
	public const string databaseFileName = "savedata.db";

	private SQLiteConnection connection;

	/// <summary>
	/// Set when opening failed once, so the attempt (and its error log) is not repeated.
	/// </summary>
	private bool openFailed;

	private bool destroyed;

	/// <summary>
	/// The open connection, or null when there is no database (it could not be opened, or this
	/// component is destroyed). SaveData skips loading and saving when this is null.
	/// </summary>
	public SQLiteConnection dbManager
	{
		get
		{
			Open();
			return connection;
		}
	}

	private void Awake()
	{
		Open();
	}

	private void OnDestroy()
	{
		destroyed = true;
		if (connection != null)
		{
			connection.Dispose();
			connection = null;
		}
	}

	private void Open()
	{
		if (connection != null || openFailed || destroyed)
		{
			return;
		}
		SQLiteConnection db = null;
		try
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			db = new SQLiteConnection(Path.Combine(Application.persistentDataPath, databaseFileName));
			db.CreateTable<Tbl_Data_Int>();
			db.CreateTable<Tbl_Data_Str>();
			db.CreateTable<Tbl_Stage>();
			db.CreateTable<Tbl_Score>();
			connection = db;
		}
		catch (System.Exception e)
		{
			if (db != null)
			{
				db.Dispose();
			}
			openFailed = true;
			Debug.LogError("ORMAccess: cannot open the save database: " + e.Message);
		}
	}

	//-----------------------------------------------------------------------
	//  数値データ
	//-----------------------------------------------------------------------
	public List<Tbl_Data_Int> GetDataInt()
	{
		if (dbManager == null)
		{
			return new List<Tbl_Data_Int>();
		}
		return connection.Table<Tbl_Data_Int>().OrderBy(r => r.Id).ToList();
	}

	/// <summary>
	/// Writes the row with this id, adding it when it does not exist yet.
	/// </summary>
	public void UpdateDataInt(int id, int data)
	{
		if (dbManager == null)
		{
			return;
		}
		connection.InsertOrReplace(new Tbl_Data_Int { Id = id, Data = data });
	}

	//-----------------------------------------------------------------------
	//  文字列データ
	//-----------------------------------------------------------------------
	public List<Tbl_Data_Str> GetDataStr()
	{
		if (dbManager == null)
		{
			return new List<Tbl_Data_Str>();
		}
		return connection.Table<Tbl_Data_Str>().OrderBy(r => r.Id).ToList();
	}

	/// <summary>
	/// Writes the row with this id, adding it when it does not exist yet.
	/// </summary>
	public void UpdateDataStr(int id, string data)
	{
		if (dbManager == null)
		{
			return;
		}
		connection.InsertOrReplace(new Tbl_Data_Str { Id = id, Data = data });
	}

	//-----------------------------------------------------------------------
	//  ステージデータ
	//-----------------------------------------------------------------------
	/// <summary>
	/// The rows of one game mode in stage order, so index i holds stage i + 1.
	/// </summary>
	public List<Tbl_Stage> GetStageList(int gameMode)
	{
		if (dbManager == null)
		{
			return new List<Tbl_Stage>();
		}
		return connection.Table<Tbl_Stage>().Where(r => r.Mode == gameMode).OrderBy(r => r.Stage).ToList();
	}

	/// <summary>
	/// Stores the stars of a 1-based stage of a game mode, adding the row when it does not exist
	/// yet.
	/// </summary>
	public void UpdateStage(int gameMode, int stageNumber, int stars)
	{
		if (dbManager == null)
		{
			return;
		}
		int changed = connection.Execute("UPDATE Tbl_Stage SET Stage_Data = ? WHERE Mode = ? AND Stage = ?", stars, gameMode, stageNumber);
		if (changed == 0)
		{
			connection.Insert(new Tbl_Stage { Mode = gameMode, Stage = stageNumber, Stage_Data = stars });
		}
	}

	//-----------------------------------------------------------------------
	//  ローカルスコア
	//-----------------------------------------------------------------------
	/// <summary>
	/// The local score list, best first; equal scores keep the order they were recorded in.
	/// </summary>
	public List<Tbl_Score> GetDataScore()
	{
		if (dbManager == null)
		{
			return new List<Tbl_Score>();
		}
		return connection.Table<Tbl_Score>().OrderByDescending(r => r.Score).ThenBy(r => r.Id).ToList();
	}

	/// <summary>
	/// Adds a score with the player's name, the country code and the current local time.
	/// </summary>
	public void UpdateDataScore(int score)
	{
		if (dbManager == null)
		{
			return;
		}
		Tbl_Score row = new Tbl_Score();
		row.Name = (SaveData.instance != null && SaveData.instance.data != null) ? SaveData.instance.data.userName : string.Empty;
		row.Score = score;
		row.CountryCode = Global.country;
		row.InsertTime = System.DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture);
		connection.Insert(row);
	}
}
