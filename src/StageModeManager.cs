using UnityEngine;
using System.Collections.Generic;
using ObveZa.MonoBehaviour.WWW.Json;

/// <summary>
/// ステージ遷移クラス
/// </summary>
public class StageModeManager : GameManager {

	/// <summary>
	/// 日本語のContinue時表示テキスト
	/// </summary>
	const string message1Jp = "コンティニューしますか？";
	
	/// <summary>
	/// 英語のContinue時表示テキスト
	/// </summary>
	const string message1En = "Do you want to continue?";
	
	/// <summary>
	/// 日本語のゲームオーバー時表示テキスト
	/// </summary>
	const string message2Jp = "本当に終わりますか？";
	
	/// <summary>
	/// 英語のゲームオーバー時表示テキスト
	/// </summary>
	const string message2En = "Do you really over?";
	
	/// <summary>
	/// ミッションレイアウト用の一時的な座標
	/// </summary>
	Vector3 vecTemp;
	
	/// <summary>
	/// ステージ開始時のイベント制御用
	/// </summary>
	public TalkEvent talkEvent;
	
	/// <summary>
	/// クリア時のミッション表示用
	/// </summary>
	public MissionWindow missionWindow;
	
	/// <summary>
	/// チュートリアル制御用
	/// </summary>
	public Tutorial tutorial;
	
	/// <summary>
	/// プレイ時間
	/// </summary>
	float playTime;
	
	/// <summary>
	/// クリア、ゲームオーバーに遷移したかどうか
	/// </summary>
	[HideInInspector]
	public bool resultFlag;
	
	/// <summary>
	/// クリア時の星の獲得数
	/// </summary>
	int starTotal;
	
	/// <summary>
	/// ソーシャルゲージが満たされたときに表示するウィンドウ
	/// </summary>
	public MessageWindow socialWindow;
	
	/// <summary>
	/// クリアのときに表示するミッション項目間の間隔
	/// </summary>
	public float layoutWidth;
	
	/// <summary>
	/// クリアのときに表示するミッション項目の左側（開始位置）
	/// </summary>
	public float layoutLeftPos;
	
	/// <summary>
	/// Aチェックマークブロックのオブジェクト
	/// </summary>
	public GameObject clearBlockA;
	
	/// <summary>
	/// Aチェックマークブロックの残数
	/// </summary>
	public UILabel clearBlockARestLabel;
	
	/// <summary>
	/// Bチェックマークブロックのオブジェクト
	/// </summary>
	public GameObject clearBlockB;
	
	/// <summary>
	/// Bチェックマークブロックの残数
	/// </summary>
	public UILabel clearBlockBRestLabel;
	
	/// <summary>
	/// Cチェックマークブロックのオブジェクト
	/// </summary>
	public GameObject clearBlockC;
	
	/// <summary>
	/// Cチェックマークブロックの残数
	/// </summary>
	public UILabel clearBlockCRestLabel;

	/// <summary>
	/// プレートのオブジェクト
	/// </summary>
	public GameObject plateIcon;
	
	/// <summary>
	/// プレートの残数
	/// </summary>
	public UILabel plateRestLabel;

	/// <summary>
	/// 動くブロックのオブジェクト
	/// </summary>
	public GameObject enemyIcon;
	
	/// <summary>
	/// 動くブロックの残数
	/// </summary>
	public UILabel enemyRestLabel;
	
	/// <summary>
	/// 色ブロックのオブジェクトを複製（クローン化）させたときのアイコンの元のオブジェクト
	/// </summary>
	public GameObject colorIconOriginal;
	
	/// <summary>
	/// 獲得スコアの残り目標数を表示するオブジェクト
	/// </summary>
	public GameObject restScoreRoot;
	
	/// <summary>
	/// 獲得スコアの残り目標数
	/// </summary>
	public UILabel restScoreLabel;
	
	/// <summary>
	/// 獲得スコアの最大数
	/// </summary>
	public UILabel restScoreLabelMax;
	
	/// <summary>
	/// 獲得スコアの目標最小値
	/// </summary>
	int restScoreMax;
	
	/// <summary>
	/// 現在の残り回数
	/// </summary>
	public int restTouchTotal;
	
	/// <summary>
	/// 残り回数を表示するUILabel
	/// </summary>
	public UILabel restTouchLabel;
	
	/// <summary>
	/// 残り回数（private）
	/// </summary>
	public int restTouchValue;
	
	/// <summary>
	/// GoogleAnalitics用のオブジェクト
	/// </summary>
	public ObveZa.Android.Analytics.AnalyticsPageView analyticsPageView;

	/// <summary>
	/// 戻るに関するボタンを用意したリスト
	/// </summary>
	public List<TouchMessage> backButtons;

	/// <summary>
	/// 現在の面数を画面左上に出力するための、UILabel
	/// </summary>
	public UILabel stageNumberText;

	/// <summary>
	/// 現在Continue回数
	/// </summary>
	private int continueCount = 0;

	/// <summary>
	/// ゲームオーバー時に表示するウィンドウ
	/// </summary>
	public MessageWindow continueWindow;

	/// <summary>
	/// 現在持っているコンティニューアイテム数を残り回数の下部表示するため、UILabel
	/// </summary>
	public UILabel restContinueLabel;

	/// <summary>
	/// コンティニューアイテム購入ウィンドウの更新に必要なBuyDiamondButton
	/// </summary>
	public BuyDiamondButton continueTicketBuyButton;

	/// <summary>
	/// ライフ（ハート）使用時に立つフラグ
	/// </summary>
	private bool useLifeFlag = false;	//ライフを使用しているかどうかを判定

	/// <summary>
	/// 現在持っているライフ残数をを残り回数の下部表示するため、UILabel
	/// </summary>
	public UILabel restLifeLabel;

	/// <summary>
	/// ライフ（ハート）購入ウィンドウの更新に必要なBuyDiamondButton
	/// </summary>
	public BuyDiamondButton lifeBuyButton;

	/// <summary>
	/// ハンマー使用時に立つフラグ
	/// </summary>
	bool useHammerFlagValue = false;

	/// <summary>
	/// ハンマーのパーティクル
	/// </summary>
	public ParticleSystem hammerParticle;

	/// <summary>
	/// ハンマーのアイコン
	/// </summary>
	public BuyDiamondButton hammerIcon;

	/// <summary>
	/// 現在持っているハンマーのアイテム数を表示するため、UILabel
	/// </summary>
	public UILabel restHammerText;

	/// <summary>
	/// レインボーハートのボタン
	/// </summary>
	public BuyDiamondButton rainbowButton;

	/// <summary>
	/// レインボーハートのスプライトオブジェクト
	/// </summary>
	public BreathMove rainbowSprite;

	/// <summary>
	/// 現在持っているレインボーハートのアイテム数を表示するため、UILabel
	/// </summary>
	public UILabel restRainbowText;

	/// <summary>
	/// レインボーハートのパーティクル使用時に立つフラグ
	/// </summary>
	bool useRainbowFlagValue = false;


	/// <summary>
	/// クリア時に発行評価星のオブジェクト
	/// </summary>
	public GameObject starBase;

	/// <summary>
	/// クリア時に発行星の背景のオブジェクト
	/// </summary>
	public GameObject starWaku;

	/// <summary>
	/// 星を発光するVector3
	/// </summary>
	Vector3 pos;

	/// <summary>
	/// 星を発行する間隔
	/// </summary>
	public float starDiray;

	/// <summary>
	/// 星のパーティクル間隔
	/// </summary>
	public float particleDiray;

	/// <summary>
	/// 星を発行するためのタイマー
	/// </summary>
	float starTimer;

	/// <summary>
	/// 星の背景を発光するためのタイマー
	/// </summary>
	float wakuTimer;

