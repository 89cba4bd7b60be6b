using UnityEngine;

public class FacebookButton : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// NGUI sends OnClick. FacebookWindow.instance must already be set in its Awake.
	/// </summary>
	private void OnClick()
	{
		FacebookWindow.instance.OpenFriendWindow();
	}
}
