/*
 * Asks the server in Start whether today earns a login bonus and, when it does, counts the login
 * streak and total, builds a grid of bonus cells copied from a template, grants the item in
 * today's cell and shows the window. Start hides the window and sends the request, and the success
 * callback runs InitLoginBonus and then Open. Open starts a logo fade that Update advances each
 * frame. When the logo is fully opaque, ResultFadeFinish opens the window and plays the particle
 * if today's cell holds an item. The streak and total live in SaveData.instance.data.
 */
using UnityEngine;
using System.Collections.Generic;
using ObveZa.MonoBehaviour.WWW.Json;
using ObveZa.MonoBehaviour.WWW;
using System;
using ObveZa.Android;
using System.Linq;
using System.IO;
using JsonFx.Json;

public class LoginBonus : MonoBehaviour
{
	/// <summary>
	/// Shape of the server's JSON reply. A bonus_flg of 1 grants today's bonus, and an is_renzoku
	/// of 1 continues the streak; any other is_renzoku value resets it to 1.
	/// </summary>
	[System.Serializable]
	public class LoginBonusFlag
	{
		public int bonus_flg;
		public int is_renzoku;
		public bool eof;
	}
	
	/// <summary>
	/// Each item's numeric value indexes spriteItemNames, so a new item needs a sprite name at the
	/// same position there.
	/// </summary>
	public enum Items
	{
		None = 0,
		Heart = 1,
		Continue = 2,
	}
	
	/// <summary>
	/// Label pieces: the day count goes between part 1 and part 2, giving for example "Day 3
	/// consecutive login."
	/// </summary>
	private const string totalText1Jp = "通算ログイン";
	private const string totalText2Jp = "日目";
	private const string totalText1En = "Day ";
	private const string totalText2En = " total login.";
	private const string continueText1Jp = "連続ログイン";
	private const string continueText2Jp = "日目";
	private const string continueText1En = "Day ";
	private const string continueText2En = " consecutive login.";
	
	[SerializeField]
	public UISprite loginBonusLogo;
	//ポップする前の小さすぎるロゴのフラグ
	[SerializeField]
	public bool loginBonusLogoFade;
	
	//ウィンドウモーションを監理するオブジェクト
	public Window window;
	//ウィンドウの範囲外をタッチしたら閉じるためのフィルタ
	public GameObject Filter;
	
	public UILabel totalLabel;
	public UILabel continueLabel;
	
	//成功失敗を含めた通信を行うオブジェクト
	private LoginBonusFlag loginBonusFlag = null;
	
	/// <summary>
	/// Kept as a field because the success callback reads the parsed reply back from it.
	/// </summary>
	private JsonOperation loginBonusOperation = null;
	
	/// <summary>
	/// Copies of the reply's two flags; continueFlag decides in InitLoginBonus whether the streak
	/// grows or restarts.
	/// </summary>
	private int bonusFlag;
	private int continueFlag;
	
	private GameObject particle;
	
	/// <summary>
	/// Holds the spawned cells in creation order, row by row, so while the list starts empty a
	/// cell's grid position i + j*columns equals its place in the list.
	/// </summary>
	private List<GameObject> bonusList = new List<GameObject>();
	
	public GameObject bonusBase;
	
	private List<string> spriteItemNames = new List<string>(){ string.Empty, "life", "continue" };
	
	public Vector3 offsetPos;
	
	/// <summary>
	/// Number of grid rows; InitLoginBonus divides by it, so it must be at least 1.
	/// </summary>
	public int bonusTotalY;
	
	/// <summary>
	/// Current streak length set by InitLoginBonus; (ContinuDay - 1) modulo the item count picks
	/// today's cell, so the rewards repeat in a cycle.
	/// </summary>
	public int ContinuDay;
	
	private Vector3 pos;
	
	private bool particleFlag;
	
	/// <summary>
	/// Reward of each cell in grid order; its count sets both the number of columns and the length
	/// of the cycle.
	/// </summary>
	public List<Items> items;
	
	public List<Vector2> spriteScls;
	
	// Use this for initialization
	void Awake()
	{	
		
	}
	
	// Use this for initialization
	void Start()
	{
		//オープンモーションの初期化
		InitOpenAnimation();
	}
	
	// Update is called once per frame
	void Update()
	{
		UpdateOpenAnimation();
	}
	
	/// <summary>
	/// Called from Start, which Unity runs once per component, so the request is sent once even
	/// though Open later activates the object again.
	/// </summary>
	public void InitOpenAnimation()
	{
		//最初に表示されてる場合があったため初期化
		if (gameObject.activeSelf)
		{
			// An inactive object gets no Update calls, so the fade only runs after Open activates
			// it again.
			gameObject.SetActive(false);
			Filter.gameObject.SetActive(false);
		}
		
		//フェード用の初期化
		loginBonusLogo.alpha = 0f;
		loginBonusLogoFade = false;
		
		//ウィンドウの初期化
		window.Init();
		
		//ボーナスフラグの取得を開始
		loginBonusOperation = JsonManager.Create
		(
			"http://203.0.113.10:8080/jewels10freeweb/rest/user/checkUtil",
		new System.Action(LoginBonusFlagSuccess),
		new System.Action(LoginBonusFlaggFailure),
		new string[] { "device_id", Global.deviceId, "country_code", Global.country.ToLower() }
		);
		
		//スタート命令
		loginBonusOperation.Start();
	}
	
