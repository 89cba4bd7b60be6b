/*
 * Runs the stage-select screen. On Start it clones template stage icons for the current world (100
 * stages per world), sizes the draggable camera area, scrolls to the current stage and, if a
 * static flag was set before the scene loaded, plays an unlock animation. Each frame it copies
 * save-data counters (life timer, item stocks, diamonds) into labels and refreshes the play-lock
 * countdown. Button handlers change the world number or mode through WorldManager and open the
 * ready window. There, item toggles edit BlockManager.startCreateBlocks before Play spends a life
 * and loads the stage scene.
 */
using UnityEngine;
using System.Collections.Generic;
using ObveZa.MonoBehaviour.WWW.Json;

public class StageSelectManager : MonoBehaviour 
{
	public const int stageIconTotal = 1000;	// ステージアイコン生成数

    /// <summary>
    /// Used as a case label in CheckUnlock: when the current stage number equals 50 in Normal mode,
    /// the special-stage unlock window opens.
    /// </summary>
    public const int difficultUnlockStage = 50;
    public const int eventUnlockStage = 15;
    /// <summary>
    /// Working copy of the drag collider's scale, edited in StartDragCamera and then written back.
    /// </summary>
    private Vector3 dragAreaScale;

    public UISprite		background;						// Draggableパネル
	public UISprite		backButton;						// 戻るボタン
	public UIDraggableCamera dragCamera;				// Draggableカメラ
	public UIDragCamera cameraDragCollider;				// Draggableカメラを動かせる領域

	public UILabel		timerLabel;						// タイマー
	public BuyDiamondButton lifePointBuyButton;			// いのち購入ボタン

    public MessageWindow	shopWindow;					// ショップウィンドウ
	public List<UILabel>	shopLifeText;				// ショップ表示内容
	public List<UILabel>	shopHammerText;
	public List<UILabel>	shopContinueText;
	public List<UILabel>	shopRainbowText;
    public List<UILabel>	shopLifeLimitPlusText;
    public List<UILabel>	shopSlowText;
    public List<UILabel>	shopBombText;
    public List<UILabel>	shopCrossText;
    public MessageWindow	diamondShopWindow;		// ダイヤモンドショップウィンドウ

	/// <summary>
	/// Template icons placed in the scene. InitStageIcon clones them row by row and then hides
	/// them, so only the copies are shown.
	/// </summary>
	public List<StageIcon>	stageIcons;					// リスト読み込み用
	/// <summary>
	/// Receives the clones in stage order, so index (stage - 1) % 100 is that stage's icon within
	/// the current world.
	/// </summary>
	public List<StageIcon>	stageIconsAll;				// ステージのアイコン	
	/// <summary>
	/// Vertical step between successive rows of cloned icons. StartDragCamera also uses it to
	/// lengthen the drag area.
	/// </summary>
	public float		copyOffsetY;
	public GameObject	nextWorldButton;			// ワールド切り替えボタン
	public GameObject	prevWorldButton;			// ワールド切り替えボタン
	public GameObject	difficultWorldButton;		// ワールド切り替えボタン

	public MessageWindow	readyWindow;		// レディーウィンドウ
	public Heart		heart;				// ハート
#region トレジャー生成
    public GameObject	treasureWindow;         // トレジャーウィンドウ
	public UISprite		treasureSprite;			// 宝箱のスプライト
    public UISprite		treasureItem; 			// ドロップするアイテム
	public UILabel		treasureNum;			// ドロップするアイテムの個数
#endregion

    /// <summary>
    /// These four references are reassigned by checkItemLock for each item row. UseItem reuses
    /// checkSprite for the row it toggles.
    /// </summary>
    private GameObject checkSprite;
    public ObveZa.Android.Ad.DirectTapIconTarget directTapIconTarget;
    public ObveZa.Android.Ad.NendAdIconTarget nendAdIconTarget;
    private UILabel titleLabel;
    private UISprite itemSprite;
    private UISprite lockSprite;

    public GameObject animeFilter;      // ワールド切り替え時にクリック等を無効化する
	/// <summary>
	/// Static, so it survives a scene reload. SetNextStageMotion sets it, and InitNextStageMotion
	/// reads it once and clears it.
	/// </summary>
	private static bool autoNextStageOpen;	// 次のステージを解放する
	public ParticleSystem stageParticle;	// ステージ解放時のパーティクル

    public MessageWindow unlockWindow;	// 解放ウィンドウ
	
	public UILabel diamondNum;			// ダイヤ表示
	public UILabel stageStarNum;		// ステージのスター表示
	
	/// <summary>
	/// While true, StartDragCamera resets the stage number to the last starred stage. Every
	/// mode-switch handler sets it true again.
	/// </summary>
	public static bool firstFlag = true;	// シーンに来て最初かどうか
	public LoginBonus loginBonusWindow;	// ログインボーナスウィンドウ
    /// <summary>
    /// Item unlock thresholds in stage numbers. The ready window treats an item as unlocked once
    /// stageStars.Count + 1 reaches the value, e.g. bomb (5) after 4 starred stages. CheckUnlock
    /// grants one item when the current stage number equals it.
    /// </summary>
    private const int UNLOCK_RAINBOW_BLOCK = 20;
    private const int UNLOCK_SLOW_BLOCK = 25;
    private const int UNLOCK_BOMB_BLOCK = 5;
    private const int UNLOCK_CROSS_BLOCK = 10;