	/// <summary>
	/// 発光した星の数
	/// </summary>
	int starCount;

	/// <summary>
	/// クリア時にゲットしたミッションオブジェクトを格納したリスト
	/// </summary>
	public List<CallMethod> clearCallMethodList = new List<CallMethod>();

	/// <summary>
	/// 実際に獲得したミッションオブジェクトを格納したリスト
	/// </summary>
	List<GameObject> missionList = new List<GameObject>();
	/// <summary>
	/// 色をゲットしたミッションオブジェクトを格納したリスト
	/// </summary>
	List<GameObject> colorIcons = new List<GameObject>();
	/// <summary>
	/// 色をゲットしたミッションオブジェクトの残数を表示するリスト
	/// </summary>
	List<UILabel> colorRestLabels = new List<UILabel>();
	/// <summary>
	/// 残数リスト
	/// </summary>
	[HideInInspector]
	public List<int> colorRestTotals = new List<int>();

	/// <summary>
	/// 実際に発光した星オブジェクトを格納したリスト
	/// </summary>
	List<GameObject> starList = new List<GameObject>();

	/// <summary>
	/// 最新のステージを初めてクリアした時に立つフラグ
	/// </summary>
	static bool firstClearFlag = false;

	/// <summary>
	/// 現在、ステージ上に残っているダイヤの数を表示するリスト
	/// </summary>
	public List<UILabel> shopDiamondList;

	/// <summary>
	/// ダイヤを購入するためのウィンドウ
	/// </summary>
	public MessageWindow diamondShopWindow;

	/// <summary>
	/// ゲットできるアイテム一覧のウィンドウ
	/// </summary>
	public MessageWindow itemGetWindow;

	/// <summary>
	/// 起動時
	/// </summary>
	void	Awake () {
		//アナリティクスの初盤化
		InitAnalytics();

		//ステージ番号が未設定の場合、設定
		if( WorldManager.GetStageNumber() <= 0 ) WorldManager.SetStageNumber( 3 );
	}

	/// <summary>
	/// 起動時
	/// </summary>
	new void Start() {
		//初盤化
		Init();

		//ステージ別の残り回数の初期化
		InitRestTouch();

		//戻るボタンの制御
		InitBackButton();

		//ステージ上部に表示するステージ番号の初期化
		InitStageNumber();

		//ライフ制御の初期化
		InitLife();

		//リザルト制御の初期化
		InitResult();

		//ハンマー制御の初期化
		InitHammer();
		
		//星制御の初期化
		InitStar();
		
		//ミッションの初期化
		InitMission();
		
		//トークイベント終了時にミッション開始、チュートリアル開始
		talkEvent.finishCallMethods.Add( missionWindow.Open );
		// Callbacks run when the opening talk ends. missionWindow.Open is added before
		// tutorial.Init, so it comes first if they run in order of addition.
		talkEvent.finishCallMethods.Add( tutorial.Init );
		
		//トークイベント開始
		talkEvent.Open( false );
	}

	/// <summary>
	/// 起動後
	/// </summary>
	new void Update () {
		// The base Update runs first, so inherited per-frame logic has finished before this
		// frame's mission, counter and star updates.
		base.Update();
		
		//プレイ時間の更新
		UpdateTimer();
		
		//ミッションの更新
		UpdateMission();
		
		//コンティニュー所持数の更新
		UpdateContinue();

		//ライフ所持数の更新
		UpdateLife();
		
		//ハンマー所持数の更新
		UpdateHammer();
		
		//レインボーハート所持数の更新
		UpdateRainbow();
			
		//星の獲得数判別演出処理の更新
		UpdateStar();

		//ダイヤ所持数の更新
		UpdateDiamond();
	}

	/// <summary>
	/// プレイ時間の更新
	/// </summary>
	void	UpdateTimer () {
		// Sent to the server truncated to whole seconds on clear or game over.
		playTime += Time.deltaTime;
	}

	/// <summary>
	/// ゲームオーバー時に表示するウィンドウの初盤化
	/// </summary>
	void	InitResult () {
		continueWindow.openFlag = false;
		// Any country code other than "JP" gets the English text.
		continueWindow.text = Global.country == "JP" ? message1Jp : message1En;
	}
	
	/// <summary>
	/// クリアに遷移するための判定
	/// </summary>
	void	CheckClear () {
		//獲得したミッションリストの残数が０ かつ クリアページが開かれていない かつ クリアページに遷移していない場合
		if( missionList.Count == 0 && !resultWindow.gameObject.activeSelf && !resultFlag ) {
			//ランキング送信データ可を不可
			resultWindow.rankingSendFlag = false;

			//リザルトロゴにクリア用のスプライト名セット
			resultWindow.resultLogo = clearLogo;

			//ブロック操作停止
			blockManager.stopFlag = true;

			//リザルトに遷移する場合はトークイベント終了時に表示
			talkEvent.finishCallMethods.Add( OpenClear );

			//トークイベント開始
			talkEvent.Open( true );

			//クリア、ゲームオーバーに遷移したフラグを立てる
			resultFlag = true;
		}
	}

	/// <summary>
	/// クリア時
	/// </summary>
	void	OpenClear () {
		//現在のステージの獲得できる星の数を取得
		int stageStarsCount = WorldManager.GetStageStarsCount();
		
		//ステージナンバーを取得
		int stageNumber = WorldManager.GetStageNumber();
		
		//ステージ数を取得
		int stageTotal = WorldManager.GetStageTotal();
		
		//ワールド数を取得
		int worldNumber = WorldManager.GetWorldNumber();
		
		//ボスステージの場合 かつ ステージナンバーが現在ステージの獲得できる星数より大きい場合
		if( blockManager.bossFlag && stageNumber > stageStarsCount ) {
			//ゲットしたアイテムによって表示するための処理を呼び出し
			CheckItemGet();
		}
		
		//ライフを１増やす
		SaveData.instance.data.chancePoint ++;
		
		//残り回数8以上なら星3つ、残り回数3以上なら星２つ、それ以下なら星１つ
		if( restTouch >= 8 ) starTotal = 3;
		else if( restTouch >= 3 ) starTotal = 2;
		else starTotal = 1;
		
		//ステージナンバーが負の数ではないか
		if( stageNumber >= 0 ) {
			//現在ステージナンバーが現在ステージの獲得できる星数を超えている場合 または 現在ステージの獲得星の数を超えている場合
			if( stageNumber > stageStarsCount || starTotal > WorldManager.GetStageStars()[ stageNumber - 1 ] ) {
				//ステージクリア時の星データをセーブ
				SaveStarData( stageNumber, starTotal );
			}
		}
		
		//プレイページデータを作成
		JsonOperation json = JsonManager.Create(
			"http://203.0.113.10:8080/jewels10freeweb/rest/history/insertUserAction",
			//ステージ別のデータ
			new string[] {
			"device_id", Global.deviceId,
			"action_state01", WorldManager.GetStageNumberAsServer().ToString(), //ステージ番号
			"action_state02", starTotal.ToString(), //獲得星の数
			"action_state03", ((int)playTime).ToString(), //プレイ時間
			"user_state01", restTouch.ToString(), //残り回数
			"user_state02", restTouchTotal.ToString(), //総回数
			"user_state03", ((int)WorldManager.worldMode).ToString(),
			"action_category", "4",
			"app_ver", "3",
		}
		);
		// Sends the clear result. The star count sent is the one just computed, even when it is
		// not higher than the saved record.
		json.Start();
		
		//クリア時にミッションを獲得した場合には呼ばれる
		for( int a = 0; a < clearCallMethodList.Count; a++ ) {
			// Each registered clear callback is sent once per clear, after the play report.
			clearCallMethodList[ a ].Send();
		}
		
		//総ステージ数と現在のステージナンバーが同じではない場合
		if( stageNumber != stageTotal ) {
			//リトライボタンに次のステージへ遷移するようにTrueを
			resultWindow.retryButton.nextSceneSame = true;
			
			//リザルトオブジェクトのロゴを変更
			resultWindow.retryLogo.spriteName = "logo_20";
			
			//ワールドの終端なら、ワールドナンバーの更新
			if( stageNumber % 100 == 0 ) {
				// A stage number that is a multiple of 100 ends a world, so the world number moves
				// on before the stage number. Stage 100 cleared gives the next world and stage
				// 101.
				worldNumber ++;
				WorldManager.SetWorldNumber( worldNumber );
			}
			
			//ステージナンバーの更新
			stageNumber ++;
			// The stage number is advanced only when this is not the last stage, so retry on the
			// last stage replays it.
			WorldManager.SetStageNumber( stageNumber );
		}
		
		//クリアページが開かれていなければ
		if( !resultWindow.gameObject.activeSelf ) {
			// The result object must be active before Open is called on it.
			resultWindow.gameObject.SetActive( true );
		}
		
		//クリアページの表示
		resultWindow.Open();
	}
	
