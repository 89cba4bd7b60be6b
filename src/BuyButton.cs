/*
 * This button loads its own item fields into a shared BuyWindow, then either opens that window for
 * confirmation or starts the store purchase at once. Before doing either, it replaces the window's
 * success-callback list with a single entry. That entry names one of this object's BuySuccess
 * methods as a string, so the window later calls that method back on this GameObject. Each
 * BuySuccess method grants its item in SaveData, saves, and reports a before and after count plus
 * a price figure through the window's SendPurchaseData. That report also carries the product and
 * order IDs the window stored when the purchase succeeded.
 */
using UnityEngine;
using System.Collections.Generic;
using ObveZa.MonoBehaviour.WWW.Json;


public class BuyButton : MonoBehaviour {
	/// <summary>
	/// カテゴリー
	/// </summary>
	public enum Category{
		/// <summary>
		/// Each value is cast to int and sent as item_category by SendPurchaseData, so the numbers
		/// must stay as they are.
		/// </summary>
		AdFree = 0,
		Coin = 1,
		Cash = 2,
		ContinueTicket = 3,
		GachaTicket = 4,
		LifeUp = 5,

		Hammer = 11,
		Rainbow = 12,
		LifeLimitPlus = 13,

		Diamond_1 = 21,
		Diamond_2 = 22,
		Diamond_3 = 23,
		Diamond_4 = 24,
		Diamond_5 = 25,
		Diamond_6 = 26,
		
		StageUnlock = 31,
		DifficultStageUnlock = 32,
	}

	//購入ウインドウ
	public BuyWindow buyWindow; 
	
	//購入成功時に呼び出すメソッド名
	public string buySuccessMethodName;

	//購入アイテムID
	public string itemId;

	//購入ウインドウに表示するタイトル名
	public string titleJp;
	public string titleEn;

	//購入ウインドウに表示するスプライト名
	public string itemSpriteName;

	//購入ウインドウに表示するテキスト
	public string textJp;
	public string textEn;

	//一括購入するか
	public bool buyDirectFlag;

	/// <summary>
	/// When false, a click does not open the window, but a direct purchase still starts if
	/// buyDirectFlag is set.
	/// </summary>
	public bool onClickFlag = true;

	/// <summary>
	/// Handed to the window, which calls every entry after the success and close callbacks of a
	/// completed store purchase.
	/// </summary>
	public List<CallMethod> buySpecialMethodList;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// The two flags are checked independently. With both true, Open runs first and then
	/// DirectBuyItem runs, which calls BuyStart through DirectOpen.
	/// </summary>
	void OnClick()
	{
		if (onClickFlag) {
			//購入ウインドウを開く
			OpenBuyWindow();
		}

		//直接購入する場合
		if(buyDirectFlag)
		{
			DirectBuyItem();
		}
	}
	
	public void OpenBuyWindow(){
		//購入成功時に呼び出すメソッドを登録する
		buyWindow.buySccessMethodList.Clear();
		// Clearing first leaves exactly one success callback, so a callback left by another button
		// cannot grant a different item. The method name string must match one of the BuySuccess
		// methods below exactly.
		buyWindow.buySccessMethodList.Add(new CallMethod(this.gameObject, buySuccessMethodName, string.Empty));

		//購入情報をセットする
		buyWindow.itemId = this.itemId;
		buyWindow.titleJp = this.titleJp;
		buyWindow.titleEn = this.titleEn;
		buyWindow.itemSprite.spriteName = this.itemSpriteName;
		buyWindow.textJp = this.textJp;
		buyWindow.textEn = this.textEn;
		// The list object itself is assigned rather than copied, so the window calls whatever this
		// button's list holds when the purchase succeeds.
		buyWindow.buySpecialMethodList = this.buySpecialMethodList;

		//購入ウインドウを開く
		buyWindow.Open();
	}
	
	/// <summary>
	/// Does the same setup as OpenBuyWindow, but ends with DirectOpen. That call activates the
	/// window and starts billing without waiting for a click.
	/// </summary>
	public void DirectBuyItem()
	{
		//購入成功時に呼び出すメソッドを登録する
		buyWindow.buySccessMethodList.Clear();
		buyWindow.buySccessMethodList.Add(new CallMethod(this.gameObject, buySuccessMethodName, string.Empty));

		//購入情報をセットする
		buyWindow.itemId = this.itemId;
		buyWindow.titleJp = this.titleJp;
		buyWindow.titleEn = this.titleEn;
		buyWindow.itemSprite.spriteName = this.itemSpriteName;
		buyWindow.textJp = this.textJp;
		buyWindow.textEn = this.textEn;
		buyWindow.buySpecialMethodList = this.buySpecialMethodList;

		//購入ウインドウを開く
		buyWindow.DirectOpen();
	}