    public GameObject	playLock;           // プレイロックのアイコン
	public MessageWindow	playLockWindow;	// プレイロックウィンドウ
	
	void Awake()
	{
	}
	
	/// <summary>
	/// Order matters: the icons must exist before StartDragCamera finds the target icon by name and
	/// before InitNextStageMotion indexes stageIconsAll.
	/// </summary>
	void Start()
	{
		// ステージアイコン生成
		InitStageIcon();
		
		// ドラッグ可能な範囲作成（マップ領域分*1.5）
		StartDragCamera();
		
		// 初期化
		InitLife();

		// フラグが立っていたらステージを次に進める
		InitNextStageMotion();

		// ダイヤ表示初期化
		InitDiamond();
		
		// ログインボーナスの初期化
		InitLoginBonus();

        if (FacebookAndroid.isSessionValid())
        {
            // Posts the number of starred stages as the score. The callback only logs the result.
            Facebook.instance.postScore(SimpleFacebookManager.instance.userGraph.id, SaveData.instance.data.stageStars.Count, SetScoreSuccess);
        }
    }

    private void SetScoreSuccess(bool result) {
        Debug.Log("AAAAAAA5_" + result);
    }

    /// <summary>
    /// Runs every frame, rewriting the labels unconditionally.
    /// </summary>
    void Update()
	{
		// ライフの更新
		UpdateLife();
		
		// ショップの更新処理
		UpdateShop();

		// ダイヤの更新
		UpdateDiamond();
		
		// プレイロックの更新
		UpdatePlayLock();
		
	}

	void StartDragCamera()
	{
		// ドラッグカメラの状態設定
		if (firstFlag)
		{
			// On first entry, selects the stage one below the starred count; e.g. 12 starred
			// stages select stage 11, whose icon is named "011".
			WorldManager.SetStageNumber(WorldManager.GetStageStarsCount() - 1);
			firstFlag = false;
		}
					
		// StageSelect画面のみ幅の倍数をかえる 幅x1.5 大きくしたサイズをはみ出るように設定
		dragAreaScale = cameraDragCollider.transform.localScale;
		// The width becomes 1.5 screens. The height grows by copyOffsetY × template count ×
		// (clones / 100); e.g. 10 templates, 100 clones and an offset of 200 add 2000.
		dragAreaScale.x = Screen.width * 1.5f;
		dragAreaScale.y += copyOffsetY * (stageIcons.Count * (stageIconsAll.Count/100f));
		cameraDragCollider.transform.localScale = dragAreaScale;
		// 選んだコレクションボタンの位置をターゲットに設定
		GameObject targetObj = GameObject.Find(WorldManager.GetStageNumber().ToString("000"));
		if (targetObj == null)
		{
			return;
		}
		Vector3 cameraPos = dragCamera.transform.localPosition;
		cameraPos.y = targetObj.transform.localPosition.y;
		dragCamera.transform.localPosition = cameraPos;
	}
	
	void SetCameraTargetIcon(string iconName)
	{
		// The icon name is parsed as the stage number; a name that is not numeric makes int.Parse
		// throw.
		WorldManager.SetStageNumber(int.Parse(iconName));
	}
	
	//ライフ設定
	void InitLife()
	{
    }
	
	//ライフ更新
	void UpdateLife()
	{
		// Converts seconds to mm:ss, e.g. 125 gives "02:05". Minutes are not capped, so 6000 gives
		// "100:00".
		string timer = string.Empty + ((int)SaveData.instance.data.addChanceTimer/60).ToString("00") + ":" + ((int)SaveData.instance.data.addChanceTimer%60).ToString("00");
		timerLabel.text = timer;
	}
	
	// 残機購入ボタンから現在のライフ購入ボタンから残機購入ウィンドウを
	// 開くためのメソッド
	public void OpenLifePointBuyWindow()
	{
		lifePointBuyButton.OpenBuyWindow();
	}
	
	void OpenShopWindow()
	{
		shopWindow.openFlag = true;
	}
	
	void OpenDiamondShopWindow()
	{
		diamondShopWindow.openFlag = true;
	}
	
	void UpdateShop()
	{
		for (int i=0; i<shopLifeText.Count; i++)
		{
			// Shows only the surplus above chanceMax; e.g. with chanceMax 5 and chancePoint 7 it
			// shows "+2". At or below the cap it shows a single space.
			if (SaveData.instance.data.chancePoint > SaveData.chanceMax)
			{
				shopLifeText[i].text = "+"+(SaveData.instance.data.chancePoint-SaveData.chanceMax);
			}
			else
			{
				shopLifeText[i].text = " ";
			}
		}
		
		for (int i=0; i<shopHammerText.Count; i++)
		{
			shopHammerText[i].text = "x"+SaveData.instance.data.hammerPoint;
		}
		
		for (int i=0; i<shopContinueText.Count; i++)
		{
			shopContinueText[i].text = "x"+SaveData.instance.data.continuePoint;
		}
		
		for (int i=0; i<shopRainbowText.Count; i++)
		{
			shopRainbowText[i].text = "x"+SaveData.instance.data.rainbowPoint;
		}
	
		for (int i=0; i<shopLifeLimitPlusText.Count; i++)
		{
			// Shows the current life cap, chanceMax plus the purchased addChance.
			shopLifeLimitPlusText[i].text = "x"+(SaveData.chanceMax+SaveData.instance.data.addChance);
		}

		for (int i = 0; i < shopSlowText.Count; i++)
		{
			shopSlowText[i].text = "x" + SaveData.instance.data.slowPoint;
		}

		for (int i = 0; i < shopBombText.Count; i++)
		{
			shopBombText[i].text = "x" + SaveData.instance.data.bombPoint;
		}

		for (int i = 0; i < shopCrossText.Count; i++)
		{
			shopCrossText[i].text = "x" + SaveData.instance.data.crossPoint;
		}
	}
	
