/*
 * Holds references to a face sprite and a gauge sprite. Start and Update do nothing.
 */
using UnityEngine;

public class BossGauge : MonoBehaviour {

	/// <summary>
	/// 表情スプライト
	/// </summary>
	public UISprite face;

	public UISprite gauge;

	void Start () {
	
	}

	void Update () {
	
	}
}
