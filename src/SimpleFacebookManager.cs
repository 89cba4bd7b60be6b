/*
 * Wraps the Android Facebook plugin as a scene singleton. Login chains steps through plugin
 * events: read permissions, publish permissions, an app access token, a Graph request for the
 * user, and then one request per friend in turn. Each handler unsubscribes its own events before
 * it arms the next step. Friend data and a per-friend copy of the icon material are gathered into
 * parallel lists, and a coroutine then downloads each friend's picture into the matching material.
 * The class also opens publish dialogs, to a given friend or unaddressed, and posts the user's
 * score.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class SimpleFacebookManager : MonoBehaviour {
	/// <summary>
	/// Set in Awake, so the most recently awakened instance is the one other code reaches.
	/// </summary>
	public static SimpleFacebookManager instance {get; private set;}
	
	/// <summary>
	/// Read from the plugin each time, so it follows session changes made anywhere.
	/// </summary>
	public bool isLogin {
		get{
			return FacebookAndroid.isSessionValid();
		}
	}
	
	public string appId;
	public string appSecret;
	public string appLink;
	public string appPictureUrl;
	public string appNameJp;
	public string appNameEn;
	public string appDescriptionJp;
	public string appDescriptionEn;
	
	public bool isJapanese;
	
	/// <summary>
	/// Set by the user Graph reply; the friend loop and PostScore read it, so it stays null until
	/// login reaches that step.
	/// </summary>
	[HideInInspector] public Attribute userGraph;
	[HideInInspector] public List<Attribute> friendsGraph = new List<Attribute>();
	/// <summary>
	/// Entry i belongs to friendsGraph entry i, because both are added in the same step.
	/// </summary>
	[HideInInspector] public List<Material> friendIconMaterialList = new List<Material>();
	
	public Material friendIconMaterialOriginal;
	
	private Action loginSuccessMethod;
	private Action loginFailureMethod;
	private Action appRequestSuccessMethod;
	private Action appRequestFailureMethod;
	
	/// <summary>
	/// Index into userGraph.friends.data of the next friend to request.
	/// </summary>
	private int friendCounter = 0;
	private string appRequestUserId;
	
	void Awake () {
		instance = this;
	}
	
	void Start () {
		InitFacebook();
	}
	
	void Update () {
		
	}
	
	void InitFacebook () {
		FacebookAndroid.init();
		// An existing session skips the permission steps and goes straight to fetching the token.
		if (FacebookAndroid.isSessionValid()) {
			Login_PublishPermissionsSuccess();
		}
	}
	
#region Login

	public void Login (Action successMethod, Action failureMethod) {
		loginSuccessMethod = successMethod;
		loginFailureMethod = failureMethod;
		
		//read permissions
		FacebookManager.preLoginSucceededEvent += Login_LoginSuccess;
		FacebookManager.loginFailedEvent += Login_Failure;
		// When a session already exists, read permissions are reauthorized instead of starting a
		// new login.
		if (FacebookAndroid.isSessionValid() == false) {
			FacebookAndroid.loginWithReadPermissions(new string[] {"user_games_activity", "friends_games_activity"});
		}
		else{
			FacebookAndroid.reauthorizeWithReadPermissions(new string[] {"user_games_activity", "friends_games_activity"});
		}
	}

	void Login_LoginSuccess () {
		FacebookManager.preLoginSucceededEvent -= Login_LoginSuccess;
		FacebookManager.loginFailedEvent -= Login_Failure;
		
		//write permissions
		FacebookManager.reauthorizationSucceededEvent += Login_PublishPermissionsSuccess;
		FacebookManager.reauthorizationFailedEvent += Login_Failure;
		FacebookAndroid.reauthorizeWithPublishPermissions(new string[] {"publish_actions"}, FacebookSessionDefaultAudience.Friends);
		
	}
	
	void Login_PublishPermissionsSuccess () {
		FacebookManager.reauthorizationSucceededEvent -= Login_PublishPermissionsSuccess;
		FacebookManager.reauthorizationFailedEvent -= Login_Failure;
		
		// The token result string is not read; the next step takes the tokens from
		// Facebook.instance.
		Facebook.instance.getAppAccessToken(
			appId,
			appSecret,
			Login_GetAppAccessTokenSuccess
		);
	}
	
	void Login_GetAppAccessTokenSuccess (string result) {
		Dictionary<string, object> parrameters = new Dictionary<string, object>(){
			{"client_id", appId},
			{"app_access_token", Facebook.instance.appAccessToken},
			{"access_token", Facebook.instance.accessToken}
		};
		
		if (isJapanese) {
			parrameters.Add("locale", "ja_JP");
		}
		
		Facebook.instance.get("me/?fields=picture,name,score,friends",
			parrameters,
			Login_GraphRequestSuccess
		);
	}
	
	void Login_GraphRequestSuccess (string error, object result) {
		if (string.IsNullOrEmpty(error) == false) {
			Login_Failure(error);
			return;
		}
		// A JSON round trip maps the generic result object onto the Attribute classes by field
		// name.
		string tempJson = JsonFx.Json.JsonWriter.Serialize(result);
		userGraph = JsonFx.Json.JsonReader.Deserialize<Attribute>(tempJson);
		
		// Materials from an earlier login are destroyed, and StopAllCoroutines halts any icon
		// download that would still write into them.
		for (int i = 0 ; i < friendIconMaterialList.Count ; i++) {
			Destroy(friendIconMaterialList[i]);
		}
		
		StopAllCoroutines();
		friendIconMaterialList.Clear();
		friendsGraph.Clear();
		friendCounter = 0;
		
		// An empty error with a null result starts the friend loop without adding an entry.
		Login_FriendGraphRequest(string.Empty, null);
		
		// The success callback runs once the first friend request is sent, before the friend lists
		// are filled.
		if (loginSuccessMethod != null) {
			loginSuccessMethod();
		}
	}
	
	void Login_FriendGraphRequest (string error, object result) {
		// A reply with an error adds nothing but the loop still moves on, so the lists can end up
		// shorter than friends.data.
		if (string.IsNullOrEmpty(error) && result != null) {
			string tempJson = JsonFx.Json.JsonWriter.Serialize(result);
			Attribute friendGraph = JsonFx.Json.JsonReader.Deserialize<Attribute>(tempJson);
			
			Material iconMaterial = new Material(friendIconMaterialOriginal);
			friendIconMaterialList.Add(iconMaterial);
			
			friendsGraph.Add(friendGraph);
		}
		
		// With 2 friends: the first call requests friend 0 and sets the counter to 1; that reply
		// adds friend 0 and requests friend 1; the next reply adds friend 1, and because 2 is not
		// less than 2, the icon download starts. Only friends.data from the user reply is walked;
		// paging.next is not read.
		if (friendCounter < userGraph.friends.data.Length) {
			Dictionary<string, object> parrameters = new Dictionary<string, object>(){
				{"client_id", appId},
				{"app_access_token", Facebook.instance.appAccessToken},
				{"access_token", Facebook.instance.accessToken}
			};
			
			if (isJapanese) {
				parrameters.Add("locale", "ja_JP");
			}
			
			Facebook.instance.get(userGraph.friends.data[friendCounter].id + "/?fields=picture,name,scores",
			parrameters,
			Login_FriendGraphRequest
			);
			
			friendCounter++;
			
		}
		else {
			StartCoroutine(LoadFriendsIcon());
		}
	}
	
	IEnumerator LoadFriendsIcon () {
		for (int i = 0 ; i < friendsGraph.Count ; i++) {
			// Pictures download one at a time, and each waits for the previous one.
			WWW www = new WWW(friendsGraph[i].picture.data.url);
			yield return www;
			friendIconMaterialList[i].mainTexture = www.texture;
		}
	}
	
	/// <summary>
	/// Serves both permission stages, so it removes all four subscriptions whichever stage failed.
	/// </summary>
	void Login_Failure (string result) {
		FacebookManager.preLoginSucceededEvent -= Login_LoginSuccess;
		FacebookManager.loginFailedEvent -= Login_Failure;
		FacebookManager.reauthorizationSucceededEvent -= Login_PublishPermissionsSuccess;
		FacebookManager.reauthorizationFailedEvent -= Login_Failure;
		
		if (loginFailureMethod != null) {
			loginFailureMethod();
		}
	}
#endregion
	
#region Logout
	
	public void Logout () {
		FacebookAndroid.logout();
	}
	
#endregion
	
#region AppRequest
	
	public void AppRequest (string facebookUserId, Action successMethod, Action failureMethod) {
		appRequestSuccessMethod = successMethod;
		appRequestFailureMethod = failureMethod;
		appRequestUserId = facebookUserId;
		
		// The same handler covers both outcomes: an empty URL counts as failure.
		FacebookManager.dialogCompletedWithUrlEvent += AppRequestSuccess;
		Dictionary<string, string> parrameters = new Dictionary<string, string>(){
			{"client_id", appId},
			{"app_access_token", Facebook.instance.appAccessToken},
			{"access_token", Facebook.instance.appAccessToken},
			{"link", appLink},
			{"name", isJapanese?appNameJp:appNameEn},
			{"picture", appPictureUrl},
			{"caption", isJapanese?appDescriptionJp:appDescriptionEn},
			{"to", facebookUserId}
		};
		
		FacebookAndroid.showDialog("stream.publish", parrameters);
		
	}
	
	void AppRequestSuccess (string url) {
		FacebookManager.dialogCompletedWithUrlEvent -= AppRequestSuccess;
		if (string.IsNullOrEmpty(url)) {
			if (appRequestFailureMethod != null) {
				appRequestFailureMethod();
			}
		}
		else {
			// A completed dialog stores 1 in PlayerPrefs under a key built from the friend's id.
			PlayerPrefs.SetInt("AppRequestFriend_" + appRequestUserId, 1);
			if (appRequestSuccessMethod != null) {
				appRequestSuccessMethod();
			}
		}
	}
	
#endregion
	
#region Post
	
	public void OpenPostDialog () {
		// Without a session, Login is called with this method as its success callback, so the
		// dialog opens once login succeeds; on failure nothing is called.
		if (isLogin == false) {
			Login(OpenPostDialog, null);
			return;
		}
		
		Dictionary<string, string> parrameters = new Dictionary<string, string>(){
			{"link", appLink},
			{"name", isJapanese?appNameJp:appNameEn},
			{"picture", appPictureUrl},
			{"caption", isJapanese?appDescriptionJp:appDescriptionEn}
		};
		
		FacebookAndroid.showDialog("stream.publish", parrameters);
	}
	
#endregion
	
#region Score
	
	public void PostScore (int score, Action<bool> successMethod) {
		// Uses userGraph.id, so login must have reached the user Graph reply.
		Facebook.instance.postScore(userGraph.id, score, successMethod);
	}
	
#endregion
	
#region Json
	
	/// <summary>
	/// Mirrors the Graph JSON; JsonFx fills the fields whose names match the keys.
	/// </summary>
	[Serializable]
	public class Attribute {
		public string id;
		public string name;
		public Score scores;
		public Picture picture;
		public Friends friends;
		
#region Score

		[Serializable]
		public class Score{
			public Data[] data;
			
			[Serializable]
			public class Data {
				public int score;
				public Application_ application;
				public User user;
				
				[Serializable]
				public class Application_ {
					public string id;
					/// <summary>
					/// The @ prefix lets the C# keyword namespace serve as a field name matching
					/// the JSON key.
					/// </summary>
					public string @namespace;
					public string name;
				}
				
				[Serializable]
				public class User {
					public string id;
					public string name;
				}
			}
		}
#endregion
		
#region Picture
		
		[Serializable]
		public class Picture{
			public Data data;
			
			[Serializable]
			public class Data{
				public string url;
				public bool is_silhouette;
			}
		}
#endregion
		
#region Friends
		
		[Serializable]
		public class Friends{
			public Data[] data;
			public Paging paging;
			
			[Serializable]
			public class Data{
				public string id;
				public string name;
			}
			
			[Serializable]
			public class Paging{
				public string next;
			}
		}
#endregion
	}
#endregion
}