	void InitStageIcon()
	{
		// A negative world number means none has been chosen yet, so it is derived from the
		// starred count: 250 gives world 2.
		if (WorldManager.GetWorldNumber() < 0)
        {
			WorldManager.SetWorldNumber(WorldManager.GetStageStarsCount() / 100);
			// When every stage is starred and the count is an exact multiple of 100 (e.g. 300 of
			// 300), count / 100 points one past the last world, so it steps back to world 2.
			if ((WorldManager.GetStageStarsCount() >= WorldManager.GetStageTotal()) && (WorldManager.GetStageStarsCount() % 100 == 0))
			{
					WorldManager.SetWorldNumber(WorldManager.GetWorldNumber() - 1);
			}
		}
		// ワールド番号が0以下なら戻るボタンを無効化
		if (WorldManager.GetWorldNumber() <= 0)
		{
			WorldManager.SetWorldNumber(0);
			if (prevWorldButton.activeSelf)
			{
				prevWorldButton.SetActive(false);
			}
		}
		
		// ワールドのステージ数の最大以上（アイコン数＋1）になるまで進むボタンを無効化
		if (WorldManager.GetStageStarsCount() < (WorldManager.GetWorldNumber()+1) * 100
			|| WorldManager.GetWorldNumber()+1 > (WorldManager.GetStageTotal() -1)/100 )
		{
			if (nextWorldButton.activeSelf)
			{
				nextWorldButton.SetActive(false);
			}
		}

		int stageEndTotal = 100;		// 最大ステージ数
		// 最後のステージだったら
		if (WorldManager.GetStageTotal() < 100 * (WorldManager.GetWorldNumber()+1))
		{
			stageEndTotal = WorldManager.GetStageTotal() % 100;
		}
		
		Debug.Log("ステージトータル"+ WorldManager.GetStageTotal());
		Debug.Log("ワールドトータル"+ WorldManager.GetStageTotal()/100);
		Debug.Log("ワールドナンバー"+ WorldManager.GetWorldNumber());
		Debug.Log("スタートータル"+ WorldManager.GetStageStarsCount());
		Debug.Log("ワールドステージトータル"+ stageEndTotal);
		
		if (WorldManager.worldMode == WorldManager.Mode.Normal)
		{
			Debug.Log("通常ステージ");
		}
		else if	(WorldManager.worldMode == WorldManager.Mode.Difficult)
		{
			Debug.Log("極みステージ");
		}
		
		// ステージアイコンを生成（copyOffsetY分上にずらした座標に生成	）
		for (int i = 0; i < (stageEndTotal-1)/stageIcons.Count+1; i++)
		{
			for (int j=0; j < stageIcons.Count; j++)
			{
				StageIcon icon = (Instantiate(stageIcons[j].gameObject) as GameObject).GetComponent<StageIcon>();
				icon.transform.parent = stageIcons[j].transform.parent;
				icon.transform.localScale = stageIcons[j].transform.localScale;
				icon.transform.localPosition = stageIcons[j].transform.localPosition + Vector3.up * copyOffsetY * i;
				// Global stage number as three digits: in world 2, row 0, template 0 gives 0 + 0 +
				// 1 + 200, so "201".
				icon.name = (i*stageIcons.Count+j+1+100 * WorldManager.GetWorldNumber()).ToString("000");
				icon.Init();
				stageIconsAll.Add(icon);
			}
		}
		
		
		// リストのアイコン(コピー元)を全て非アクティブ化
		for (int i=0; i<stageIcons.Count; i++)
		{
			// Templates stay in the scene as clone sources but are hidden.
			stageIcons[i].gameObject.SetActive(false);
		}
		
            if (WorldManager.worldMode == WorldManager.Mode.Normal)
            {
                // 極みステージ
                // ワールドが通常 && 50位クリアしていない場合は
                if (SaveData.instance.data.stageStars.Count >= 49)
                {
                    difficultWorldButton.GetComponent<UISprite>().spriteName = "stage_icon_2";
                    difficultWorldButton.GetComponent<BoxCollider>().enabled = true;
                }
                else
                {
                    difficultWorldButton.GetComponent<UISprite>().color = Color.black;
                    difficultWorldButton.GetComponent<BoxCollider>().enabled = false;
                    difficultWorldButton.transform.parent.GetComponent<BreathMove>().enabled = false;
                    difficultWorldButton.transform.parent.FindChild("Unlock").gameObject.SetActive(true);
                }

                // 戻るボタンのアクティブ状態確認（TRUEにする）
                if (!backButton.gameObject.activeSelf)
                {
                    backButton.gameObject.SetActive(true);
                }
            }
            else
            {
                // Outside Normal mode the button is always enabled, and the back button is hidden.
                difficultWorldButton.GetComponent<UISprite>().spriteName = "stage_icon_1";
                difficultWorldButton.GetComponent<BoxCollider>().enabled = true;

                // 戻るボタンのアクティブ状態確認（FALSEにする）
                if (backButton.gameObject.activeSelf)
                {
                    backButton.gameObject.SetActive(false);
                }
            }

		// 背景スプライトを切り替える
		background.spriteName = WorldManager.GetBackgroundSpriteName();
	}
	
