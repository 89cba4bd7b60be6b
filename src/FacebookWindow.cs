/*
 * Keeps one persistent friend-invite window that lists Facebook friends as rows and rewards each
 * invite sent. Each frame, Update walks the friends loaded by SimpleFacebookManager and clones a
 * row template for any friend not yet listed. A friend who already has a score for this app id, or
 * who was invited before, gets a checked row with no action. Tapping a row calls AppRequest with
 * that friend's id. On success the row is checked, the invite is stored in PlayerPrefs, an action
 * is posted to the server and one diamond point is saved.
 */
using UnityEngine;
using System.Collections.Generic;
using ObveZa.MonoBehaviour.WWW.Json;

public class FacebookWindow : MonoBehaviour
{

    public const string appId = "YOUR_FACEBOOK_APP_ID";

	private const string appSecret = "YOUR_FACEBOOK_APP_SECRET";
    
	private const string appNameJp = "ジュエルパイレーツ";
	private const string appNameEn = "JEWEL PIRATES";
	
	private const string descriptionJp = "爽快海賊パズルゲーム";
	private const string descriptionEn = "Exhilarating pirate puzzle games";

    private const string appPictureUrl = "http://images.example/img/hr_365.png";

    private const string appLink = "http://applink.example/UK/S/XOJd3IZCmf";

    private const string itemNameJp = "にんじん";
    private const string itemNameEn = "Carrot";
    
    /// <summary>
    /// PostFacebook shows a limit message and returns when this key holds 1.
    /// </summary>
    public const string facebookOneTimeFlag_SaveKey = "facebookOneTimeFlag";

	private const int pageIndexCount = 50;

	public static FacebookWindow instance;

    public MessageWindow checkWindow;

	public MessageWindow friendWindow;

	public Material friendIconMaterialOriginal;

	public FriendIndex friendIndexOriginal;

    public UILabel friendWindowTitle;
    
	private string appRequestUserId;

	private List<Material> friendIconMaterialList = new List<Material>();

	/// <summary>
	/// One row per listed friend. It is used to skip friends already listed and to find a row after
	/// a request succeeds.
	/// </summary>
	public List<FriendIndex> friendIndexList = new List<FriendIndex>();

	private float start;

