using UnityEngine;

/// <summary>
/// 起動用のスクリプト
/// 起動用のシーンを呼ぶだけのスクリプト
/// </summary>
public class StartManager : MonoBehaviour
{
	/// 起動時にSceneManager2のLoadメソッドを呼出し
	/// "Title"のシーンをロードすること
	void Start ()
	{
		// Needs SceneManager2.instance to be set by an earlier Awake, or this call throws.
		SceneManager2.instance.Load("Title");
	}
	
	// 何もしない
	void Update ()
	{
		
	}
}