	/// <summary>
	/// ゲームオーバー時に表示するための判定
	/// </summary>
	void	CheckGameOver( ) {
		
		//現在盤面にあるブロックの中に「動くブロック」があったら立てるフラグ
		bool autoReleaseFound = false;
		
		// The outer condition ends the row scan after the inner break finds a block, so the whole
		// search stops at the first auto-releasing block.
		for( int y = 0, yMax = blockManager.blockTotalY; y < yMax && !autoReleaseFound; y ++ ) {
			for( int x = 0, xMax = blockManager.blockTotalX; x < xMax; x ++ ) {
				//ブロックが削れるタイプだったら
				if( blockManager.blockAttributeList[ blockManager.blocks[ y, x ].type ].autoRelease ) {
					//フラグON
					autoReleaseFound = true;
					// Any block with autoRelease on the board postpones game over even at zero
					// moves, presumably so pending automatic releases can still change the board
					// first.
					break;
				}
			}
		}
		
		//残り回数が0以下 かつ クリアページが開かれていない かつ クリアページに遷移していない かつ 「動くブロック」を現在盤面に持ってない場合
		if( restTouch <= 0 && !resultWindow.gameObject.activeSelf && !resultFlag && !autoReleaseFound ) {
			//ゲームオーバーを表示
			continueWindow.openFlag = true;
			
			//ブロック操作を停止
			blockManager.stopFlag = true;
			
			//クリア、ゲームオーバーに遷移したフラグを立てる
			resultFlag = true;

			//プレイページデータを作成
			JsonOperation json = JsonManager.Create(
				"http://203.0.113.10:8080/jewels10freeweb/rest/history/insertUserAction",
				//ステージ別のデータ
				new string[] {
				"device_id", Global.deviceId,
				"action_state01", WorldManager.GetStageNumberAsServer().ToString(),//ステージナンバー
				"action_state02", 0.ToString(),//獲得星の数
				"action_state03", ((int)playTime).ToString(),//プレイ時間
				"user_state01", restTouch.ToString(),//残り回数
				"user_state02", restTouchTotal.ToString(),//総回数
				"user_state03", ((int)WorldManager.worldMode).ToString(),
				"action_category", "5",
				"app_ver", "3",
			}
			);
			// A game-over report always sends 0 stars, and "5" as the category instead of the
			// clear's "4".
			json.Start();
		}
		
		//残り回数が５回になると
		if( restTouch == 5 ) {
			//残り５回の演出を開始
			blockManager.SetMoves5Left();
		}
	}
	
	/// <summary>
	/// ゲームオーバー時
	/// </summary>
	void	OpenGameOver () {
		//ランキング送信データ可を不可
		resultWindow.rankingSendFlag = false;
		
		//リザルトロゴにゲームオーバー用のスプライト名セット
		resultWindow.resultLogo = gameOverLogo;
		
		//ゲームクリアのページが開かれていなければ
		if( !resultWindow.gameObject.activeSelf ) {
			// Same activation rule as on clear: activate before Open.
			resultWindow.gameObject.SetActive( true );
		}
		
		//ゲームオーバーでは遷移なし
		resultWindow.Open();
		
		//コンティニュウィンドウのオープンフラグをFase
		continueWindow.openFlag = false;
		
		//残り回数が０以下 かつ 乱数が２未満なら
		if( restTouch <= 0 && Random.Range( 0, 100 ) < 2 ) {
			//ゲットできるアイテム一覧ウィンドウを開く処理を呼び出し
			CheckItemGet();
		}
	}
	
	/// <summary>
	/// ミッションの初期化
	/// </summary>
	void	InitMission () {
		//色ブロック数だけ繰り返してオブジェクトを複製
		for( int i = 0, iMax = blockManager.spriteNames.Count; i < iMax; i ++ ) {
			//アイコンを複製
			colorIcons.Add( Instantiate( colorIconOriginal ) as GameObject );
			
			//アイコンの親を親のアイコンに
			colorIcons[ i ].transform.parent = colorIconOriginal.transform.parent;
			
			//アイコンの位置を親のアイコンに
			colorIcons[ i ].transform.localPosition = colorIconOriginal.transform.localPosition;
			
			//アイコンのサイズを親のアイコンに
			colorIcons[ i ].transform.localScale = colorIconOriginal.transform.localScale;
			
			//アイコンの子オブジェクトからUISpriteを取得し、色ブロックのスプライトに変更
			colorIcons[ i ].transform.FindChild( "Sprite" ).GetComponent<UISprite>().spriteName = blockManager.spriteNames[ i ];
			
			//アイコンの子オブジェクトからUILabelを取得し、リストに格納
			colorRestLabels.Add( colorIcons[ i ].transform.FindChild( "Label" ).GetComponent<UILabel>() );
			
			//ステージ情報から、現在のステージに設定された色ノルマをセット
			colorRestTotals.Add( int.Parse( WorldManager.GetStageData( WorldManager.GetStageNumber() - 1, StageData.DataOffset.ColorRelease0 + i ) ) );
		}
	}
	
