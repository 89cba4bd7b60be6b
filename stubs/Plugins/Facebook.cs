// Stand-in for the Facebook Android plugin (FacebookAndroid, the FacebookManager event hub, the Facebook graph
// client and FacebookSessionDefaultAudience). There is no Facebook here: logging in signs in a local user from
// the small table below, graph requests are answered from that table in the shapes the graph API returns
// (Dictionary/List trees), posted scores are kept in memory, dialogs complete with a url while signed in, and
// logout ends the session. Login and dialog results are reported at once through the events; graph replies
// arrive on the next frame, as the plugin's do through its callback object. Each call is printed.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum FacebookSessionDefaultAudience
{
	Friends,
}

public static class FacebookManager
{
	public static event Action preLoginSucceededEvent;
	public static event Action<string> loginFailedEvent;
	public static event Action reauthorizationSucceededEvent;
	public static event Action<string> reauthorizationFailedEvent;
	public static event Action<string> dialogCompletedWithUrlEvent;

	internal static void PreLoginSucceeded() { if (preLoginSucceededEvent != null) preLoginSucceededEvent(); }
	internal static void LoginFailed(string error) { if (loginFailedEvent != null) loginFailedEvent(error); }
	internal static void ReauthorizationSucceeded() { if (reauthorizationSucceededEvent != null) reauthorizationSucceededEvent(); }
	internal static void ReauthorizationFailed(string error) { if (reauthorizationFailedEvent != null) reauthorizationFailedEvent(error); }
	internal static void DialogCompletedWithUrl(string url) { if (dialogCompletedWithUrlEvent != null) dialogCompletedWithUrlEvent(url); }
}

public static class FacebookAndroid
{
	static bool session;
	static int dialogCount;

	public static void init()
	{
		Debug.Log("[Facebook] init");
	}

	public static bool isSessionValid()
	{
		return session;
	}

	public static void loginWithReadPermissions(string[] permissions)
	{
		Debug.Log("[Facebook] loginWithReadPermissions " + string.Join(",", permissions) + " -> signed in as " + Facebook.LocalUserId);
		session = true;
		Facebook.instance.accessToken = "local-access-token-" + Facebook.LocalUserId;
		FacebookManager.PreLoginSucceeded();
	}

	public static void reauthorizeWithReadPermissions(string[] permissions)
	{
		Reauthorize("reauthorizeWithReadPermissions " + string.Join(",", permissions));
	}

	public static void reauthorizeWithPublishPermissions(string[] permissions, FacebookSessionDefaultAudience audience)
	{
		Reauthorize("reauthorizeWithPublishPermissions " + string.Join(",", permissions) + " " + audience);
	}

	static void Reauthorize(string call)
	{
		Debug.Log("[Facebook] " + call + (session ? "" : " -> no session"));
		if (session)
		{
			FacebookManager.ReauthorizationSucceeded();
		}
		else
		{
			FacebookManager.ReauthorizationFailed("no session");
		}
	}

	public static void logout()
	{
		Debug.Log("[Facebook] logout");
		session = false;
		Facebook.instance.accessToken = null;
	}

	public static void showDialog(string dialogType, Dictionary<string, string> parameters)
	{
		string to;
		parameters.TryGetValue("to", out to);
		// Signed in, the dialog is posted and answers with the post's url; otherwise it counts as cancelled.
		string url = session ? "fbconnect://success?post_id=" + Facebook.LocalUserId + "_" + (++dialogCount) : string.Empty;
		Debug.Log("[Facebook] showDialog " + dialogType + (string.IsNullOrEmpty(to) ? "" : " to " + to) + " -> " + (session ? url : "cancelled"));
		FacebookManager.DialogCompletedWithUrl(url);
	}
}

public class Facebook
{
	public static Facebook instance = new Facebook();

	public string accessToken;
	public string appAccessToken;

	internal const string LocalUserId = "100000000000001";

	// The local user and friends: id, name, score in the app asking (null: none, a friend who does not play it yet).
	// Scores change through postScore.
	static readonly string[][] users =
	{
		new[] { LocalUserId, "Local Player", "0" },
		new[] { "100000000000002", "Friend One", null },
		new[] { "100000000000003", "Friend Two", "5" },
	};
	static Dictionary<string, int> scores;