	// Update is called once per frame
	private void UpdateOpenAnimation()
	{
		if (loginBonusLogoFade)
		{
			// Alpha grows by elapsed seconds, so the fade from 0 to 1 takes about one second at
			// normal time scale.
			loginBonusLogo.alpha += Time.deltaTime;
			//アルファのmaxが1を超えていたら強制的に1
			if (loginBonusLogo.color.a >= 1f)
			{
				// The flag is cleared before the callback, so ResultFadeFinish runs once per Open.
				loginBonusLogoFade = false;
				ResultFadeFinish();
			}
		}
	}
	
	
	private void LoginBonusFlagSuccess()
	{
		//ジャケソンサンプルに習ってオブジェクトを取得
		loginBonusFlag = loginBonusOperation.GetJson<LoginBonusFlag>();
		bonusFlag = loginBonusFlag.bonus_flg;
		continueFlag = loginBonusFlag.is_renzoku;
		
		// Any other value leaves the window hidden, and the failure callback is empty, so a failed
		// request shows no bonus.
		if(bonusFlag == 1)
		{
			//ボーナス付与
			InitLoginBonus();
			
			//ボーナス表示
			Open();
			
			//ログインボーナスが発生して取得申請してるので、デバイスidのフラグを消す
			PlayerPrefs.SetInt("facebookOneTimeFlag",0);
		}
	}
	
	private void LoginBonusFlaggFailure()
	{
	}
	
	
	public void Open()
	{
		// A second call during the fade is ignored, so the fade does not restart.
		if (loginBonusLogoFade)
		{
			return;
		}
		
		//ロゴのポップを開始させるフラグ
		loginBonusLogoFade = true;
		
		if (!gameObject.activeSelf)
		{
			gameObject.SetActive(true);
		}
		
		if (!Filter.gameObject.activeSelf)
		{
			Filter.gameObject.SetActive(true);
		}
	}
	
	private void ResultFadeFinish()
	{
		//ウィンドウをオープンさせるフラグ
		window.Open();
		
		// particle is looked up in InitLoginBonus, which the success path runs before Open.
		if(!particle.activeSelf && particleFlag)
		{
			particle.SetActive(true);
		}
	}
	