	// ワールド番号を変更（アクション）====================
	void SetNextWorld()
	{
		// 行動処理の無効化が一瞬だけ機能しない時があるので変更
		// ボタンを消して二重クリック禁止
		Destroy(nextWorldButton.GetComponent<BoxCollider>());
		// The colliders are destroyed rather than disabled, so these buttons stay unclickable
		// until the screen is rebuilt.
		Destroy(prevWorldButton.GetComponent<BoxCollider>());
		Destroy(difficultWorldButton.GetComponent<BoxCollider>());

		WorldManager.SetWorldNumber(WorldManager.GetWorldNumber()+1);	// ワールド番号を更新
	}
	
	void SetPrevWorld()
	{
		if (!animeFilter.activeSelf)
		{
			animeFilter.SetActive(true);
		}
		
		// 行動処理の無効化が一瞬だけ機能しない時があるので変更
		// ボタンを消して二重クリック禁止
		Destroy(nextWorldButton.GetComponent<BoxCollider>());
		Destroy(prevWorldButton.GetComponent<BoxCollider>());
		Destroy(difficultWorldButton.GetComponent<BoxCollider>());
		
		// Only the world number changes here; firstFlag is left as is.
		WorldManager.SetWorldNumber(WorldManager.GetWorldNumber()-1);	// ワールド番号を更新
	}
	
	void SetDifficultWorld()
	{
		if (!animeFilter.activeSelf)
		{
			animeFilter.SetActive(true);
		}
		// 行動処理の無効化が一瞬だけ機能しない時があるので変更
		// ボタンを消して二重クリック禁止
		Destroy(nextWorldButton.GetComponent<BoxCollider>());
		Destroy(prevWorldButton.GetComponent<BoxCollider>());
		Destroy(difficultWorldButton.GetComponent<BoxCollider>());
		// ステージ情報にセット
		if (WorldManager.worldMode == WorldManager.Mode.Normal)
		{
			WorldManager.worldMode = WorldManager.Mode.Difficult;
		}
		else
		{
			WorldManager.worldMode = WorldManager.Mode.Normal;
		}
		// Makes the next StartDragCamera re-target the last starred stage for the new mode.
		firstFlag = true;
	}
	
	//---
	void SetSundayWorld()
	{
		if (!animeFilter.activeSelf)
		{
			animeFilter.SetActive(true);
		}
		// The day and event handlers only raise the filter, set the mode and set firstFlag. Unlike
		// the world buttons, they leave the colliders in place.
		WorldManager.worldMode = WorldManager.Mode.Saturday_Sunday;
		firstFlag = true;
	}
	
	void SetMondayWorld()
	{
		if (!animeFilter.activeSelf)
		{
			animeFilter.SetActive(true);
		}
		WorldManager.worldMode = WorldManager.Mode.Monday;
		firstFlag = true;
	}
	
	void SetTuesdayWorld()
	{
		if (!animeFilter.activeSelf)
		{
			animeFilter.SetActive(true);
		}
		WorldManager.worldMode = WorldManager.Mode.Tuesday;
		firstFlag = true;
	}
	
	void SetWednesdayWorld()
	{
		if (!animeFilter.activeSelf)
		{
			animeFilter.SetActive(true);
		}
		WorldManager.worldMode = WorldManager.Mode.Wednesday;
		firstFlag = true;
	}
	
	void SetThursdayWorld()
	{
		if (!animeFilter.activeSelf)
		{
			animeFilter.SetActive(true);
		}
		WorldManager.worldMode = WorldManager.Mode.Thursday;
		firstFlag = true;
	}
	
	void SetFridayWorld()
	{
		if (!animeFilter.activeSelf)
		{
			animeFilter.SetActive(true);
		}
		WorldManager.worldMode = WorldManager.Mode.Friday;
		firstFlag = true;
	}
	
	void SetEvent1World()
	{
		if (!animeFilter.activeSelf)
		{
			animeFilter.SetActive(true);
		}
		WorldManager.worldMode = WorldManager.Mode.Event1;
		firstFlag = true;
	}
	//====================
	
