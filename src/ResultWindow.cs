/*
 * Shows the end-of-game result. Awake hides the window. Open activates it, starts a logo fade and
 * may show one full-screen ad. When Update finishes the fade, ResultFadeFinish writes the score,
 * opens the window and may place icon ads. Each ad choice rolls against a percentage from
 * MainManager's ad flags, with fixed 10 percent fallbacks when flag 5 is absent.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using ObveZa.Android;
using ObveZa.Android.Ad;
using ObveZa.MonoBehaviour.Singleton;

public class ResultWindow : MonoBehaviour
{
	[SerializeField]
	public Score score;

	[SerializeField]
	public UILabel scoreLabel;

	//リザルトのロゴ
	[SerializeField]
	public UISprite resultLogo;
	//ポップする前の小さすぎるロゴのフラグ
	[SerializeField]
	public bool resultLogoFade;

	//ランキング送信フラグ
	//会社別対応
	[SerializeField]
	public bool rankingSendFlag;

	//ウィンドウモーションを監理するオブジェクト
	public Window window;
	//ウィンドウの範囲外をタッチしたら閉じるためのフィルタ
	public GameObject Filter;

	public TouchMessage retryButton;
	public UISprite retryLogo;

	public List<AsterTarget> asterTargets;
	public List<DirectTapIconTarget> directTapTargets;
	public List<NendAdIconTarget> nendAdIconTarget;
	
	public FacebookButton facebookButton;

	// Use this for initialization
	void Awake()
	{	
		//オープンモーションの初期化
		InitOpenAnimation();
	}
	
	// Use this for initialization
	void Start()
	{	
	}
	
	// Update is called once per frame
	void Update()
	{
		UpdateOpenAnimation();
	}
	
	/// <summary>
	/// Runs from Awake, so the window is hidden before any Start method can call Open.
	/// </summary>
	public void InitOpenAnimation()
	{
		//最初に表示されてる場合があったため初期化
		if (gameObject.activeSelf)
		{
			gameObject.SetActive(false);
			Filter.gameObject.SetActive(false);
		}
		
		//フェード用の初期化
		resultLogo.alpha = 0f;
		resultLogoFade = false;
		
		//ウィンドウの初期化
		window.Init();
	}
	
	// Update is called once per frame
	private void UpdateOpenAnimation()
	{
		if (resultLogoFade)
		{
			// Alpha grows by Time.deltaTime, so the fade lasts about one second and stalls while
			// the time scale is 0.
			resultLogo.alpha += Time.deltaTime;
			//アルファのmaxが1を超えていたら強制的に1
			if (resultLogo.color.a >= 1f)
			{
				// Cleared before the callback so ResultFadeFinish runs once per Open.
				resultLogoFade = false;
				ResultFadeFinish();
			}
		}
	}
	
	public void Open()
	{
		// Repeated calls during the fade return here, before any ad is rolled again.
		if (resultLogoFade)
		{
			return;
		}
		
		//ロゴのポップを開始させるフラグ
		resultLogoFade = true;
		
		if (!gameObject.activeSelf)
		{
			gameObject.SetActive(true);
		}
		
		if (!Filter.gameObject.activeSelf)
		{
			Filter.gameObject.SetActive(true);
		}
		
		// 告知ダイアログ表示処理呼び出し.
		MainManager.instance.OpenInformationDialog(2);
		//広告表示
		MainManager.AdList.Ad ad = MainManager.instance.GetAdFlag(5);

		if (ad != null)
		{
			// インタースティシャル広告が登録されていたら.
			if (InterstitialAdManager.Instance != null)
			{
				// Flag 5's percentage is the direct chance of the interstitial: at 30, rolls 0 to
				// 29 show it.
				if (ad != null && UnityEngine.Random.Range(0, 100) < ad.percentage)
				{
					// インタースティシャル広告の表示.
					InterstitialAdManager.Instance.AutoShowCreate();
				}
				else{
					// Each later tier rolls over the range left by the tiers before it. With ad at
					// 30 and flag 9 at 20, the roll is 0 to 69, compared with less than 20; a missing
					// flag counts as 0.
					if(UnityEngine.Random.Range(0, 100-ad.percentage) < (MainManager.instance.GetAdFlag(9)?.percentage ?? 0))
					{
						// Because the ranges shrink, each tier's overall chance equals its own
						// percentage: with flag 5 at 30 and flag 9 at 20, this runs on 0.7 ×
						// 20/70, or 20 percent, of calls.
						ExchangerPluginAndroid.ShowFullScreen(false, false);
					}
					else 
					if(UnityEngine.Random.Range(0, 100-ad.percentage-(MainManager.instance.GetAdFlag(9)?.percentage ?? 0)) < (MainManager.instance.GetAdFlag(11)?.percentage ?? 0))
					{
						AppExTradeManager.Show();
					}
					else 
					if(UnityEngine.Random.Range(0, 100-ad.percentage-(MainManager.instance.GetAdFlag(9)?.percentage ?? 0)-(MainManager.instance.GetAdFlag(11)?.percentage ?? 0)) < (MainManager.instance.GetAdFlag(25)?.percentage ?? 0))
					{
						// Flag 25 picks the network by country. Japan uses
						// ImobileInterstitialAdManager. Elsewhere, a state01 of 1 or 2 selects the
						// interstitial or the exchanger, and any other value shows nothing.
						if(UserDataManager.GetCountry().ToLower()=="jp")
						{
							ImobileInterstitialAdManager.Create(true,false, true);
						}
						else
						{
							if(MainManager.instance.GetAdFlag(25).state01==1)
							{
								// インタースティシャル広告の表示.
								InterstitialAdManager.Instance.AutoShowCreate();
							}
							else if(MainManager.instance.GetAdFlag(25).state01==2)
							{
								ExchangerPluginAndroid.ShowFullScreen(false, false);
							}
						}
					}
				}
			}
		}
		else
		{
			// Without flag 5: a 10 percent interstitial, then a roll of 0 to 89 below 10, which is
			// about 10 percent of calls overall, for the exchanger.
			int defaultPercentage = 10;

			// インタースティシャル広告が登録されていたら.
			if (InterstitialAdManager.Instance != null)
			{
				if(UnityEngine.Random.Range(0, 100) < defaultPercentage)
				{
					// インタースティシャル広告の表示.
					InterstitialAdManager.Instance.AutoShowCreate();
				}
				else if(UnityEngine.Random.Range(0, 100-defaultPercentage) < defaultPercentage)
				{
					ExchangerPluginAndroid.ShowFullScreen(false, false);
				}
			}
		}

		// Restores normal speed after the ad choice; at a scale of 0, deltaTime is 0 and the logo
		// fade would never finish.
		Time.timeScale = 1f;
	}
	
	
	
	
	
	//OnFinishedMotionイベント
	//レイアウトの初期化
	private void ResultFadeFinish()
	{
		if (scoreLabel != null)
		{
			// The score is written when the fade ends, not when Open is called.
			scoreLabel.text = score.currentValue.ToString();
		}
		
		//ウィンドウをオープンさせるフラグ
		window.Open();

		MainManager.AdList.Ad ad = MainManager.instance.GetAdFlag(13);

		// Flag 13 gates all icon ads, and its state01 to state06 choose what each of six slots
		// shows.
		if (ad != null && ad.percentage > UnityEngine.Random.Range(0, 100))
		{
			// Declared before assignment so the lambda can call itself in case 3.
			System.Action<int, int> show = null;

			show = (state, index) =>
			{
				switch (state)
				{
				// Codes: 0 shows nothing, 1 creates the aster target at the slot index, 2 enables
				// the direct-tap target and 3 enables the nend target.
				case 0:
					break;
				case 1:
					// Each check lets a slot past the end of a list, or a null entry, do nothing.
					if (asterTargets != null 
						&& asterTargets.Count > 0 
						&& (asterTargets.Count - 1) >= index
						&& asterTargets[index] != null)
					{
						asterTargets[index].Create();
					}
					break;
				case 2:
					if (directTapTargets != null 
						&& directTapTargets.Count > 0 
						&& (directTapTargets.Count - 1) >= index
						&& directTapTargets[index] != null)
					{
						directTapTargets[index].enabled = true;
					}
					break;
				case 3:
					if (nendAdIconTarget == null 
						|| nendAdIconTarget.Count <= 0 
						|| (nendAdIconTarget.Count - 1) < index
						|| nendAdIconTarget[index] == null)
					{
					}else
					{
						if(UserDataManager.GetCountry().ToLower() == "jp")
						{
							nendAdIconTarget[index].enabled = true;
						}
						else
						{
							// Outside Japan, code 3 falls back to code 2 for the same index.
							show(2, index);
							break;
						}
					}
					break;
				default:
					break;
				}
			};

			// Slot n uses index n in whichever list its code selects.
			show(ad.state01, 0);
			show(ad.state02, 1);
			show(ad.state03, 2);
			show(ad.state04, 3);
			show(ad.state05, 4);
			show(ad.state06, 5);
		}
	}
}
