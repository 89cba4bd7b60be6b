using UnityEngine;

public class FriendIndex : MonoBehaviour
{
	public MeshRenderer icon;

	public UILabel userName;
	
	public TouchMessage button;

	public UILabel buttonText;
    
	public UISprite checkMark;
    
	/// <summary>
	/// Empty until CreateFriendIndex sets it, then matched against friend ids.
	/// </summary>
	public string userId;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