	//ログインボーナスの初期化
	public void InitLoginBonus()
	{
		int index = 0;
		GameObject icon;
		GameObject check;
		GameObject frame;
		GameObject filter;
		
		// Columns per row, rounded up: with 7 items and bonusTotalY of 2 this gives 4, so every
		// item gets a cell and the 8th cell stays empty.
		int columns = (items.Count + bonusTotalY - 1) / bonusTotalY;
		
		// Reset here so that a None reward in today's cell plays no particle.
		particleFlag = false;
		
		// Example: a stored streak of 4 with is_renzoku 1 becomes 5; any other value starts over
		// at 1.
		if(continueFlag == 1)
		{
			//継続してる
			SaveData.instance.data.continueLoginTotal += 1;
			ContinuDay = SaveData.instance.data.continueLoginTotal;
		}
		else
		{
			//継続してない
			SaveData.instance.data.continueLoginTotal = 1;
			ContinuDay = 1;
		}
		
		// The total grows on every bonus day, whether or not the streak continues.
		SaveData.instance.data.totalLoginDay += 1;
		
		if(Global.country == "JP")
		{
			continueLabel.text = LoginBonus.continueText1Jp + SaveData.instance.data.continueLoginTotal.ToString() + LoginBonus.continueText2Jp;
			totalLabel.text = LoginBonus.totalText1Jp + SaveData.instance.data.totalLoginDay.ToString() + LoginBonus.totalText2Jp;
			
		}
		else
		{
			continueLabel.text = LoginBonus.continueText1En + SaveData.instance.data.continueLoginTotal.ToString() + LoginBonus.continueText2En;
			totalLabel.text = LoginBonus.totalText1En + SaveData.instance.data.totalLoginDay.ToString() + LoginBonus.totalText2En;
		}
		
		// The particle is the child Window/BonusParticle; ResultFadeFinish depends on it being set
		// here.
		particle = gameObject.transform.FindChild("Window").gameObject.transform.FindChild("BonusParticle").gameObject;
		
		for(int j = 0;j < bonusTotalY;j++)
		{
			for(int i = 0; i < columns;i++)
			{
				bonusList.Add((GameObject)Instantiate(bonusBase));
				
				//コレクション
				index = i + j*columns;
				
				//ベースから位置を指定した分だけずらす
				pos = Vector3.zero;
				
				// Centres the row on bonusBase. With columns of 3 the offsets are -1, 0 and +1 times
				// offsetPos.x.
				pos.x = (float)(offsetPos.x * (i - Math.Floor(columns/2f))) + bonusBase.transform.localPosition.x;
				// The minus sign makes rows go downward. With 2 rows, row 0 sits offsetPos.y above
				// bonusBase and row 1 level with it. With 4 columns, the x offsets run from -2 to
				// +1.
				pos.y = (float)(offsetPos.y * - (j - Math.Floor(bonusTotalY/2f))) + bonusBase.transform.localPosition.y;
				pos.z = offsetPos.z;
				
				// Each copy takes the template's parent, scale and rotation so it lines up in the
				// same space as bonusBase.
				bonusList[index].transform.parent = bonusBase.transform.parent;
				bonusList[index].transform.localScale = bonusBase.transform.localScale;
				bonusList[index].transform.localRotation = bonusBase.transform.localRotation;
				bonusList[index].transform.localPosition = pos;
				bonusList[index].name = "bonus_" + i + "_" + j;
				icon = bonusList[index].transform.FindChild("BonusIcon").gameObject;
				
				// Cells after today's are future days: their filter and check are hidden and the
				// icon's BreathMove is removed. Example with 7 items and ContinuDay 9: (9 - 1) % 7
				// is 1, so cell 1 is today, cell 0 is already claimed and cells 2 to 6 are still
				// to come. Cells past the item count always land here.
				if(index > (ContinuDay - 1) % items.Count)
				{
					//次回以降の項目の場合
					//フィルター処理
					filter = bonusList[index].transform.FindChild("BonusFilter").gameObject;
					check = bonusList[index].transform.FindChild("BonusCheck").gameObject;
					
					if(filter.activeSelf)
					{
						filter.SetActive(false);
					}
					
					if(check.activeSelf)
					{
						check.SetActive(false);
					}
					
					GameObject.Destroy(icon.gameObject.GetComponent<BreathMove>());
				}
				else if(index == (ContinuDay - 1) % items.Count)
				{
					//フィルタ処理	
					filter = bonusList[index].transform.FindChild("BonusFilter").gameObject;
					check = bonusList[index].transform.FindChild("BonusCheck").gameObject;
					
					if(filter.activeSelf)
					{
						filter.SetActive(false);
					}
					
					if(check.activeSelf)
					{
						check.SetActive(false);
					}
					
					//現在うけとったところまでのフームの解除
					frame = bonusList[index].transform.FindChild("BonusFrame").gameObject;
					// The changed frame sprite marks today's cell.
					frame.GetComponent<UISprite>().spriteName = "login_bonus_frame_2";
					
					//パーティクルを該当のボーナスの位置に持ってきて再生
					pos = bonusList[index].transform.localPosition;
					pos.z = -100f;
					// The particle takes today's cell position with its own fixed z.
					particle.transform.localPosition = pos;
					
					//特典の付与
					presentBonus(items[index]);
					
					// presentBonus above has already added today's reward; None grants nothing and
					// leaves particleFlag false.
					if(items[index] != LoginBonus.Items.None)
					{
						particleFlag = true;
					}
				}
				else
				{
					//受け取った日のボーナスは揺れているので、オブジェクトを削除
					GameObject.Destroy(icon.gameObject.GetComponent<BreathMove>());
				}
				
				// Guards items[index] for grids that would hold more cells than there are items; such a
				// cell shows no icon.
				if(index < items.Count)
				{
					if(items[index] == LoginBonus.Items.None)
					{
						//項目がない場合はアイコンの非表示
						if(icon.activeSelf)
						{
							icon.SetActive(false);	
						}
						
					}
					else
					{
						//項目がある場合はアイコンも登録
						if(!icon.activeSelf)
						{
							icon.SetActive(true);
						}
						
						// The enum value indexes spriteItemNames: Heart is 1 and shows life,
						// Continue is 2 and shows continue.
						icon.GetComponent<UISprite>().spriteName = spriteItemNames[(int)items[index]];
					
					}
				
				}
				else if(icon.activeSelf)
				{
					icon.SetActive(false);
				}
				
			}
		
		}
	
		// The template is hidden only after all copies exist, so the copies are created active.
		if(bonusBase.activeSelf)
		{
			bonusBase.SetActive(false);
		}
	}
	
	private void close()
	{
		if(gameObject.activeSelf)
		{
			gameObject.SetActive(false);
		}
		
		if(Filter.gameObject.activeSelf)
		{
			Filter.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Adds one to Continue's continuePoint or Heart's chancePoint; None changes nothing. Nothing
	/// is written to storage here.
	/// </summary>
	private void presentBonus(Items item)
	{
	
		switch(item)
		{
		case Items.Continue:
			
			SaveData.instance.data.continuePoint += 1;
			
			break;
		
		case Items.Heart:
			
			SaveData.instance.data.chancePoint += 1;
			
			break;
		
		}
	
	}

}
