/*
 * Fills six price labels at Start, with yen prices when Global.country is "JP" and dollar prices
 * otherwise. The yen figures equal the cash values BuyButton reports for Diamond_1 to Diamond_6.
 */
using UnityEngine;

public class DiamondShop : MonoBehaviour {
	public UILabel velue1;
	public UILabel velue2;
	public UILabel velue3;
	public UILabel velue4;
	public UILabel velue5;
	public UILabel velue6;
	
	void Awake()
	{
	}

	// Use this for initialization
	void Start () {
		if( Global.country == "JP" )
		{
			velue1.text = "￥99";
			velue2.text = "￥460";
			velue3.text = "￥850";
			velue4.text = "￥2000";
			velue5.text = "￥3800";
			velue6.text = "￥5200";
		}
		else
		{
			velue1.text = "＄0.99";
			velue2.text = "＄4.59";
			velue3.text = "＄8.49";
			velue4.text = "＄19.99";
			velue5.text = "＄37.99";
			velue6.text = "＄51.99";
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