	// 開始ウィンドウを開く
	public void OpenReadyWindow(bool clearFlag)
	{
		// レディーウィンドウを開く
		readyWindow.openFlag = true;
        int stageNumber = WorldManager.GetStageNumber();								// ステージ番号
		
		// A lock candidate needs three things: the stage is beyond playLockStage, the mode is
		// Normal, and the starred count equals playLockStage (an integer difference below 1 means
		// zero). E.g. playLockStage 30, 30 starred, opening stage 31.
		bool playLockFlag = (stageNumber > SaveData.instance.data.playLockStage) 
		    && (WorldManager.worldMode == WorldManager.Mode.Normal)
		    && (Mathf.Abs(SaveData.instance.data.stageStars.Count - SaveData.instance.data.playLockStage) < 1);
	
		if (playLockFlag)
		{
			int totalStars = 0;
			for (int i = 0; i < SaveData.instance.data.stageStars.Count; i++)
            {
				totalStars += SaveData.instance.data.stageStars[i];
			}
        	// Enough total stars lifts the lock. The required number is playLockStage ×
        	// playLockStageUnlockStar, truncated; e.g. with a factor of 2.5, 30 × 2.5 = 75. The
        	// lock stage then moves on by playLockStageSpan and the timer becomes -1.
        	if (totalStars >= (int)(SaveData.instance.data.playLockStage * SaveData.playLockStageUnlockStar))
            {
				playLockFlag = false;
				SaveData.instance.data.playLockStage += SaveData.playLockStageSpan;
				SaveData.instance.data.playLockTimer = -1;
				
				// Records the unlock with the device id, starred count, new lock stage and stage
				// number as paired key/value strings.
				JsonOperation json = JsonManager.Create("http://203.0.113.10:8080/jewels10freeweb/rest/history/insertUserAction",
				    new string[]{
					    "device_id", Global.deviceId,
					    "action_state01", "" + SaveData.instance.data.stageStars.Count,
					    "action_state02", "" + SaveData.instance.data.playLockStage,
					    "action_state03", "" + stageNumber,
					    "app_ver", "3"}
				);
				// The request is started without waiting on or checking its result.
				json.Start();
			}
		}
		playLock.gameObject.SetActive(playLockFlag);
		
		// アイテムブロックのロック解除確認
		// 引数　アイテム・解放段階・残りアイテム数・ブロック種類
		checkItemLock(readyWindow.transform.FindChild("Panel/DraggablePanel/RainbowBlock").gameObject, UNLOCK_RAINBOW_BLOCK, SaveData.instance.data.rainbowPoint, BlockManager.Type.SameColorRelease);
		checkItemLock(readyWindow.transform.FindChild("Panel/DraggablePanel/SlowBlock").gameObject, UNLOCK_SLOW_BLOCK, SaveData.instance.data.slowPoint, BlockManager.Type.Slow);
		checkItemLock(readyWindow.transform.FindChild("Panel/DraggablePanel/BombBlock").gameObject, UNLOCK_BOMB_BLOCK, SaveData.instance.data.bombPoint, BlockManager.Type.Bomb);
		checkItemLock(readyWindow.transform.FindChild("Panel/DraggablePanel/CrossBlock").gameObject, UNLOCK_CROSS_BLOCK, SaveData.instance.data.crossPoint, BlockManager.Type.CrossRelease);

        // The treasure panel appears only in Difficult mode. A cleared stage shows an open chest,
        // centred, with the item hidden. Otherwise a closed chest sits at x -64 with the item and
        // its count shown.
        if (WorldManager.worldMode == WorldManager.Mode.Difficult)
        {
            // 極みステージの場合
            if (!treasureWindow.activeSelf)
            {
                treasureWindow.SetActive(true);
            }
			
            if (clearFlag)
			{
				// 宝箱がオープンで配置が中央に移動する
				treasureSprite.spriteName = "frame_6_6";
				treasureSprite.transform.localPosition = Vector3.zero;
				if (treasureItem.gameObject.activeSelf)
				{
					// アイテムも無効化
					treasureItem.gameObject.SetActive(false);
				}
				if (treasureNum.gameObject.activeSelf)
				{
					// アイテムの個数も無効化
					treasureNum.gameObject.SetActive(false);
				}
				
			}
			else
			{
	            treasureSprite.spriteName = "frame_6_5";	// クローズの宝箱にして
				Vector3 chestPosition = Vector3.zero;
				chestPosition.x = -64;
	            treasureSprite.transform.localPosition = chestPosition;
				if (!treasureItem.gameObject.activeSelf)
				{
					treasureItem.gameObject.SetActive(true);
				}
				if (!treasureNum.gameObject.activeSelf)
				{
					treasureNum.gameObject.SetActive(true);
				}
			}
        }
        else
        {
            // それ以外の場合
            if (treasureWindow.activeSelf)
            {
                treasureWindow.SetActive(false);
            }
        }
		// アイコンのバナーを表示
		MainManager.AdList.Ad adData = MainManager.instance.GetAdFlag(14);
		
		if (adData != null)
		{
			switch (adData.state01)
			{
			case 2:
				directTapIconTarget.Create();
				break;
			case 3:
				nendAdIconTarget.Create();
				break;
			}
		}
	}
		