	/// <summary>
	/// ミッションの更新
	/// </summary>
	void	UpdateMission () {
		//クリアミッションAの残数を表示
		clearBlockARestLabel.text = "x" + blockManager.clearBlockATotal.ToString();
		//残数が０より大きいかどうか
		bool numOverFlag = blockManager.clearBlockATotal > 0;
		//クリアミッションAブロックのオブジェクトがアクティブか NOT 残数が０より大きいかどうか
		if( clearBlockA.activeSelf != numOverFlag ) {
			//クリアミッションAブロックのオブジェクトをアクティブ化
			clearBlockA.SetActive( numOverFlag );
			
			//残数が０より大きいなら
			if( numOverFlag ) {
				//獲得したミッションオブジェクトリストにクリアミッションAブロックのオブジェクトを格納
				missionList.Add( clearBlockA );
			} else {
				//獲得したミッションオブジェクトリストからクリアミッションAブロックのオブジェクトを削除
				missionList.Remove( clearBlockA );
			}
			//ミッションレイアウトを更新
			UpdateMissionLayout();
		}

		//クリアミッションBの残数を表示
		clearBlockBRestLabel.text = "x" + blockManager.clearBlockBTotal.ToString();
		
		//残数が０より大きいかどうか
		numOverFlag = blockManager.clearBlockBTotal > 0;
		
		//クリアミッションBブロックのオブジェクトがアクティブか NOT 残数が０より大きいかどうか
		if( clearBlockB.activeSelf != numOverFlag ) {
			//クリアミッションBブロックのオブジェクトをアクティブ化
			clearBlockB.SetActive( numOverFlag );
			
			//残数が０より大きいなら
			if( numOverFlag ) {
				//獲得したミッションオブジェクトリストにクリアミッションBブロックのオブジェクトを格納
				missionList.Add( clearBlockB );
			} else {
				//獲得したミッションオブジェクトリストからクリアミッションBブロックのオブジェクトを削除
				missionList.Remove( clearBlockB );
			}
			
			//ミッションレイアウトを更新
			UpdateMissionLayout();
		}

		//クリアミッションCの残数を表示
		clearBlockCRestLabel.text = "x" + blockManager.clearBlockCTotal.ToString();
		
		//残数が０より大きいかどうか
		numOverFlag = blockManager.clearBlockCTotal > 0;
		
		//クリアミッションCブロックのオブジェクトがアクティブか NOT 残数が０より大きいかどうか
		if( clearBlockC.activeSelf != numOverFlag ) {
			//クリアミッションCブロックのオブジェクトをアクティブ化
			clearBlockC.SetActive( numOverFlag );
			
			//残数が０より大きいなら
			if( numOverFlag ) {
				//獲得したミッションオブジェクトリストにクリアミッションCブロックのオブジェクトを格納
				missionList.Add( clearBlockC );
			} else {
				//獲得したミッションオブジェクトリストからクリアミッションCブロックのオブジェクトを削除
				missionList.Remove( clearBlockC );
			}
			
			//ミッションレイアウトを更新
			UpdateMissionLayout();
		}
		
		//プレートの残数を表示
		plateRestLabel.text = "x" + blockManager.plateTotal.ToString();
		//残数が０より大きいかどうか
		numOverFlag = blockManager.plateTotal > 0;
		//プレートブロックのオブジェクトがアクティブか NOT 残数が０より大きいかどうか
		if( plateIcon.activeSelf != numOverFlag ) {
			//プレートブロックのオブジェクトをアクティブ化
			plateIcon.SetActive( numOverFlag );
			
			//残数が０より大きいなら
			if( numOverFlag ) {
				//獲得したミッションオブジェクトリストにプレートブロックのオブジェクトを格納
				missionList.Add( plateIcon );
			} else {
				//獲得したミッションオブジェクトリストからプレートブロックのオブジェクトを削除
				missionList.Remove( plateIcon );
			}
			//ミッションレイアウトを更新
			UpdateMissionLayout();
		}
		
		//動くブロックの残数を表示
		enemyRestLabel.text = "x" + blockManager.enemyTotal.ToString();
		//残数が０より大きいかどうか
		numOverFlag = blockManager.enemyTotal > 0;
		//動くブロックのオブジェクトがアクティブか NOT 残数が０より大きいかどうか
		if( enemyIcon.activeSelf != numOverFlag ) {
			//動くブロックのオブジェクトをアクティブ化
			enemyIcon.SetActive( numOverFlag );
			
			//残数が０より大きいなら
			if( numOverFlag ) {
				//獲得したミッションオブジェクトリストに動くブロックのオブジェクトを格納
				missionList.Add( enemyIcon );
			} else {
				//獲得したミッションオブジェクトリストから動くブロックのオブジェクトを削除
				missionList.Remove( enemyIcon );
			}
			//ミッションレイアウトを更新
			UpdateMissionLayout();
		}
		
		//色ブロック数だけ繰り返し
		for( int i = 0, iMax = blockManager.spriteNames.Count; i < iMax; i ++ ) {
			//色ノルマから消した数を引いた残りの数を表示
			int rest = colorRestTotals[ i ] - blockManager.colorReleaseCounts[ i ];
			// Can go negative when more than the quota are removed. Anything at or below 0 is
			// treated as done and hides the icon.
			colorRestLabels[ i ].text = "x" + rest.ToString();
			//残数が０より大きいかどうか
			numOverFlag = rest > 0;
			//色ブロックのオブジェクトがアクティブか NOT 残数が０より大きいかどうか
			if( colorIcons[ i ].activeSelf != numOverFlag ) {
				//色ブロックのオブジェクトをアクティブ化
				colorIcons[ i ].SetActive( numOverFlag );
				
				//残数が０より大きいなら
				if( numOverFlag ) {
					//獲得したミッションオブジェクトリストに色ブロックのオブジェクトを格納
					missionList.Add( colorIcons[ i ] );
				} else {
					//獲得したミッションオブジェクトリストから色ブロックのオブジェクトを削除
					missionList.Remove( colorIcons[ i ] );
				}
				//ミッションレイアウトを更新
				UpdateMissionLayout();
			}
		}
	}
	
	/// <summary>
	/// ミッションレイアウトの更新
	/// </summary>
	void	UpdateMissionLayout () {
		//獲得したミッションオブジェクトリストの数だけ繰り返し
		for( int a = 0, aMax = missionList.Count; a < aMax; a ++ ) {
			// Only x is rewritten. The list order sets the slot, so when an item is removed the
			// ones after it move one layoutWidth to the left.
			vecTemp = missionList[ a ].transform.localPosition;
			// Item a sits at layoutLeftPos + layoutWidth * a. With left -200 and width 80, the
			// third item goes at x = -40.
			vecTemp.x = layoutLeftPos + layoutWidth * a;
			// Transform positions are returned by value, so the edited copy has to be assigned
			// back.
			missionList[ a ].transform.localPosition = vecTemp;
		}
	}
	
	/// <summary>
	/// クリア時の星データをセーブ
	/// </summary>
	/// <param name='stageNumber'>
	/// 現在のステージ
	/// </param>
	/// <param name='starTotal'>
	/// 残り回数によって判別した星の数
	/// </param>
	public static void SaveStarData( int stageNumber, int starTotal ) {
		//初回クリアフラグをFase
		firstClearFlag = false;

		//現在のステージの獲得できる星の数を取得
		int stageStarsCount = WorldManager.GetStageStarsCount();

		//ステージ別で設定された獲得できる所得星数のリストを取得
		List<int> savedStars = WorldManager.GetStageStars();
		
		//現在のステージが現在のステージの獲得できる星の数に等しいか
		if( WorldManager.GetStageNumber() - 1 == stageStarsCount ) {
			//現在のステージの獲得できる星の数に１を足し、ステージ全体数と比較して最大数じゃなかったら
			if( stageStarsCount + 1 < WorldManager.GetStageTotal() ) {
				//初回クリアフラグをTrue
				firstClearFlag = true;
			}
			
			//難しいモードならコンティニュー所持数を１増やす
			if( WorldManager.worldMode == WorldManager.Mode.Difficult ) {
				// Only the first clear of the newest stage in difficult mode gives a continue.
				// Replays do not.
				SaveData.instance.data.continuePoint ++;
			}
		}
		
		//最大数がない部分で繰り返し（空き部分を埋める）
		List<int> stars = new List<int>();
		// The loop has no end condition of its own. It stops only once an index adds nothing to
		// the list, so the list holds every saved star count below stageStarsCount, plus the new
		// count at stageNumber - 1. Clearing stage 5 with 4 saved entries gives 5 entries. An
		// existing entry at stageNumber - 1 is replaced by starTotal, not added twice.
		for( int i = 0; ; i ++ ) {
			//カウントしたのが現在のステージ ー １の場合
			if( i == stageNumber - 1 ) {
				stars.Add( starTotal );
			}
			//現在のステージの獲得できる星の数より少ない場合
			else if( i < stageStarsCount ) {
				stars.Add( savedStars[ i ] );
			}
			// Continues while i is still inside the list being built; the first index that adds
			// nothing ends the loop.
			if( i < stars.Count ) continue;
			break;
		}
		
		//ステージ別星獲得数、ステージ番号、スターの数をステージクリア時保存
		WorldManager.SaveStarData( stars, stageNumber, starTotal );
	}
	