	public void getAppAccessToken(string appId, string appSecret, Action<string> completionHandler)
	{
		appAccessToken = appId + "|local-app-token";
		Debug.Log("[Facebook] getAppAccessToken " + appId);
		if (completionHandler != null) completionHandler(appAccessToken);
	}

	public void get(string graphPath, Dictionary<string, object> parameters, Action<string, object> completionHandler)
	{
		Debug.Log("[Facebook] get " + graphPath);
		string error = null;
		object result = null;
		string[] parts = graphPath.Split(new[] { "/?fields=" }, StringSplitOptions.None);
		string id = parts[0] == "me" ? LocalUserId : parts[0];
		string[] fields = parts.Length > 1 ? parts[1].Split(',') : new[] { "id", "name" };
		object appId;
		if (parameters == null || !parameters.TryGetValue("client_id", out appId)) appId = string.Empty;
		if (!FacebookAndroid.isSessionValid()) error = "no session";
		else if (Find(id) == null) error = "unknown user " + id;
		else result = Node(Find(id), fields, appId.ToString());
		if (completionHandler != null) FacebookCallbacks.Later(() => completionHandler(error, result));
	}

	public void postScore(string userId, int score, Action<bool> completionHandler)
	{
		bool ok = FacebookAndroid.isSessionValid() && userId == LocalUserId;
		Debug.Log("[Facebook] postScore " + userId + " " + score + (ok ? "" : " -> refused"));
		if (ok) Scores()[userId] = score;
		if (completionHandler != null) completionHandler(ok);
	}

	static string[] Find(string id)
	{
		return Array.Find(users, u => u[0] == id);
	}

	static Dictionary<string, int> Scores()
	{
		if (scores == null)
		{
			scores = new Dictionary<string, int>();
			foreach (string[] u in users) if (u[2] != null) scores[u[0]] = int.Parse(u[2]);
		}
		return scores;
	}

	// One graph node with the asked fields, as the graph API's JSON would decode.
	static Dictionary<string, object> Node(string[] user, string[] fields, string appId)
	{
		Dictionary<string, object> node = new Dictionary<string, object> { { "id", user[0] }, { "name", user[1] } };
		foreach (string field in fields)
		{
			if (field == "picture")
			{
				node["picture"] = new Dictionary<string, object> { { "data", new Dictionary<string, object> {
					{ "url", "http://localhost/facebook/" + user[0] + "/picture" }, { "is_silhouette", false } } } };
			}
			else if ((field == "score" || field == "scores") && Scores().ContainsKey(user[0]))
			{
				node["scores"] = new Dictionary<string, object> { { "data", new List<object> { new Dictionary<string, object> {
					{ "score", Scores()[user[0]] },
					{ "application", new Dictionary<string, object> { { "id", appId }, { "namespace", "local" }, { "name", "local" } } },
					{ "user", new Dictionary<string, object> { { "id", user[0] }, { "name", user[1] } } } } } } };
			}
			else if (field == "friends" && user[0] == LocalUserId)
			{
				List<object> friends = new List<object>();
				foreach (string[] u in users)
				{
					if (u[0] != LocalUserId) friends.Add(new Dictionary<string, object> { { "id", u[0] }, { "name", u[1] } });
				}
				node["friends"] = new Dictionary<string, object> { { "data", friends } };
			}
		}
		return node;
	}
}

// The plugin's callback object: runs graph replies on the next frame.
public class FacebookCallbacks : MonoBehaviour
{
	static FacebookCallbacks runner;
	readonly Queue<Action> pending = new Queue<Action>();

	internal static void Later(Action action)
	{
		if (runner == null)
		{
			GameObject go = new GameObject("FacebookCallbacks");
			DontDestroyOnLoad(go);
			runner = go.AddComponent<FacebookCallbacks>();
		}
		runner.pending.Enqueue(action);
	}

	void Update()
	{
		for (int n = pending.Count; n > 0; n--)
		{
			pending.Dequeue()();
		}
	}
}