    private void checkItemLock(GameObject itemObject, int unlockStageNum, int itemNum, BlockManager.Type itemType)
    {
        titleLabel = itemObject.transform.FindChild("Title").transform.GetComponent<UILabel>();
        itemSprite = itemObject.transform.FindChild("Sprite").GetComponent<UISprite>();
        lockSprite = itemObject.transform.FindChild("Lock").GetComponent<UISprite>();
        checkSprite = itemObject.transform.FindChild("Check").gameObject;
		
		// The item counts as unlocked once the next stage number reaches the threshold, or in any
		// mode other than Normal.
		if ((SaveData.instance.data.stageStars.Count + 1 >= unlockStageNum) || (WorldManager.worldMode != WorldManager.Mode.Normal))
        {
			// アンロックされていたら
			titleLabel.text = "x" + itemNum; // 残りアイテム数を反映
            itemSprite.alpha = 256; // UIPanelと一緒に濃さ変わってる
			
			if (lockSprite.gameObject.activeSelf) // UIButtonActiveでも良いけどif分まだわからない
            {
                lockSprite.gameObject.SetActive(false);
            }
			
			// With no stock the item is deselected: it is removed from the start list and the
			// check is hidden, so it does not go into the stage.
			if (itemNum <= 0)
			{
				BlockManager.startCreateBlocks.Remove(itemType); // リストに入っていたら削除（何故必要なのか）
				if (checkSprite.gameObject.activeSelf)
				{
					checkSprite.gameObject.SetActive(false);
				}
			}
		} 
		else
		{
			// A locked item is shown dimmed with the lock icon and is also dropped from the start
			// list.
			titleLabel.text = " ";
			itemSprite.alpha = 0.3f;
			if (!lockSprite.gameObject.activeSelf)
			{
				lockSprite.gameObject.SetActive(true);
			}
			BlockManager.startCreateBlocks.Remove(itemType); // リストに入っていたら削除（何故必要なのか）
			if (checkSprite.gameObject.activeSelf)
			{
				checkSprite.gameObject.SetActive(false);
			}
		}
		
	}
	
	// スタートボタン
	void Play()
	{
		if (SaveData.instance.data.chancePoint > 0)
		{
			// PlayStage is not called directly. This object and the method's name are handed to
			// the heart animation.
			heart.PlayAnimation( gameObject, "PlayStage" );
		}
		else
		{
			// アクティブ中なら
			if ((lifePointBuyButton.gameObject.activeInHierarchy) != false)
			{
				lifePointBuyButton.OpenBuyWindow();
			}
		}
	}

	/// <summary>
	/// The life is spent before the stage scene loads.
	/// </summary>
	void PlayStage()
	{
		// ライフを減らして
		SaveData.instance.data.chancePoint--;

		// レベルを読み込む！
		SceneManager2.instance.Load("Stage");
	}

    void UseItem(string itemName)
    {
        int itemNumber = 0;
        int itemRemain = 0;
        BuyDiamondButton itemButton = null;
        checkSprite = null;
		
    // Finds the BlockManager.Type whose name equals itemName by checking values 0 to 34. If none
    // matches, itemNumber stays 0.
    for (int i=0; i<35; i++)
    {
	    if (((BlockManager.Type)i).ToString() == itemName)
	    {
	        itemNumber = i;
	    }
    }
		switch ((BlockManager.Type)itemNumber)
        {
		case BlockManager.Type.SameColorRelease:
			// In Normal mode, a click on a locked item is ignored.
			if (SaveData.instance.data.stageStars.Count+1 < UNLOCK_RAINBOW_BLOCK && WorldManager.worldMode == WorldManager.Mode.Normal)
			{
				return;
			}
			itemRemain = SaveData.instance.data.rainbowPoint;
			itemButton = readyWindow.transform.FindChild("Panel/DraggablePanel/RainbowBlock").transform.GetComponent<BuyDiamondButton>();
			break;
		case BlockManager.Type.Slow:
			if (SaveData.instance.data.stageStars.Count+1 < UNLOCK_SLOW_BLOCK && WorldManager.worldMode == WorldManager.Mode.Normal)
			{
				return;
			}
			itemRemain = SaveData.instance.data.slowPoint;
			itemButton = readyWindow.transform.FindChild("Panel/DraggablePanel/SlowBlock").transform.GetComponent<BuyDiamondButton>();
			break;
		case BlockManager.Type.Bomb:
			if (SaveData.instance.data.stageStars.Count+1 < UNLOCK_BOMB_BLOCK && WorldManager.worldMode == WorldManager.Mode.Normal)
			{
				return;
			}
			itemRemain = SaveData.instance.data.bombPoint;
			itemButton = readyWindow.transform.FindChild("Panel/DraggablePanel/BombBlock").transform.GetComponent<BuyDiamondButton>();
			break;
		case BlockManager.Type.CrossRelease:
			if (SaveData.instance.data.stageStars.Count+1 < UNLOCK_CROSS_BLOCK && WorldManager.worldMode == WorldManager.Mode.Normal)
			{
				return;
			}
			itemRemain = SaveData.instance.data.crossPoint;
			itemButton = readyWindow.transform.FindChild("Panel/DraggablePanel/CrossBlock").transform.GetComponent<BuyDiamondButton>();
			break;
		}
		
		checkSprite = itemButton.transform.FindChild("Check").gameObject;
		// 残りアイテム数による処理を変更
		if (itemRemain > 0)
		{
			// The click toggles the item. Unchecked becomes checked, and remove-then-add keeps a
			// single entry. Checked becomes unchecked and is removed.
			if (!checkSprite.activeSelf)
			{
				if (!checkSprite.gameObject.activeSelf)
				{
					checkSprite.gameObject.SetActive(true);
				}
					BlockManager.startCreateBlocks.Remove(((BlockManager.Type)itemNumber));
					BlockManager.startCreateBlocks.Add(((BlockManager.Type)itemNumber));
			}
			else
			{ // チェック済みのとき（の分岐）
				if (checkSprite.gameObject.activeSelf)
				{
					checkSprite.gameObject.SetActive(false);
				}
				
				BlockManager.startCreateBlocks.Remove(((BlockManager.Type)itemNumber));
			}
		} 
		else
		{
			// With no stock, the click opens the purchase window instead.
			itemButton.OpenBuyWindow();
		}
		
	}
	