	/// <summary>
	/// 現在の残り回数
	/// </summary>
	public	int		restTouch {
		// Reads the stored field. Writing through the setter also refreshes the on-screen counter.
		get {
			return restTouchValue;
		}
		// Every assignment updates the label, so restTouchValue should only be changed through
		// this property.
		set {
			//現在の残り回数はrestTouch
			restTouchValue = value;
			
			//残り回数を表示するUILabelにrestTouchを与える
			restTouchLabel.text = restTouchValue.ToString();
		}
	}
	
	/// <summary>
	/// ステージ別の残り回数の初期化
	/// </summary>
	void	InitRestTouch () {
		//ステージ番号が０以下なら
		if( WorldManager.GetStageNumber() <= 0 ) {
			//総回数と読み込んだ残数共に０
			restTouchTotal = 0;
			// Goes through the property so the label shows 0 too.
			restTouch = 0;
			// An unset stage skips the stage-data lookup, which uses stage number minus one as an
			// index.
			return;
		}
		//現在のステージからステージ情報リストをint型にキャストし総回数に入力
		restTouchTotal = int.Parse( WorldManager.GetStageData( WorldManager.GetStageNumber() - 1, StageData.DataOffset.TouchTotal ) );
		
		//現在のステージからステージ情報リストをrestTouchTotalに残り回数を入力
		restTouch = restTouchTotal;
	}
	
	/// <summary>
	/// 残り回数の更新
	/// </summary>
	void	UpdateRestTouch () {
	}

	/// <summary>
	/// ステージに指示回数対応し、ステージ上の残り回数を減らす
	/// </summary>
	void	RestTouchDecrement() {
		//時間の進む速さが0.9より大きかったら
		if( Time.timeScale > 0.9f ) {
			//残り回数を減らす
			restTouch --;
		}
	}
	
	/// <summary>
	/// アナリティクスの初盤化
	/// </summary>
	void	InitAnalytics() {
		//現在のステージのGoogleアナリティクスの初盤化
		analyticsPageView.page = "Stage" + WorldManager.GetStageNumber().ToString( "000" );
	}
	
	/// <summary>
	/// 戻るボタンの制御
	/// </summary>
	void	InitBackButton() {
		//面が-1だった場合１に戻します
		if( WorldManager.GetStageNumber() == -1 ) WorldManager.SetStageNumber( 1 );
		
		//戻るに関するボタンを回す
		for( int a = 0, aMax = backButtons.Count; a < aMax; a ++ ) {
			//ステージ遷移先を戻ったら面選択スクリーンに行くよう設定
			backButtons[ a ].nextSceneName = "StageSelect000";
		}
	}
	
	/// <summary>
	/// 再度挑戦する処理
	/// </summary>
	void	Retry() {
		//ライフ（ハート）を所持しているなら
		if( SaveData.instance.data.chancePoint > 0 ) {
			//最新のステージを初めてクリアしてたら
			if( firstClearFlag  ) {
				//初期化
				firstClearFlag = false;
				
				//モーション再生
				StageSelectManager.SetNextStageMotion();
				
				//面選択シーンに遷移
				SceneManager2.instance.Load( "StageSelect000" );
			} else {
				//ライフを１つ減らし
				SaveData.instance.data.chancePoint --;
				
				//ステージ再読込
				SceneManager2.instance.Load( "Stage" );
			}
		} else {
			//ライフを購入しに行く処理を呼び出し
			lifeBuyButton.OpenBuyWindow();
		}
	}
	
	/// <summary>
	/// 面選択スクリーンに戻る
	/// </summary>
	void	StageBack() {
		// After a first clear of the newest stage, the stage select plays its next-stage motion
		// once; the flag is cleared so it does not repeat.
		if( firstClearFlag ) {
			firstClearFlag = false;
			StageSelectManager.SetNextStageMotion();
		}
		// The scene loads whether or not the motion was set.
		SceneManager2.instance.Load( "StageSelect000" );
	}
	
	/// <summary>
	/// ステージ上部に表示するステージ番号の初期化
	/// </summary>
	void	InitStageNumber () {
		//現在のステージ番号をstageNumberText（UILabel）に入力
		stageNumberText.text = WorldManager.GetStageNumber().ToString();
	}
	
	/// <summary>
	/// コンティニュー所持数の更新
	/// </summary>
	void	UpdateContinue() {
		//現在持っているコンティニュー所持数
		restContinueLabel.text = "x" + SaveData.instance.data.continuePoint;
	}
	
	/// <summary>
	/// コンテニューアイテム購入成功時に保存
	/// </summary>
	void	BuySccessContinueTicket() {
		// Saved right away so a bought continue survives an exit before the next save.
		SaveData.instance.data.continuePoint ++;
		
		//保存
		SaveData.instance.Save();
	}
	
	/// <summary>
	/// コンティニュー
	/// </summary>
	void	Continue() {
		//現在のコンティニュー所持数 > 0か
		if( SaveData.instance.data.continuePoint > 0 ) {
			//コンティニュー所持数を１つ減らす
			SaveData.instance.data.continuePoint --;
			
			//残り回数を５にする
			restTouch = 5;
			
			//クリアゲームオーバーウィンドウを閉じる
			resultWindow.InitOpenAnimation();
			
			//ブロック操作再開
			blockManager.stopFlag = false;
			
			//ゲームオーバー表示フラグを戻す
			resultFlag = false;
			
			//Contimue回数に1足す
			continueCount ++;
			
			//ゲームオーバーウィンドウのオープンフラグをfase
			continueWindow.openFlag = false;
			
			//ゲームオーバーウィンドウのテキストを、読み込む国別によって判別
			continueWindow.text = Global.country == "JP" ? message1Jp : message1En;
			
			//コンティニューアイテム使用データを作成
			JsonOperation json = JsonManager.Create(
				"http://203.0.113.10:8080/jewels10freeweb/rest/history/insertUserItems",
				//ステージ別のデータ
				new string[] {
				"device_id", Global.deviceId,
				"item_category", 3.ToString(),//アイテムカテゴリ
				"item_id", "1",//アイテムID
				"coin_type", WorldManager.GetStageNumberAsServer().ToString(),//ステージ番号
				"coin_usage", "0",
				"coin_before", 0.ToString(),
				"coin_after", 0.ToString(),
				"user_state01", restTouch.ToString(),
				"user_state02", ( SaveData.instance.data.continuePoint + 1 ).ToString(),
				"user_state03", SaveData.instance.data.continuePoint.ToString(),
				"app_ver", "3",
			}
			);
			// The counts before and after use are sent as continuePoint + 1 and continuePoint,
			// after the decrement above.
			json.Start();
		} else {
			//コンティニュー購入を促すウィンドウ表示。
			continueTicketBuyButton.OpenBuyWindow();
		}
	}
	
	/// <summary>
	/// ライフ制御の初期化
	/// </summary>
	void	InitLife() {
	}
	
	/// <summary>
	/// ライフ所持数の更新
	/// </summary>
	void	UpdateLife() {
		//現在持っているライフ（ハート）残数をを残り回数の下部表示する
		restLifeLabel.text = "x" + SaveData.instance.data.chancePoint;
	}
	
	/// <summary>
	/// ライフ（ハート）を使用する際の処理
	/// </summary>
	void	UseLife() {
		// The flag is never cleared in the code shown, so a life is taken once per instance of
		// this manager.
		if( !useLifeFlag ) {
			//ライフを１つ減らす
			SaveData.instance.data.chancePoint --;
			// Set after the decrement so repeated calls do nothing.
			useLifeFlag = true;
		}
	}
	
