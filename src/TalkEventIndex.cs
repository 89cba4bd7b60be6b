/*
 * Holds the face sprite, text label and OK button of one talk box.
 */
using UnityEngine;

public class TalkEventIndex : MonoBehaviour
{
	public UISprite faceSprite;
	public UILabel talkLabel;
	public TouchMessage okButton;
	
	private void Start ()
	{
	}
	
	private void Update ()
	{
	}
}