	void Awake()
	{
		// Only the first instance survives. A later copy destroys its own component, so instance
		// keeps pointing at the original.
		if (instance != null)
		{
			Destroy(this);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	// Use this for initialization
	void Start ()
	{
		InitCheckWindow();
	}
	
	// Update is called once per frame
	void Update()
	{
		// Runs every frame so that rows appear as friends load. CreateFriendIndex skips ids
		// already listed, so repeated passes add nothing.
		for (int i = 0; i < SimpleFacebookManager.instance.friendsGraph.Count; i++)
		{
			CreateFriendIndex(i);
		}
	}

    private void InitCheckWindow()
    {
        checkWindow.text = Global.country == "JP" ? "facebook投稿でにんじんをゲットしますか？" : "Do you want to get the Carrot in the facebook post?";
    }

    private void FacebookWindowNoButton()
    {
        checkWindow.openFlag = false;
    }
    
    public void PostFacebook()
	{
		if (PlayerPrefs.GetInt(facebookOneTimeFlag_SaveKey, 0) == 1)
		{
			MainManager.instance.messageWindow.text = Global.country == "JP" ? "投稿でのボーナスは１日１回までです" : "Bonus in the post is up to once a day";
			MainManager.instance.messageWindow.Open();
			return;
		}
	}

	public void OpenFriendWindow()
	{
		// Without a valid session it shows a loading message and passes itself as the login
		// callback. After login it runs again, takes the path below and hides the message.
		if (!FacebookAndroid.isSessionValid())
		{
			friendWindow.openFlag = true;
			MainManager.instance.messageWindow.text = "Loading...";
            MainManager.instance.messageWindow.openFlag = true;
            SimpleFacebookManager.instance.Login(OpenFriendWindow, null);
            return;
		}
        friendWindowTitle.text = Global.country == "JP" ? "友達を誘ってジュエルをゲット！" : "Get the Jewel and invite your friends!";
        MainManager.instance.messageWindow.openFlag = false;
        friendWindow.openFlag = true;
    }

	private void CreateFriendIndex(int i)
	{
		bool alreadyListed = false;
		for (int j = 0; j < friendIndexList.Count; j++)
		{
            if (friendIndexList[j].userId == SimpleFacebookManager.instance.friendsGraph[i].id)
			{
                alreadyListed = true;
				break;
			}
		}
        if (alreadyListed) return;

        // The template is activated briefly so the clone starts active, then hidden again below.
        if (!friendIndexOriginal.gameObject.activeSelf) friendIndexOriginal.gameObject.SetActive(true);
        var friendIndex = Instantiate(friendIndexOriginal) as FriendIndex;
		friendIndex.transform.parent = friendIndexOriginal.transform.parent;
		friendIndex.transform.localScale = friendIndexOriginal.transform.localScale;
		friendIndex.transform.localPosition = friendIndexOriginal.transform.localPosition;
        friendIndex.userName.text = SimpleFacebookManager.instance.friendsGraph[i].name;
        friendIndex.userId = SimpleFacebookManager.instance.friendsGraph[i].id;
		TouchMessage.SendObject touchMessage = new TouchMessage.SendObject();
		touchMessage.sendObject = this.gameObject;
		touchMessage.methodName = "AppRequest";
        // The friend id is carried to AppRequest when the row is tapped.
        touchMessage.stringParam = SimpleFacebookManager.instance.friendsGraph[i].id;
		friendIndex.button.sendObjects.Add(touchMessage);
		
		if (friendIndexOriginal.gameObject.activeSelf) friendIndexOriginal.gameObject.SetActive(false);

		bool invited = false;
		if (SimpleFacebookManager.instance.friendsGraph[i].scores != null && SimpleFacebookManager.instance.friendsGraph[i].scores.data != null)
		{
			for (int j = 0; j < SimpleFacebookManager.instance.friendsGraph[i].scores.data.Length; j++)
			{
				if (SimpleFacebookManager.instance.friendsGraph[i].scores.data[j].application.id == appId)
				{
					invited = true;
					break;
				}
			}
		}
        invited |= PlayerPrefs.GetInt("AppRequestFriend_" + friendIndex.userId, 0) == 1;
		if (invited)
		{
			if (!friendIndex.checkMark.gameObject.activeSelf) friendIndex.checkMark.gameObject.SetActive(true);
			if (friendIndex.buttonText.gameObject.activeSelf) friendIndex.buttonText.gameObject.SetActive(false);
			// Clearing the send targets makes tapping the row do nothing.
			friendIndex.button.sendObjects.Clear();
		}

		// Each row sits 120 below the template per index, so friend 2 is 240 below.
		friendIndex.transform.localPosition = friendIndexOriginal.transform.localPosition + Vector3.down * i * 120f;
		// The icon is taken by the same index i, so the friend and icon lists must stay aligned.
		friendIndex.icon.material = SimpleFacebookManager.instance.friendIconMaterialList[i];
		friendIndexList.Add(friendIndex);
	}
	
	
	private void AppRequest(string userId)
	{
		// Only one pending id is kept, so a later tap before success replaces it and the success
		// handler marks the later friend.
		appRequestUserId = userId;
		SimpleFacebookManager.instance.AppRequest(userId, AppRequestSuccess, null);
	}
	
	private void AppRequestSuccess()
	{
		for (int j = 0; j < friendIndexList.Count; j++)
		{
            if (friendIndexList[j].userId == appRequestUserId)
			{
				if (!friendIndexList[j].checkMark.gameObject.activeSelf) friendIndexList[j].checkMark.gameObject.SetActive(true);
				if (friendIndexList[j].buttonText.gameObject.activeSelf) friendIndexList[j].buttonText.gameObject.SetActive(false);
				friendIndexList[j].button.sendObjects.Clear();
				break;
			}
		}
        
		// Stored so that CreateFriendIndex shows this friend as checked in later sessions.
		PlayerPrefs.SetInt("AppRequestFriend_" + appRequestUserId, 1);

        // Logs the invite to the server with no callbacks.
        var ope = JsonManager.Create("http://203.0.113.10:8080/jewels10freeweb/rest/history/insertUserAction",
            "device_id", Global.deviceId,
            "action_category", "6",
            "app_ver", "3");
        ope.Start();

        SaveData.instance.data.diamondPoint++;
		SaveData.instance.Save();
	}
}