	/// <summary>
	/// ライフ購入成功時に保存
	/// </summary>
	void	BuySuccessLifePoint() {
		//ライフ所持数を５増やして保存
		SaveData.instance.data.chancePoint += 5;
		// A life purchase adds 5 and saves at once.
		SaveData.instance.Save();
	}
	
	/// <summary>
	/// ハンマー使用時に立つフラグ
	/// </summary>
	bool	useHammerFlag {
		// Returns the stored field without side effects.
		get {
			return useHammerFlagValue;
		}
		// Writing true or false always reruns the whole board loop, even when the value does not
		// change.
		set {
			useHammerFlagValue = value;
			
			//立っていれば
			if( value ) {
				//ハンマーの回りのエフェクトリングが回りだし
				hammerIcon.GetComponentInChildren<BreathMove>().rotMoveRadius.z = 20;
				// Both power-up modes freeze normal block input while active, so a tap on the
				// board goes to the item rather than to a move. Clearing the flag re-enables
				// input unless the other mode is still on.
				blockManager.stopFlag = true;//ブロック操作を停止
				
				//設置している盤面分回す
				for( int y = 0, yMax = blockManager.blockTotalY; y < yMax; y ++ ) {
					for( int x = 0, xMax = blockManager.blockTotalX; x < xMax; x ++ ) {
						//もし倒せるようになったら
						if( blockManager.blockAttributeList[ blockManager.blocks[ y, x ].type ].sameCheckFlag ) {
							// Only blocks whose attribute has sameCheckFlag get a coloured glow.
							// The particle material index is the block's colour.
							blockManager.blocks[ y, x ].bonusParticle.renderer.material = blockManager.particleMaterials[ blockManager.blocks[ y, x ].blockColor ];
							blockManager.blocks[ y, x ].bonusParticle.Play();
						}
					}
				}
			}
			//立っていなければ
			else {
				// 0.1 rather than 0 keeps the ring barely moving instead of fully still.
				hammerIcon.GetComponentInChildren<BreathMove>().rotMoveRadius.z = 0.1f;	//ハンマー回りのエフェクトリングを停止
				blockManager.stopFlag = useRainbowFlag;//ブロック操作を再開
				
				//設置している盤面分回す
				for( int y = 0, yMax = blockManager.blockTotalY; y < yMax; y ++ ) {
					for( int x = 0, xMax = blockManager.blockTotalX; x < xMax; x ++ ) {
						//もし倒せるブロックだったら
						if( blockManager.blockAttributeList[ blockManager.blocks[ y, x ].type ].sameCheckFlag ) {
							// Stops the same matchable-block glow that was started when the mode
							// was turned on.
							blockManager.blocks[ y, x ].bonusParticle.Stop();
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// ハンマー制御の初期化
	/// </summary>
	void	InitHammer () {
		//Fase処理
		useHammerFlag = false;
	}
	
	/// <summary>
	/// ハンマーに対しクリックしたときの処理
	/// </summary>
	void	OnClickHammerButton () {
		//ハンマー所持数が０より大きいか
		if( SaveData.instance.data.hammerPoint > 0 ) {
			//ハンマー使用時に立つフラグがTrue → Fase、False → Trueを代入
			useHammerFlag = !useHammerFlag;
		} else {
			//スワップタイムゲージ（ジェム消失後のゲージ）が表示している場合は処理OUT
			if( blockManager.swapTimeGauge.activeSelf ) {
				// While the swap gauge shows, an empty hammer tap neither opens the shop nor
				// pauses.
				return;
			}
			//ハンマー購入ウィンドウを表示
			hammerIcon.OpenBuyWindow();
			
			//ゲームを一時停止
			Stop();
		}
	}

	/// <summary>
	/// メニューボタンに対しクリックしたときの処理
	/// </summary>
	void	OnClickMenu () {
		//スワップタイムゲージ（ジェム消失後のゲージ）が表示している場合は処理OUT
		if( blockManager.swapTimeGauge.activeSelf ) {
			// The menu is blocked while the swap gauge is showing, as with the hammer shop.
			return;
		}
		//ゲームを一時停止
		Stop();
		
		//メニューウィンドウを表示
		menuWindow.Open();
	}
	
	/// <summary>
	/// ハンマー所持数の更新
	/// </summary>
	void	UpdateHammer () {
		// Runs every frame, so the count updates right after a use or purchase.
		restHammerText.text = "x" + SaveData.instance.data.hammerPoint;//現在持っているハンマーのアイテム数
		
		//ハンマー使用中にマウスボタンが離されたら
		if( useHammerFlag && Input.GetMouseButtonUp( 0 ) ) {
			//最小値ブロックを格納するための変数用意
			Block minBlock = null;
			
			//マウスの座標を取得
			Vector3 screenPos = Input.mousePosition;
			
			//最小距離の初期値
			float minDistance = 1000000;
			
			//＝＝＝＝＝＝＝
			//場面上のブロ
			//ックの数だけ
			//繰り返し
			for( int x = 0, xMax = blockManager.blockTotalX; x < xMax; x ++ ) {
				// Scans every board cell, so the nearest block wins even when taps land between
				// cells.
				for( int y = 0, yMax = blockManager.blockTotalY; y < yMax; y ++ ) {
					// Compares screen-space positions, because Input.mousePosition is in pixels;
					// the block's world position is projected through the board camera first.
					float distance = Vector2.Distance( blockManager.eyeCamera.WorldToScreenPoint( blockManager.blocks[ y, x ].transform.position ), screenPos );//マウスの座標から面にあるブロックの距離の計算
					
					//最低値よりも低い場合
					if( distance < minDistance ) {
						//１つ前のと比較し、いい値が来たら更新
						minDistance = distance;
						// A strict less-than keeps the first block found at an equal distance,
						// scanning column by column.
						minBlock = blockManager.blocks[ y, x ];
					}
				}
			}
			//＝＝＝＝＝＝＝
			
			//距離が50より大きかったら
			if( minDistance > 50 ) {
				// Same 50-pixel rule as the rainbow: a release away from the board leaves hammer
				// mode on without using an item.
				return;
			}
			//ブロックが倒され始めている、または倒せないブロックの場合
			if( minBlock.releaseFlag || !blockManager.blockAttributeList[ minBlock.type ].releasePossible ) {
				// A block already being released, or of a type that cannot be released, uses no
				// hammer and keeps hammer mode on.
				return;
			}
			
			//最低値のブロックの位置に、ハンマーを叩きつけた時に発光するパーティクルオブジェクトの位置を変更し
			hammerParticle.transform.position = minBlock.transform.position;
			
			//パーティクルの再生
			hammerParticle.Play();
			
			//ブロックの動きを開始
			minBlock.ReleaseTweenStart();
			
			//ハンマー所持数を１つ減らす
			SaveData.instance.data.hammerPoint --;
			
			//ハンマー使用時に立つフラグをfase
			useHammerFlag = false;
			
			//ハンマー使用ページデータを作成
			JsonOperation json = JsonManager.Create(
				"http://203.0.113.10:8080/jewels10freeweb/rest/history/insertUserItems",
				//ステージ別のデータ
				new string[] {
				"device_id", Global.deviceId,
				"item_category", 11.ToString(),//アイテムカテゴリ
				"item_id", "1",//アイテムID
				"coin_type", WorldManager.GetStageNumberAsServer().ToString(),//ステージ番号
				"coin_usage", "0",
				"coin_before", 0.ToString(),
				"coin_after", 0.ToString(),
				"user_state01", restTouch.ToString(),
				"user_state02", ( SaveData.instance.data.hammerPoint + 1 ).ToString(),
				"user_state03", SaveData.instance.data.hammerPoint.ToString(),
				"app_ver", "3",
			}
			);
			// Before and after counts are hammerPoint + 1 and hammerPoint, after the decrement.
			json.Start();
		}
	}
	
	/// <summary>
	/// ハンマー購入成功時に保存
	/// </summary>
	void	BuySuccessHammer() {
		//ハンマー所持数を３増やして保存
		SaveData.instance.data.hammerPoint += 3;
		// A hammer purchase adds 3 and saves at once.
		SaveData.instance.Save();
	}
	
	/// <summary>
	/// レインボーハートのパーティクル使用時に立つフラグ
	/// </summary>
	bool	useRainbowFlag {
		// Returns the stored field without side effects.
		get {
			return useRainbowFlagValue;
		}
		// Like the hammer setter, every write reruns the board highlight loop.
		set {
			// Stored before the visuals change, so the getter already shows the new state inside
			// the loop.
			useRainbowFlagValue = value;
			
			//立っていれば
			if( value ) {
				//レインボーハートのスプライトが回りだし
				rainbowSprite.rotMoveRadius.z = 20;
				// Mirrors the hammer setter. Turning both modes on and one off keeps input
				// stopped while the other is still active.
				blockManager.stopFlag = true;//ブロック操作を停止
				
				//設置している盤面分だけ
				for( int y = 0, yMax = blockManager.blockTotalY; y < yMax; y ++ ) {
					for( int x = 0, xMax = blockManager.blockTotalX; x < xMax; x ++ ) {
						//倒すことが出来たら
						if( blockManager.blockAttributeList[ blockManager.blocks[ y, x ].type ].sameCheckFlag ) {
							// Same highlight as the hammer mode: matchable blocks glow in their
							// own colour.
							blockManager.blocks[ y, x ].bonusParticle.renderer.material = blockManager.particleMaterials[ blockManager.blocks[ y, x ].blockColor ];
							blockManager.blocks[ y, x ].bonusParticle.Play();
						}
					}
				}
				
			}
			//立っていなければ
			else {
				// Low spin instead of 0, matching the hammer ring.
				rainbowSprite.rotMoveRadius.z = 0.1f;	//レインボーハートのスプライト回りのエフェクトを停止
				blockManager.stopFlag = useHammerFlag;//ブロック操作を再開
				
				//設置している盤面分だけ
				for( int y = 0, yMax = blockManager.blockTotalY; y < yMax; y ++ ) {
					for( int x = 0, xMax = blockManager.blockTotalX; x < xMax; x ++ ) {
						//倒すことが出来たら
						if( blockManager.blockAttributeList[ blockManager.blocks[ y, x ].type ].sameCheckFlag ) {
							// Stops the glow started when the mode was turned on.
							blockManager.blocks[ y, x ].bonusParticle.Stop();
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// レインボーハートのアイコンに対しクリックしたときの処理
	/// </summary>
	void	OnClickRainbowButton() {
		//レインボーハートを所持していれば
		if( SaveData.instance.data.rainbowPoint > 0 ) {
			//レインボーハートを使用しているかのフラグをTrueかFase
			useRainbowFlag = !useRainbowFlag;
		} else {
			//レインボーハートのアイテム購入を促すウィンドウ表示。
			rainbowButton.OpenBuyWindow();
		}
	}
	
	/// <summary>
	/// レインボーハート所持数の更新
	/// </summary>
	void	UpdateRainbow () {
		//現在持っているレインボーハートのアイテム数を表示する
		restRainbowText.text = "x" + SaveData.instance.data.rainbowPoint;
		
		//レインボーハート使用中にマウスボタンが離された場合
		if( useRainbowFlag && Input.GetMouseButtonUp( 0 ) ) {
			
			//変数宣言
			Vector3 screenPos = Input.mousePosition;//マウスの座標を取得
			// Only the distance is tracked here, not the block. The tap just has to land within 50
			// pixels of some block; the block that changes is chosen at random below.
			float minDistance = 1000000;//マウスの座標から一番近いブロックまでの距離
			
			//繰り返しで、
			for( int x = 0, xMax = blockManager.blockTotalX; x < xMax; x ++ ) {
				// Distance is measured in screen space, as in the hammer path.
				for( int y = 0, yMax = blockManager.blockTotalY; y < yMax; y ++ ) {
					//距離を調べ、変数に代入
					float distance = Vector2.Distance( blockManager.eyeCamera.WorldToScreenPoint( blockManager.blocks[ y, x ].transform.position ), screenPos );
					
					//最小距離より近ければ
					if( distance < minDistance ) {
						//距離を上書き
						minDistance = distance;
					}
				}
			}
			
			//距離が50より多かったら
			if( minDistance > 50 ) {
				// A tap farther than 50 screen pixels from every block is ignored. The rainbow
				// flag stays set and the item is kept, so the next release tries again.
				return;
			}
			
			//タイプが０のブロックが見つかるまで
			for( int i = 0; i < 100; i ++ ) {
				//0から盤のｘの大きさまでの間
				int x = Random.Range( 0, blockManager.blockTotalX );
				
				//0から盤のｙの大きさまでの間
				int y = Random.Range( 0, blockManager.blockTotalY );
				
				//取得したブロックのタイプが０でなければ
				if( blockManager.blocks[ y, x ].type != 0 && i != 99 ) {
					// On the final attempt (i == 99) the type test is skipped, so the hundredth
					// random block is used whatever its type. A rainbow use therefore tries one
					// block at most and never searches forever.
					continue;
				}
				
				//ブロックが倒され始めている、または倒せないブロックの場合
				if( blockManager.blocks[ y, x ].releaseFlag || !blockManager.blockAttributeList[ blockManager.blocks[ y, x ].type ].releasePossible ) {
					//処理を抜ける
					return;
				}
				
				//倒れて変形するアニメーションを再生
				blockManager.blocks[ y, x ].TypeChangeTweenStart( (int)BlockManager.Type.SameColorRelease );
				
				//ブロックの位置にパーティクルを再生させる
				hammerParticle.transform.position = blockManager.blocks[ y, x ].transform.position;
				// The hammer's particle system is reused for the rainbow hit.
				hammerParticle.Play();
				
				//ループをぬける
				break;
			}
			
			//レインボーハートを１つ減らす
			SaveData.instance.data.rainbowPoint --;
			
			//レインボーハートを使用しているかのフラグをfase
			useRainbowFlag = false;
			
			//使用レインハートデータを作成
			JsonOperation json = JsonManager.Create(
				"http://203.0.113.10:8080/jewels10freeweb/rest/history/insertUserItems",
				//ステージ別のデータ
				new string[] {
				"device_id", Global.deviceId,
				"item_category", 12.ToString(),//アイテムカテゴリ
				"item_id", "1",//アイテムID
				"coin_type", WorldManager.GetStageNumberAsServer().ToString(),//ステージ番号
				"coin_usage", "0",
				"coin_before", 0.ToString(),
				"coin_after", 0.ToString(),
				"user_state01", restTouch.ToString(),//残り回数
				"user_state02", ( SaveData.instance.data.rainbowPoint + 1 ).ToString(),//使用前所持数
				"user_state03", SaveData.instance.data.rainbowPoint.ToString(),//使用後所持数
				"app_ver", "3",//アプリのバージョン
			}
			);
			// Reached even if the 100 picks ended by break with no change made; the count is
			// already reduced by then.
			json.Start();
		}
	}
	
	/// <summary>
	/// 星獲得数判別演出処理の初期化
	/// </summary>
	public void InitStar() {
		// Together with starCount = 0, this restarts the reveal each time InitStar is called.
		starTimer = 0;//星を発行するためのタイマーを初期化
		// UpdateStar reveals stars until this reaches starTotal, which stays 0 until a clear.
		starCount = 0;//取得数のカウンタを初期化
		// This overwrites any inspector value, so each star and the star background appear one
		// second apart regardless of scene settings.
		starDiray = 1;//星と共に一個ずつ出てくるようにしました。
		
		// The template is hidden so only the three clones below are shown.
		if( starBase.activeSelf ) {
			// The clones are copied from the hidden template, so they start hidden and UpdateStar
			// turns them on one at a time.
			starBase.SetActive( false );//星を出現させるため
		}
		
		// The background starts hidden and is shown by UpdateStar after the delay.
		if( starWaku.activeSelf ) {
			// Hidden here so UpdateStar can show it after starDiray.
			starWaku.SetActive( false );//星の後ろの光のエフェクトを出現させるため
		}
		
		// Always makes exactly three clones. starTotal is at most 3, so starList[starCount] stays
		// in range.
		for( int i = 0; i < 3; i ++ ) {
			//変数星のリストにインスタンスを格納
			starList.Add( ( GameObject )Instantiate( starBase ) );
			
			//星の初期位置を基準に、x座標を星ごとにずらす
			pos = starBase.transform.localPosition;
			// Spreads the three stars around the template's x: i=0 keeps x, i=1 gives 0, i=2 gives
			// -x. With a template at x=100 the stars sit at 100, 0 and -100, so the template must
			// be placed off-centre for them to separate.
			pos.x = pos.x * ( 1 - i );
			
			//インスタンスの親を星の初期位置の親に
			starList[ i ].transform.parent = starBase.transform.parent;
			
			//インスタンスのスケールを星の初期位置のスケールに
			starList[ i ].transform.localScale = starBase.transform.localScale;
			
			//インスタンスのローテーションを星の初期位置のローテーションに
			starList[ i ].transform.localRotation = starBase.transform.localRotation;
			
			//インスタンスの位置をクリア演出時の星３つが出現位置（現在ステージクリア時）に
			starList[ i ].transform.localPosition = pos;
			
			//名前を「star_番号」に
			starList[ i ].name = "star_" + ( i + 1 );
		}
	}
	
	/// <summary>
	/// 星の獲得数判別演出処理の更新
	/// </summary>
	void UpdateStar() {
		//発光した星の数と獲得した星の数を比較
		if( starCount < starTotal ) {
			//星を発行する為のタイマーを加算
			starTimer += Time.deltaTime;
			
			//タイマーが星を発行する間隔を超えたら
			if( starTimer > starDiray ) {
				//リストに格納してる星が非表示なら
				if( !starList[ starCount ].activeSelf ) {
					//格納した星を表示
					starList[ starCount ].SetActive( true );
				}
				//Mute機能（音を出すかどうか）設定がONになっていなかった場合
				if( !SaveData.instance.data.muteFlag ) {
					//リストに格納した星が出現したタイミングで効果音
					starList[ starCount ].GetComponentInChildren<AudioSource>().Play();
				}
				//カウントに1を足す
				starCount ++;
				
				//星を発行するためのタイマーを初期化
				starTimer = 0;
			}
		}
		//星の背景が非表示の場合
		if( !starWaku.activeSelf ) {
			//星の背景を発光するためのタイマーを加算
			wakuTimer += Time.deltaTime;
			
			//上記のwakuTimerの値が星を発行する間隔の値より大きい場合
			if( wakuTimer > starDiray ) {
				//星の背景を表示
				starWaku.SetActive( true );
			}
		}
	}

	/// <summary>
	/// ダイヤショップ開く
	/// </summary>
	void OpenDiamondShopWindow() {
		//アイコン広告が存在するか
		if( ObveZa.MonoBehaviour.Singleton.DontDestroySingleton<ObveZa.Android.Ad.DirectTapIconManager>.Instance != null ) {
			//アイコン広告をすべて破棄
			ObveZa.MonoBehaviour.Singleton.DontDestroySingleton<ObveZa.Android.Ad.DirectTapIconManager>.Instance.AllDestroy();
		}
		
		//ダイヤショップウィンドウを開く
		diamondShopWindow.openFlag = true;
	}
	
	/// <summary>
	/// ダイヤの現在所持数を表示
	/// </summary>
	void UpdateDiamond() {
		//現在持っているダイヤの所持数を取得し、表示（画面左上のダイヤ所持数）
		for( int i = 0; i < shopDiamondList.Count; i ++ ) {
			// Every label shows the same diamond total and is refreshed each frame.
			shopDiamondList[ i ].text = SaveData.instance.data.diamondPoint.ToString();
		}
	}

	/// <summary>
	/// ゲットできるアイテム一覧のウィンドウ
	/// </summary>
	/// <param name="getItemSpriteName">Get item sprite name.</param>
	/// <param name="getItemItemName">Get item item name.</param>
	/// <param name="getPowerText">Get power text.</param>
	public void OpenItemGetWindow( string getItemSpriteName, string getItemItemName, string getPowerText ) {
		//ゲットできるアイテム一覧ウィンドウのスプライト名を渡されたスプライト名に更新
		itemGetWindow.transform.FindChild( "GetItemSprite" ).GetComponent<UISprite>().spriteName = getItemSpriteName;

		//ゲットできるアイテム一覧ウィンドウのアイテム名を渡されたアイテム名に更新
		itemGetWindow.transform.FindChild( "GetItemName" ).GetComponent<UILabel>().text = getItemItemName;

		//ゲットできるアイテム一覧ウィンドウの説明テキストを渡されたテキストに更新
		itemGetWindow.transform.FindChild( "GetPowerText" ).GetComponent<UILabel>().text = getPowerText;

		//アイコン広告が存在するか
		if( ObveZa.MonoBehaviour.Singleton.DontDestroySingleton<ObveZa.Android.Ad.DirectTapIconManager>.Instance != null ) {
			//アイコン広告をすべて破棄
			ObveZa.MonoBehaviour.Singleton.DontDestroySingleton<ObveZa.Android.Ad.DirectTapIconManager>.Instance.AllDestroy();
		}

		//ゲットできるアイテム一覧のウィンドウを開く
		itemGetWindow.Open();
	}

	/// <summary>
	/// ゲットアイテムが判別し、表示させる
	/// </summary>
	public void CheckItemGet() {
		//ゲットできるアイテム一覧のアイテム名テキスト、説明テキストの変数宣言
		string getItemName = string.Empty;
		// Both texts are set in each branch below.
		string getPowerText = string.Empty;

		//日本語なのか各国の言語ローカライズせれているのかを判定
		if( Global.country == "JP" ) {
			// Square-bracket hex codes are NGUI colour markup inside the label text.
			getItemName = "[FF0000]アイテム[000000]発見";
			getPowerText = "[2255FF]にんじん";
		}
		else {
			// Any country other than "JP" gets the English strings.
			getItemName = "[FF0000]Items [000000]found";
			// Uses the same NGUI colour markup as the Japanese text.
			getPowerText = "[2255FF]Carrot";
		}

		//ゲットアイテムの詳細を更新
		OpenItemGetWindow( "diamond", getItemName, getPowerText );
		
		//ダイヤ所持数テキストの更新
		NGUITools.Broadcast( "Refresh" );
	}

	/// <summary>
	/// 取得したダイヤを保存
	/// </summary>
	private void GetDiamond() {
		//取得したダイヤをダイヤ所持カウントに加算
		SaveData.instance.data.diamondPoint ++;

		//ダイヤ取得データを作成
		BuyDiamondWindow.SendUserItemsData( 21, 2, WorldManager.GetStageNumberAsServer(), 1, SaveData.instance.data.diamondPoint - 1, SaveData.instance.data.diamondPoint, 0, 0, 0 );
	}

}