	/// <summary>
	/// Refills chance points to 5 + addChance rather than adding to them. For example, addChance 3
	/// gives 8 whatever the previous count was. The old value is read first so the report shows the
	/// refill.
	/// </summary>
	void BuySuccessLifePoint()
	{
		int chancePointBefore = SaveData.instance.data.chancePoint;
		SaveData.instance.data.chancePoint = 5 + SaveData.instance.data.addChance;
		SaveData.instance.Save();
		
		//課金トラッキング
		buyWindow.SendPurchaseData((int)Category.LifeUp, 5 + SaveData.instance.data.addChance, chancePointBefore, SaveData.instance.data.chancePoint,99);
	}
	
	/// <summary>
	/// Adds one ticket and reports the before value as the new count minus 1.
	/// </summary>
	void BuySccessContinueTicket()
	{
		SaveData.instance.data.continuePoint++;
		SaveData.instance.Save();
		
		//課金トラッキング
		buyWindow.SendPurchaseData((int)Category.ContinueTicket, 1, SaveData.instance.data.continuePoint - 1, SaveData.instance.data.continuePoint,99);
	}
	
	void BuySuccessHammer()
	{
		// Adds 3 and reports the before value as the new total minus 3. The last argument is the
		// cash value, 150.
		SaveData.instance.data.hammerPoint+= 3;
		SaveData.instance.Save();
		
		//課金トラッキング
		buyWindow.SendPurchaseData((int)Category.Hammer, 3, SaveData.instance.data.hammerPoint-3, SaveData.instance.data.hammerPoint,150);
	}
	
	void BuySuccessRainbow()
	{
		SaveData.instance.data.rainbowPoint+= 3;
		SaveData.instance.Save();
		
		//課金トラッキング
		buyWindow.SendPurchaseData((int)Category.Rainbow, 3, SaveData.instance.data.rainbowPoint - 3, SaveData.instance.data.rainbowPoint,150);
	}
	
	/// <summary>
	/// Raises addChance by 3 and refills chance points to the new limit. The report uses limit
	/// values: addChance going from 0 to 3 reports 5 as before and 8 as after.
	/// </summary>
	void BuySuccessAddLifeLimit()
	{
		SaveData.instance.data.addChance+=3;
		SaveData.instance.data.chancePoint = 5 + SaveData.instance.data.addChance;
		SaveData.instance.Save();
		
		//課金トラッキング
		buyWindow.SendPurchaseData((int)Category.LifeLimitPlus, 3, 5 + SaveData.instance.data.addChance-3,  5 + SaveData.instance.data.addChance,1000);
	}
	
	#region //ダイヤモンド
	/// <summary>
	/// Each pack adds a fixed diamond count and reports the before value as the new total minus
	/// that count. The cash values 99, 460, 850, 2000, 3800 and 5200 equal the yen prices
	/// DiamondShop shows.
	/// </summary>
	void BuySuccessDiamond1()
	{
		SaveData.instance.data.diamondPoint++;
		SaveData.instance.Save();
		buyWindow.SendPurchaseData((int)Category.Diamond_1, 1, SaveData.instance.data.diamondPoint - 1, SaveData.instance.data.diamondPoint,99);
	}
	
	void BuySuccessDiamond2()
	{
		SaveData.instance.data.diamondPoint+= 6;
		SaveData.instance.Save();
		buyWindow.SendPurchaseData((int)Category.Diamond_2, 6, SaveData.instance.data.diamondPoint - 6, SaveData.instance.data.diamondPoint,460);
	}
	
	void BuySuccessDiamond3()
	{
		SaveData.instance.data.diamondPoint+= 12;
		SaveData.instance.Save();
		buyWindow.SendPurchaseData((int)Category.Diamond_3, 12, SaveData.instance.data.diamondPoint - 12, SaveData.instance.data.diamondPoint,850);
	}
	
	void BuySuccessDiamond4()
	{
		SaveData.instance.data.diamondPoint+= 30;
		SaveData.instance.Save();
		buyWindow.SendPurchaseData((int)Category.Diamond_4, 30, SaveData.instance.data.diamondPoint - 30, SaveData.instance.data.diamondPoint,2000);
	}
	
	void BuySuccessDiamond5()
	{
		SaveData.instance.data.diamondPoint+= 60;
		SaveData.instance.Save();
		buyWindow.SendPurchaseData((int)Category.Diamond_5, 60, SaveData.instance.data.diamondPoint - 60, SaveData.instance.data.diamondPoint,3800);
	}
	
	void BuySuccessDiamond6()
	{
		SaveData.instance.data.diamondPoint+= 90;
		SaveData.instance.Save();
		buyWindow.SendPurchaseData((int)Category.Diamond_6, 90, SaveData.instance.data.diamondPoint - 90, SaveData.instance.data.diamondPoint,5200);
	}
	#endregion
}