	// ステージ解決時の演出
	// ワールド番号、ステージ番号が送られてくる
	// アニメーションに入る
	// 準備状態にする　擬似アニメーションで
	void InitNextStageMotion()
	{
		if (!autoNextStageOpen)
		{
			return;
		}
		// フラグ消して
		autoNextStageOpen = false;
		int stageNo = WorldManager.GetStageNumber();
		// ステージをロックする
		StageIcon icon = stageIconsAll[(stageNo-1) % 100];
		// The icon is first shown locked with its stage sprite hidden, so the animation can reveal
		// it.
		if (!icon.lockIcon.gameObject.activeSelf)
		{
			icon.lockIcon.gameObject.SetActive(true);
		}
		if (icon.sprite.gameObject.activeSelf)
		{
			icon.sprite.gameObject.SetActive(false);
		}
		//プレイ不可能にする
		if (!animeFilter.activeSelf)
		{
			animeFilter.SetActive(true);
		}
	
		// アイコンを回転させて
		iTween.RotateTo( icon.lockIcon.gameObject, iTween.Hash( "z", 720, // 回転
            "time", 1f,
			"delay", 0.5f,
            "oncomplete", "PlayStageParticle",
            "oncompletetarget", gameObject
			));
		iTween.ScaleTo( icon.lockIcon.gameObject, iTween.Hash( "x", 0, 
			"y", 0, 
			"z", 0, 
			"time",1.5f,
			"delay", 0.5f
			));

	}
	
	// 回転終わったらパーティクルを出してる間に解除して、アイコンを浮かせる（画像変更）
	// つまりパーティクル発射源と解除画像表示のアイコンは重なっている
	void PlayStageParticle()
	{
		int stageNo = WorldManager.GetStageNumber();
		// ステージアイコンを取得
		StageIcon icon= stageIconsAll[(stageNo-1) % 100];
		// パーティクル発射源をロック画像に移動して
		stageParticle.transform.localPosition = icon.transform.localPosition;
		// パーティクルスタート
		stageParticle.Play();
		
		//ステージアイコンのスプライトをアクティブ
		if (!icon.sprite.gameObject.activeSelf)
		{
			icon.sprite.gameObject.SetActive(true);
		}
        // Keeps the sprite's natural scale, collapses it to zero, then bounces it back over 1.5 s.
        // SetNextStageReadyWindow follows when the bounce completes.
        Vector3 iconScale = icon.sprite.transform.localScale;
        icon.sprite.transform.localScale = Vector3.zero;

        iTween.ScaleTo( icon.sprite.gameObject, iTween.Hash( "x", iconScale.x, 
			"y", iconScale.y, 
			"z", iconScale.z, 
			"time",1.5f, 
			"oncomplete", "SetNextStageReadyWindow",
			"oncompletetarget", gameObject,
            "easetype", iTween.EaseType.easeOutBounce
			));

	}
	// アニメーションの後新ステージレディーを開く
	void SetNextStageReadyWindow()
	{
		// The click blocker is removed before the new stage's unlock check and ready window.
		if (animeFilter.activeSelf)
		{
			animeFilter.SetActive(false);
		}
		
		// 解放チェック
		CheckUnlock();
		// 次のステージ開始ウィンドウをオープン
		OpenReadyWindow(false);
	}
	
	
	// SetFlag Start
	public static void SetNextStageMotion()
	{
		// Called before this scene loads; Start later reads the flag once through
		// InitNextStageMotion.
		autoNextStageOpen = true;

	}
	// SetFlag finish
	// ステージが解放されたウィンドウを開く
	public void OpenUnlockWindow(string unlockItemSpriteName, string unlockItemItemName, string unlockPowerText)
    {
		unlockWindow.transform.FindChild("UnlockItemSprite").GetComponent<UISprite>().spriteName = unlockItemSpriteName;
		unlockWindow.transform.FindChild("UnlockItemName").GetComponent<UILabel>().text = unlockItemItemName;
		unlockWindow.transform.FindChild("UnlockPowerText").GetComponent<UILabel>().text = unlockPowerText;
		unlockWindow.Open();
	

        // After the window opens, any existing ad icons are destroyed through the singleton, when
        // it exists.
        if (ObveZa.MonoBehaviour.Singleton.DontDestroySingleton<ObveZa.Android.Ad.DirectTapIconManager>.Instance != null)
        {
            ObveZa.MonoBehaviour.Singleton.DontDestroySingleton<ObveZa.Android.Ad.DirectTapIconManager>.Instance.AllDestroy();
        }

    }
	
