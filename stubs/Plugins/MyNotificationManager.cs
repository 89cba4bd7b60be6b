// Stand-in for the local-notification plugin (MyNotificationManager): a component whose Awake makes it the
// Instance. There is no notification service here: each call is printed and nothing is scheduled.
using UnityEngine;

public class MyNotificationManager : MonoBehaviour
{
	public static MyNotificationManager Instance { get; private set; }

	void Awake()
	{
		Instance = this;
	}

	public void Init(bool flag)
	{
		Debug.Log("[Notification] Init " + flag);
	}

	public void SetOneTimeNotificationFromApp(int id, int delayMilliseconds)
	{
		Debug.Log("[Notification] SetOneTimeNotificationFromApp " + id + " in " + delayMilliseconds + " ms");
	}
}
