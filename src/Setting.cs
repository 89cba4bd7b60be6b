/*
 * This settings window toggles mute, notifications and the Facebook link, storing the first two as
 * flags in SaveData. Every frame, Update shows or hides the sound and notification check sprites
 * to match those flags. At Start, the window closes, labels get language-specific sprite names,
 * and the Facebook check sprite follows the current session state.
 */
using UnityEngine;

public class Setting : MonoBehaviour {
		
	//ミュートボタンのチェックスプライト
	public UISprite SoundCheckSprite;
	
	//通知ボタンのチェックスプライト
	public UISprite NotificationCheckSprite;

	//セッティングウインドウ
	public MessageWindow window;

	public UISprite notificationLabel;
	public UISprite soundLabel;

	public UISprite FacebookCheckSprite;

	void Awake()
	{
	}

	// Use this for initialization
	void Start () {
		InitWindow();
		InitFacebook();
	}
	
	// Update is called once per frame
	void Update () {
		// Syncing every frame keeps the check sprites correct even when the flags change outside
		// this window.
		MuteButtonSpriteUpdate();
		NotificationSpriteUpdate();
	}

	//ミュート初期化
	void InitMute()
	{
		//スプライトの初期化
		MuteButtonSpriteUpdate();
	}
	
	//ミュートON/OFF
	void ToggleMute()
	{
		// Flips the flag, then plays or stops MainManager.bgm to match. SaveData.Save is not
		// called here.
		SaveData.instance.data.muteFlag = !SaveData.instance.data.muteFlag;
		
		//スプライトの更新
		MuteButtonSpriteUpdate();

		if(!SaveData.instance.data.muteFlag)
		{
			MainManager.bgm.Play();
		}
		else
		{
			MainManager.bgm.Stop();
		}
	}
	
	//ミュートブデートンのスプライト更新
	void MuteButtonSpriteUpdate()
	{
		//ミュートでない時（非アクティブのとき）
		if(!SaveData.instance.data.muteFlag)
		{
			// The check sprite shows while muteFlag is false. The activeSelf checks avoid calling
			// SetActive when nothing changes.
			if(!SoundCheckSprite.gameObject.activeSelf)
			{
				SoundCheckSprite.gameObject.SetActive(true);
			}
		}
		//ミュートの時（アクティブの時）
		else
		{
			if(SoundCheckSprite.gameObject.activeSelf)
			{
				SoundCheckSprite.gameObject.SetActive(false);
			}
		}
	}
	//通知初期化
	void InitNotification()
	{
		//スプライトの初期化
		NotificationSpriteUpdate();
	}
	
	//通知ON/OFF
	void ToggleNotification()
	{
		// Only flips the flag and refreshes the sprite. SaveData.Save is not called here.
		SaveData.instance.data.notificationFlag = !SaveData.instance.data.notificationFlag;
		
		//スプライトの更新
		this.NotificationSpriteUpdate();
	}
	
	//通知ブデートンのスプライト更新
	void NotificationSpriteUpdate()
	{
		//通知の時（非アクティブのとき）
		if(!SaveData.instance.data.notificationFlag)
		{
			// The check sprite shows while notificationFlag is false and hides while it is true.
			if(!NotificationCheckSprite.gameObject.activeSelf)
			{
				NotificationCheckSprite.gameObject.SetActive(true);
			}
		}
		//通知でない時（アクティブの時）
		else
		{
			if(NotificationCheckSprite.gameObject.activeSelf)
			{
				NotificationCheckSprite.gameObject.SetActive(false);
			}
		}
	}


	void InitWindow()
	{
		// The window always starts closed, and Open must be called to show it.
		window.openFlag = false;

		if( Global.country == "JP" )
		{
			notificationLabel.spriteName = "tx_setting_5";
			soundLabel.spriteName = "tx_setting_4";
		}
		else
		{
			notificationLabel.spriteName = "tx_setting_3";
			soundLabel.spriteName = "tx_setting_2";

		}


	}

	void Open()
	{
		window.openFlag = true;
	}

	void Close()
	{
		window.openFlag = false;
	}

	void InitFacebook()
	{
		// The sprite follows whether the session is currently valid, and SetActive runs only when
		// the state differs.
		bool isOpenFlag = FacebookAndroid.isSessionValid();
		
		if (FacebookCheckSprite.gameObject.activeSelf != isOpenFlag) {
			FacebookCheckSprite.gameObject.SetActive (isOpenFlag);
		}
	}

	void ToggleFacebook()
	{
		//連携中チェック
		bool isOpenFlag = FacebookAndroid.isSessionValid();

		// The sprite is flipped right away, before login finishes. LoginFacebookFinish, passed as
		// both the success and failure callback, reads the session again and corrects the sprite
		// if login failed.
		if (isOpenFlag) {
			SimpleFacebookManager.instance.Logout();

		} else {
			//ロード中開始
			MainManager.instance.messageWindow.text = "Loading...";
			// The loading message stays open until LoginFacebookFinish closes it.
			MainManager.instance.messageWindow.openFlag = true;

			//ログイン
			SimpleFacebookManager.instance.Login(LoginFacebookFinish, LoginFacebookFinish);
		}

		//スプライトの更新
		isOpenFlag = !isOpenFlag;
		
		if (FacebookCheckSprite.gameObject.activeSelf != isOpenFlag) {
			FacebookCheckSprite.gameObject.SetActive (isOpenFlag);
		}
	}

	//ログインコールバック
	void LoginFacebookFinish()
	{
		//ロード中終了
		MainManager.instance.messageWindow.openFlag = false;
		//スプライトの更新
		InitFacebook();
	}

	void OpenPlivacyPolicy()
	{
		Application.OpenURL("http://www.gamestudio.example/policy.html");
	}
	
}
