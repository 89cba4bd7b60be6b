/*
 * Shows a native Android ad offer wall, and icon ads laid over chosen scene objects, only when
 * UserDataManager reports the country code "JP". Start runs Init, which keeps the first instance,
 * creates the Java plugin handles and calls CreateIcon. Update then counts lateInitTimer down and
 * hides the icons once through LateInit. Every public method repeats the country check before
 * using plugin or activity, because both stay null outside "JP".
 */
using UnityEngine;
using System.Collections.Generic;
using ObveZa.Android;
using ObveZa.MonoBehaviour.Singleton;

public class GameFeatManager : DontDestroyAndroidSingleton<GameFeatManager> {

	/// <summary>
	/// 自分自身のインスタンスです.
	/// </summary>
	public static GameFeatManager instance;

	/// <summary>
	/// 対象のカメラです.
	/// </summary>
	public Camera camera;

	/// <summary>
	/// GameFeatアイコン.
	/// </summary>
	public List<GameObject> iconTargets;

	//Androidのプラグインとの連携を行うクラス.
	private AndroidJavaClass unityPlayer;
	private AndroidJavaObject activity;
	private AndroidJavaClass plugin;

	/// <summary>
	/// Seconds before LateInit runs. Update subtracts frame time and fires LateInit on the frame it
	/// drops to or below zero; after that the positive check blocks further calls, so LateInit runs
	/// once.
	/// </summary>
	private float lateInitTimer = 0.1f;

	/// <summary>
	/// Start.
	/// </summary>
	void Start() {
		Init();
	}

	/// <summary>
	/// 初期化処理.
	/// </summary>
	void Init() {
		if(instance != null) {
			// Destroy(this) removes only this component and leaves its GameObject in place.
			Destroy(this);
			return;
		}
		instance = this;

		//日本じゃ無い場合は処理しない
		if(UserDataManager.GetCountry() != "JP") {
			return;
		}

		//GameFeat初期化.
		unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		plugin = new AndroidJavaClass("jp.basicinc.gamefeat.android.unity.GameFeatUnityPlugin");
		plugin.CallStatic("activateGF",activity,true,true,true);

		//アイコン作ってみる.
		CreateIcon();
	}

	/// <summary>
	/// 遅延初期化処理.
	/// </summary>
	void LateInit() {
		InvisibleIconAd();
	}

	/// <summary>
	/// Update.
	/// </summary>
	void Update() {
		if(lateInitTimer > 0) {
			lateInitTimer -= Time.deltaTime;
			if(lateInitTimer <= 0) {
				LateInit();
			}
		}
	}

	/// <summary>
	/// ゲームフィートオファーウォールを開く.
	/// </summary>
	public void OpenOfferWall() {
		//日本じゃ無い場合は処理しない
		if(UserDataManager.GetCountry() != "JP") {
			return;
		}

		AndroidJavaObject adController = new AndroidJavaObject("jp.basicinc.gamefeat.android.sdk.controller.GameFeatAppController");
		adController.Call("show",activity);
		adController.Dispose();
	}

	/// <summary>
	/// GameFeatアイコン作成.
	/// </summary>
	public void CreateIcon() {
		//日本じゃ無い場合は処理しない
		if(UserDataManager.GetCountry() != "JP") {
			return;
		}
		
		//一度生成.
		plugin.CallStatic("initIconAd",activity);

		// Each target is hidden, and its bounds are taken as its position plus or minus half its
		// lossyScale, so the native icon takes the object's place on screen.
		for(int i = 0; i < iconTargets.Count; i++) {
			GameObject iconTarget = iconTargets[i];

			iconTarget.SetActive(false);
			
			//座標と横幅高さを設定.
			Vector3 topLeft = new Vector3(iconTarget.transform.position.x - (iconTarget.transform.lossyScale.x*0.5f),iconTarget.transform.position.y + (iconTarget.transform.lossyScale.y*0.5f),iconTarget.transform.position.z);
			Vector3 bottomRight = new Vector3(iconTarget.transform.position.x + (iconTarget.transform.lossyScale.x*0.5f),iconTarget.transform.position.y - (iconTarget.transform.lossyScale.y*0.5f),iconTarget.transform.position.z);
			
			//スクリーン座標に変換.
			topLeft = camera.ViewportToScreenPoint(camera.WorldToViewportPoint(topLeft));
			bottomRight = camera.ViewportToScreenPoint(camera.WorldToViewportPoint(bottomRight));
			
			int left = (int)topLeft.x;
			// Screen coordinates grow upward from the bottom, so the top offset passed on is
			// measured from the top edge: with Screen.height 800 and topLeft.y 700, top is 100.
			int top = (int)(Screen.height-topLeft.y);
			
			int right = (int)bottomRight.x;
			int bottom = (int)(Screen.height-bottomRight.y);
			
			// Abs keeps the size positive even if the camera flips the corners.
			int width = Mathf.Abs(right-left);
			int height = Mathf.Abs(bottom-top);
			
			//だめ押し.
			plugin.CallStatic("setIconAd",activity,width,height,left,top);
		}
		// Called once, after every target has been registered with setIconAd.
		plugin.CallStatic("loadIconAd",activity);
	}
	
	/// <summary>
	/// アイコン表示.
	/// </summary>
	public void VisibleIconAd() {
		//日本じゃ無い場合は処理しない
		if(UserDataManager.GetCountry() != "JP") {
			return;
		}
		plugin.CallStatic("visibleIconAd",activity);
	}
	
	/// <summary>
	/// アイコン非表示.
	/// </summary>
	public void InvisibleIconAd() {
		//日本じゃ無い場合は処理しない
		if(UserDataManager.GetCountry() != "JP") {
			return;
		}
		
		plugin.CallStatic("invisibleIconAd",activity);
	}
	
	/// <summary>
	/// アイコン削除.
	/// </summary>
	public void DestroyIcons() {
		//日本じゃ無い場合は処理しない
		if(UserDataManager.GetCountry() != "JP") {
			return;
		}
		plugin.CallStatic("removeIconAd",activity);
	}
}
