/*
 * Sets up the mode-select screen. It shows the default buttons and activates the login bonus
 * window so that window's own Start sends the bonus request. It also hides the message window and
 * rolls two ad flags that apply only in Japan. Update sets window.openFlag once 0.2 seconds have
 * passed, and OnDestroy hides the icon ad again.
 */
using UnityEngine;
using ObveZa.Android;
using ObveZa.Android.Ad;

public class ModeSelectManager : MonoBehaviour {

	[SerializeField]
	public TouchMessage stageButton;

	public LoginBonus loginBonusWindow;

	public GameObject defaultButtons;

	public GameObject loginButtons;

	public MessageWindow window;

	public GameFeatTarget gameFeatTarget;

	private float openTimer = 0.2f;

	// Use this for initialization
	void Start () {
		InitStageButton();
		
		// Activation lets Unity run LoginBonus.Start, which hides the window again until the
		// server grants a bonus.
		InitLoginBonus();

		window.gameObject.SetActive(false);

		// GameFeatTarget
		bool showIconAd = UserDataManager.GetCountry() == "JP" && 
			MainManager.instance.GetAdFlag(15) != null && 
				MainManager.instance.GetAdFlag(15).percentage > Random.Range(0, 100);
		
		// The roll has to beat Random.Range(0, 100), which yields 0 to 99, so a percentage
		// of 0 never wins and 100 always wins.
		if(showIconAd)
		{
			GameFeatManager.instance.VisibleIconAd();
		}


		// Rolled separately from the icon ad, using ad flag 16.
		bool showTarget = UserDataManager.GetCountry() == "JP" && 
						MainManager.instance.GetAdFlag(16) != null &&
							MainManager.instance.GetAdFlag(16).percentage > Random.Range(0, 100);
		
		gameFeatTarget.gameObject.SetActive(showTarget);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(!window.openFlag)
		{
			// The timer is never reset, so the flag is set at most once per scene.
			openTimer -= Time.deltaTime;

			if(openTimer <= 0f)
			{
				window.openFlag = true;
			}
		}



	}


	void OnDestroy() {
		// GameFeatTarget
		GameFeatManager.instance.InvisibleIconAd();
	}

	private void InitStageButton()
	{
		defaultButtons.SetActive(true);
		loginButtons.SetActive(false);
	}
	

	
	//FB関係の読み込み
	private void FacebookLoginStart()
	{
		SimpleFacebookManager.instance.Login(FacebookLoginFinish, null);
	}
	
	//fb繋がった場合はステージセレクトに飛ばす
	private void FacebookLoginFinish()
	{
		//ロード
		SceneManager2.instance.Load("StageSelect000");
	}

	//ログインボーナスを初期化
	private void InitLoginBonus()
	{
		//非アクティブの場合はアクティブにするだけです
		if(!loginBonusWindow.gameObject.activeSelf)
		{
			loginBonusWindow.gameObject.SetActive(true);
		}
		
	}

	// おまけ
	private void SetRankingToTitle()
	{
		// 九州ランキング用処理
		RankingManager.stageSelectToRankingFlag = false;
	}
		
}
