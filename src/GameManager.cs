/*
 * Runs one game scene. On start it sets up the block manager and the menu and result windows, and
 * registers a callback that turns each block release into score, extra gauge time and an effect.
 * It may then schedule an interstitial ad and opens an information dialog. Each frame it watches
 * for Escape to open the menu and pause. Stop and StopFinish share timeStopTemp: Stop saves the
 * gauge's stop state only on its first call, and StopFinish restores it.
 */
using UnityEngine;
using ObveZa.Android.Ad;

public class GameManager : MonoBehaviour {
	public BlockManager blockManager;
	public ResultWindow resultWindow;
	public UISprite resultLogo;
	public UISprite clearLogo;
	public UISprite gameOverLogo;
	
//window
	public Window menuWindow;
	
//stop
	bool timeStopTemp;
	/// <summary>
	/// Set between Stop and StopFinish, so a second Stop does not overwrite timeStopTemp with the
	/// true that the first Stop forced.
	/// </summary>
	bool stopping;
	
	//time gauge
	public TimeGauge timeGauge;
	
//score
	public Score score;
	
//effect
	public Effect effect;
	
	/// <summary>
	/// Gauge time added per released block per combo step; 4 blocks at combo 2 add 4 * 0.175 * 2 =
	/// 1.4.
	/// </summary>
	public float timeBonus = 0.175f;
	
	void Start () {
		Init();
	}
	
	protected void Init () {
		InitBlockManager();
		InitWindow();
		InitBlockReleaseBonus();
		
		InitAdmob();
		
		//invoke information popup
		MainManager.instance.OpenInformationDialog(1);
	}
	
	protected void Update () {
		UpdateMenuWindow();
	}
	
	void InitBlockManager () {
		blockManager.Init();
	}
	
	void InitWindow () {
		//result
		resultWindow.InitOpenAnimation();
		
		menuWindow.Init();
		
		
		//logo
		if (resultLogo.gameObject.activeSelf == false) {
			resultLogo.gameObject.SetActive(true);
		}
		if (clearLogo.gameObject.activeSelf == false) {
			clearLogo.gameObject.SetActive(true);
		}
		if (gameOverLogo.gameObject.activeSelf == false) {
			gameOverLogo.gameObject.SetActive(true);
		}
		
		resultLogo.alpha = 0;
		clearLogo.alpha = 0;
		gameOverLogo.alpha = 0;
	}
	
	protected void Stop () {
		//blockscripot
		blockManager.stopFlag = true;
		
		// Only the first Stop records the gauge state that StopFinish will restore.
		if (!stopping) {
			timeStopTemp = timeGauge.stop;
		}
		stopping = true;
		timeGauge.stop = true;
	}
	
	void StopFinish () {
		//blockscripot
		blockManager.stopFlag = false;
		
		timeGauge.stop = timeStopTemp;
		stopping = false;
	}
	
	void OnApplicationPause () {
	}
	
	
#region bonus
		
	void InitBlockReleaseBonus () {
		// Removing before adding keeps exactly one registration if Init runs again.
		blockManager.blockReleaseFuncs.Remove(BlockReleaseBonus);
		blockManager.blockReleaseFuncs.Add(BlockReleaseBonus);
		
		score.currentValue = 0;
		
		// The gauge begins stopped, and the score starts from 0.
		timeGauge.stop = true;
	}
	
	void BlockReleaseBonus () {
		
		// Score grows with the square of the released count times the combo; 3 blocks at combo 2
		// give 3 * 3 * 2 = 18.
		score.currentValue += blockManager.releaseTotal * blockManager.releaseTotal * blockManager.comboCount;
		
		timeGauge.AddTime(blockManager.releaseTotal * timeBonus * blockManager.comboCount);
		
		effect.TweenEffect(blockManager.releaseTotal * blockManager.comboCount);
	}
#endregion
	
#region menu
	void UpdateMenuWindow () {	
		if (Input.GetKeyDown(KeyCode.Escape)) {
			// The menu opens only while the result window is hidden, but Stop runs in both cases.
			if (resultWindow.gameObject.activeSelf == false) {
				menuWindow.Open();
			}
			Stop();
		}
	}
#endregion

#region Admob
	void InitAdmob () {
		MainManager.AdList.Ad ad = MainManager.instance.GetAdFlag(6);
		if (ad != null) {
			// Random.Range(0, 100) returns 0 to 99, so a percentage of 30 shows about 30 times in
			// 100; 0 never shows and 100 or more always shows.
			if ( InterstitialAdManager.Instance != null && Random.Range(0, 100) < ad.percentage) {
				InterstitialAdManager.Instance.AutoShowCreate();
			}
		}
		else {
			// With no ad entry for slot 6, a fixed 10 percent chance is used.
			var defaultPercentage = 10;	//10%
			if ( InterstitialAdManager.Instance != null && Random.Range(0, 100) < defaultPercentage) {
				InterstitialAdManager.Instance.AutoShowCreate();
			}
		}
	}
#endregion
}