	public void CheckUnlock()
	{
		// 背景が通常のときのみ
		if (WorldManager.worldMode != WorldManager.Mode.Normal)
		{
			return;
		}
		int stageNo = WorldManager.GetStageNumber();
        string text = string.Empty;
        string item = string.Empty;
		
		// Grants a reward only when the stage number exactly equals a threshold: one item and its
		// window, or just the window for the special stage. Other numbers fall through with no
		// reward.
		switch (stageNo)
		{
		case UNLOCK_RAINBOW_BLOCK:
			if (Global.country == "JP")
			{
				item = "レインボーブロック";
				text = "一種類のブロックを全て消します";
			}			
			else
			{
				item = "RainbowBlock";
				text = "I turn off all the blocks of one type";
			}
			
			SaveData.instance.data.rainbowPoint ++;
			OpenUnlockWindow("block_19_1", item, text);
			break;
		case UNLOCK_SLOW_BLOCK:
			if (Global.country == "JP") {
				item = "スローブロック";
				text = "スローになりMovesが減らなくなります";
			}
			else
			{
				item = "SlowBlock";
				text = "Moves will not reduce it becomes slow";
			}
			SaveData.instance.data.slowPoint ++;
			OpenUnlockWindow("block_21_1", item, text);
			break;
		case UNLOCK_BOMB_BLOCK:
			if (Global.country == "JP") {
				item = "爆弾ブロック";
				text = "消えると周りのブロックを巻き込みます";
			}
			else
			{
				item = "BombBlock";
				text = "The inclusion of the block around it disappears";
			}
			SaveData.instance.data.bombPoint ++;
			OpenUnlockWindow("block_16_1", item, text);
			break;
		case UNLOCK_CROSS_BLOCK:
			if (Global.country == "JP") {
				item = "クロスブロック";
				text = "十字にブロックを破壊します";
			}	
			else
			{
				item = "CrossBlock";
				text = "I will destroy the block to cross";
			}
			SaveData.instance.data.crossPoint ++;
			OpenUnlockWindow("block_14_1", item, text);
			break;
		case difficultUnlockStage:
			if (Global.country == "JP") {
				item = "スペシャルステージ開放！";
				text = "クリア報酬のある\nスペシャルステージが開放されました！";
			}
			else
			{
				item = "Special Stage open!";
				text = "Special stage with a \n clear reward has been unlocked!";
			}
			OpenUnlockWindow("stage_icon_2", item, text);
			break;
		}
		// Sends "Refresh" to every active object through NGUI so other UI can pick up the changed
		// stock.
		NGUITools.Broadcast("Refresh");
	}
	
	void InitDiamond()
	{
		// Stars are read once at Start, while diamonds are refreshed every frame.
		stageStarNum.text = WorldManager.getStageStarsNum().ToString();
	}
	
	void UpdateDiamond()
	{
		diamondNum.text = SaveData.instance.data.diamondPoint.ToString();
	}
	
	void SetRankingToStage()
	{
		// Static flag on RankingManager.
		RankingManager.stageSelectToRankingFlag = true;
	}
	
	void InitLoginBonus()
	{
		// Activating the window is all this does; the login check and its display belong to
		// LoginBonus.
		if (!loginBonusWindow.gameObject.activeSelf)
		{
			loginBonusWindow.gameObject.SetActive(true);
		}
		// ログイン判定、再生はloginBionusWindow
		
	}
	
	void UpdatePlayLock()
	{
		if (playLockWindow.openFlag)
		{
			// Converts seconds to hh:mm:ss, e.g. 3725 gives "01:02:05".
			string timer = string.Empty + 
				((int)(SaveData.instance.data.playLockTimer/60f/60f)%60).ToString("00")
				+ ":" + ((int)(SaveData.instance.data.playLockTimer/60f)%60).ToString("00")
				+ ":" + ((int)SaveData.instance.data.playLockTimer%60).ToString("00");
			if (Global.country == "JP") {
				// The bracketed hex codes are NGUI colour tags. The star line shows current stars
				// against the star count the lock needs.
				playLockWindow.text = "[FF0000]ステージをアンロック！[FFFFFF]" +
					"\n\n[FFFF00]時間でアンロック[FFFFFF]\n" + timer +
					"\n\n[FFFF00]スターでアンロック[FFFFFF]\n" + WorldManager.getStageStarsNum() +
					"/" + SaveData.instance.data.playLockStage * SaveData.playLockStageUnlockStar +
					"\n\n[FFFF00]にんじんでアンロック[FFFFFF]";
			} else {
				playLockWindow.text = "[FF0000]Stage unlock！[FFFFFF]" +
					"\n\n[FFFF00]Unlock time[FFFFFF]\n" + timer +
					"\n\n[FFFF00]Unlock stars[FFFFFF]\n" + WorldManager.getStageStarsNum() +
					"/" + SaveData.instance.data.playLockStage * SaveData.playLockStageUnlockStar +
					"\n\n[FFFF00]UnlockCarrot[FFFFFF]";
			}
			
			// カウント0以下の場合プレイ可能にする
			if (SaveData.instance.data.playLockTimer <= 0)
			{
				if (playLock.gameObject.activeSelf)
				{
					playLock.gameObject.SetActive(false);
				}
				
				if (playLockWindow.openFlag)
				{
					playLockWindow.openFlag = false;
				}
			}
			
		}
	}
}
