using UnityEngine;

/// <summary>
/// Holds the labels and values for one reward row; it has no behaviour of its own.
/// </summary>
public class RewardIndex : MonoBehaviour {

	//取得数
	public UILabel getCountLabel;
	//ランクラベル
	public UILabel getRankLabel;
	//アイテム名
	public UILabel itemNameLabel;
	//アイコン
	public UISprite icon;

	//ID
	public int id;
	//表彰形式
	public int presentType;
	//量
	public int elementVolume;

	// Use this for initialization
	void Start(){


	}
	
	// Update is called once per frame
	void Update(){

	}
}
