/*
 * This button sells items for diamonds through a BuyDiamondWindow, keeping all per-item data in
 * parallel static arrays indexed by the ItemType value. OpenBuyWindow reads the title,
 * description, sprite, success method name and price at index (int)itemType, copies them into the
 * window and opens it. After deducting the diamonds, the window calls the named method back on
 * this GameObject by string. Each BuySuccess method grants the item in SaveData, saves, and
 * reports it through BuyDiamondWindow.SendUserItemsData. Because the window has already subtracted
 * the price, each method rebuilds the diamond before value by adding the price back.
 */
using UnityEngine;
using ObveZa.MonoBehaviour.WWW.Json;

public class BuyDiamondButton : MonoBehaviour {
	/// <summary>
	/// アイテムタイプ
	/// </summary>
	public enum ItemType{
		ContinueTicket,		//コンティニューチケット
		LifeUp,				//ライフポイント増加
		Hammer,				//ピンポイントブレイク
		Rainbow,			//レインボーブロック
		LifeLimitPlus,		//ライフ上限増加
		Slow,				//スローブロック
		Bomb,				//爆弾ブロック
		Cross,				//クロスブロック
		StagePlayUnlock,	//ステージロック解除
		/// <summary>
		/// Max equals the number of real items, nine. Every static array below holds exactly nine
		/// entries in this enum's order, so Max has no entry and must not be used as an itemType. A
		/// new item needs a value before Max and an entry at the same position in every array.
		/// </summary>
		Max
	}
	
	/// <summary>
	/// アイテムのタイトルテキスト 
	/// </summary>
	public static readonly string[] titleJP = new string[]{
		"コンティニューチケット",
		"ライフポイントx5",
		"ピンポイントブレイクx3",
		"レインボーブロック x3",
		"ライフ上限+3",
		"スローブロック x3",
		"爆弾ブロック x3",
		"クロスブロック x3",
		"ステージロック解除"
	};
	
	/// <summary>
	/// アイテムのタイトルテキスト 
	/// </summary>
	public static readonly string[] titleEN = new string[]{
		"ContinueTicket",
		"LifePoint x5",
		"PinPointBreak x3",
		"RainbowBlock x3",
		"LifeLimit+3",
		"SlowBlock x3",
		"BombBlock x3",
		"CrossBlock x3",
		"StageUnlock"
	};
	

	/// <summary>
	/// アイテムの説明テキスト 
	/// </summary>
	public static readonly string[] textJP = new string[]{
		"+5回動かせるチケットです",
		"ステージに挑戦するためのポイントです",
		"好きな場所のマークを一つ破壊できます",
		"一種類のブロックを全て消します",
		"ライフ上限が増えます",
		"スローになりMovesが減らなくなります",
		"消えると周りのブロックを巻き込みます",
		"十字にブロックを破壊します",
		"ステージのロックを解除します"
	};
	
	/// <summary>
	/// アイテムの説明テキスト 
	/// </summary>
	public static readonly string[] textEN = new string[]{
		"It is the ticket to move five more times",
		"It is a point of order to challenge the stage",
		"You can destroy one mark",
		"I turn off all the blocks of one type",
		"Life limit increases.",
		"Moves will not reduce it becomes slow",
		"The inclusion of the block around it disappears",
		"I will destroy the block to cross",
		"I will unlock the stage"
	};
	
	/// <summary>
	/// アイテムのスプライト名 
	/// </summary>
	public static readonly string[] itemSpriteName = new string[]{
		"continue",
		"life",
		"sword",
		"block_19_1",
		"add_life",
		"block_21_1",
		"block_16_1",
		"block_14_1",
		"frame_6_lock",
	};
	
	/// <summary>
	/// 購入成功時に呼びだすメソッド名 
	/// </summary>
	public static readonly string[] buySuccessMethodName = new string[]{
		"BuySccessContinueTicket",
		"BuySuccessLifePoint",
		"BuySuccessHammer",
		"BuySuccessRainbow",
		"BuySuccessAddLifeLimit",
		"BuySuccessSlow",
		"BuySuccessBomb",
		"BuySuccessCross",
		"BuySuccessStageUnlock"
	};
	
	/// <summary>
	/// 購入値段 
	/// </summary>
	public static readonly int[] itemPrice = new int[]{
		1,
		1,
		2,
		2,
		15,
		2,
		2,
		2,
		1
	};
	

	/// <summary>
	/// アイテムタイプ
	/// </summary>
	public ItemType itemType;
	
	/// <summary>
	/// This window is shared, and each OpenBuyWindow call overwrites its texts, price, flag and
	/// success callback.
	/// </summary>
	public BuyDiamondWindow buyDiamondWindow; 
	
	/// <summary>
	/// 一括購入するか
	/// </summary>
	public bool directFlag;
	
	/// <summary>
	/// When false, a click does nothing. OpenBuyWindow can still be called directly.
	/// </summary>
	public bool onClickFlag = true;
	
	/// <summary>
	/// Reassigned on every UpdateItemNum call, so it only keeps the result of the last lookup.
	/// </summary>
	private GameObject itemNumText;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Unlike BuyButton, this class does not act on directFlag itself. It passes the flag to the
	/// window, which picks the purchase path.
	/// </summary>
	void OnClick()
	{
		if (onClickFlag) {
			//購入ウインドウを開く
			OpenBuyWindow();
		}

	}
	
	public void OpenBuyWindow(){
		// This index selects from every array. For example, Hammer is 2, which gives title
		// "ピンポイントブレイクx3", sprite "sword", method "BuySuccessHammer" and price 2.
		int num = (int)itemType;
		
		//購入成功時に呼び出すメソッドを登録する
		buyDiamondWindow.buySccessMethodList.Clear();
		// Clearing before adding leaves only this item's grant method, so a callback left by
		// another button cannot also run.
		buyDiamondWindow.buySccessMethodList.Add(new CallMethod(this.gameObject, buySuccessMethodName[num], string.Empty));
		
		//購入情報をセットする
		buyDiamondWindow.titleJp = titleJP[num];
		buyDiamondWindow.titleEn = titleEN[num];
		buyDiamondWindow.itemSprite.spriteName = itemSpriteName[num];
		buyDiamondWindow.textJp = textJP[num];
		buyDiamondWindow.textEn = textEN[num];
		// The window compares this price against diamondPoint and subtracts it on success.
		buyDiamondWindow.itemPrise = itemPrice[num];
		// With this set, the window's click goes to BuyStartDirectDiamond. That path starts a
		// real-money purchase when diamonds are short instead of triggering the plus button.
		buyDiamondWindow.directFlag = directFlag;

		//購入ウインドウを開く
		buyDiamondWindow.Open();
	}
	
	/// <summary>
	/// Adds 5 chance points, unlike the store path, which refills to the limit. For example, with
	/// price 1 and 10 diamonds before the purchase, the window leaves 9, and the report rebuilds 10
	/// as before and 9 as after.
	/// </summary>
	void BuySuccessLifePoint()
	{
		SaveData.instance.data.chancePoint += 5;
		SaveData.instance.Save();
		BuyDiamondWindow.SendUserItemsData((int)BuyDiamondWindow.Category.LifeUp, (int)BuyDiamondWindow.ItemId.Buy, 0, 5, SaveData.instance.data.chancePoint - 5, SaveData.instance.data.chancePoint, itemPrice[(int)itemType], SaveData.instance.data.diamondPoint + itemPrice[(int)itemType], SaveData.instance.data.diamondPoint );
	}
	
	/// <summary>
	/// Adds one ticket and reports the count before and after the grant, with a price of 1 diamond.
	/// </summary>
	void BuySccessContinueTicket()
	{
		SaveData.instance.data.continuePoint++;
		SaveData.instance.Save();
		BuyDiamondWindow.SendUserItemsData((int)BuyDiamondWindow.Category.ContinueTicket, (int)BuyDiamondWindow.ItemId.Buy, 0, 1,SaveData.instance.data.continuePoint - 1, SaveData.instance.data.continuePoint, itemPrice[(int)itemType], SaveData.instance.data.diamondPoint + itemPrice[(int)itemType], SaveData.instance.data.diamondPoint);
	}
	
	/// <summary>
	/// Hammer, Rainbow, Slow, Bomb and Cross each add 3 to their own counter and cost 2 diamonds.
	/// Their before value is the new total minus 3.
	/// </summary>
	void BuySuccessHammer()
	{
		SaveData.instance.data.hammerPoint += 3;
		SaveData.instance.Save();
		BuyDiamondWindow.SendUserItemsData((int)BuyDiamondWindow.Category.Hammer, (int)BuyDiamondWindow.ItemId.Buy, 0, 3, SaveData.instance.data.hammerPoint - 3, SaveData.instance.data.hammerPoint, itemPrice[(int)itemType], SaveData.instance.data.diamondPoint + itemPrice[(int)itemType], SaveData.instance.data.diamondPoint);
	}

	void BuySuccessRainbow()
	{
		SaveData.instance.data.rainbowPoint += 3;
		SaveData.instance.Save();
		BuyDiamondWindow.SendUserItemsData((int)BuyDiamondWindow.Category.Rainbow, (int)BuyDiamondWindow.ItemId.Buy, 0, 3, SaveData.instance.data.rainbowPoint - 3, SaveData.instance.data.rainbowPoint, itemPrice[(int)itemType], SaveData.instance.data.diamondPoint + itemPrice[(int)itemType], SaveData.instance.data.diamondPoint);
	}

	/// <summary>
	/// Raises both addChance and chancePoint by 3, so the extra capacity is also filled. The report
	/// shows the addChance change, for example 0 to 3, at a price of 15.
	/// </summary>
	void BuySuccessAddLifeLimit()
	{
		SaveData.instance.data.addChance += 3;
		SaveData.instance.data.chancePoint += 3;
		SaveData.instance.Save();
		BuyDiamondWindow.SendUserItemsData((int)BuyDiamondWindow.Category.LifeLimitPlus, (int)BuyDiamondWindow.ItemId.Buy, 0, 3, SaveData.instance.data.addChance - 3, SaveData.instance.data.addChance, itemPrice[(int)itemType], SaveData.instance.data.diamondPoint + itemPrice[(int)itemType], SaveData.instance.data.diamondPoint);
	}
	
	void BuySuccessSlow()
	{
		SaveData.instance.data.slowPoint += 3;
		SaveData.instance.Save();
		BuyDiamondWindow.SendUserItemsData((int)BuyDiamondWindow.Category.Slow, (int)BuyDiamondWindow.ItemId.Buy, 0, 3, SaveData.instance.data.slowPoint - 3, SaveData.instance.data.slowPoint, itemPrice[(int)itemType], SaveData.instance.data.diamondPoint + itemPrice[(int)itemType], SaveData.instance.data.diamondPoint);
	}
	
	void BuySuccessBomb()
	{
		SaveData.instance.data.bombPoint += 3;
		SaveData.instance.Save();
		BuyDiamondWindow.SendUserItemsData((int)BuyDiamondWindow.Category.Bomb, (int)BuyDiamondWindow.ItemId.Buy, 0, 3, SaveData.instance.data.bombPoint - 3, SaveData.instance.data.bombPoint, itemPrice[(int)itemType], SaveData.instance.data.diamondPoint + itemPrice[(int)itemType], SaveData.instance.data.diamondPoint);
	}
	
	void BuySuccessCross()
	{
		SaveData.instance.data.crossPoint += 3;
		SaveData.instance.Save();
		BuyDiamondWindow.SendUserItemsData((int)BuyDiamondWindow.Category.Cross, (int)BuyDiamondWindow.ItemId.Buy, 0, 3, SaveData.instance.data.crossPoint - 3, SaveData.instance.data.crossPoint, itemPrice[(int)itemType], SaveData.instance.data.diamondPoint + itemPrice[(int)itemType], SaveData.instance.data.diamondPoint);
	}
	
	/// <summary>
	/// Sets a static flag on MainManager and sets playLockTimer to 1. The reported after value is
	/// computed as playLockStage + 50, and this method does not write playLockStage.
	/// </summary>
	void BuySuccessStageUnlock()
	{
		int unlockStage = 50;
		MainManager.sendTimePlayUnlockFlag = true;
		SaveData.instance.data.playLockTimer = 1;
		SaveData.instance.Save();
		BuyDiamondWindow.SendUserItemsData((int)BuyDiamondWindow.Category.StagePlayUnlock, (int)BuyDiamondWindow.ItemId.Buy, 0, unlockStage, SaveData.instance.data.playLockStage, SaveData.instance.data.playLockStage + unlockStage, itemPrice[(int)itemType], SaveData.instance.data.diamondPoint + itemPrice[(int)itemType], SaveData.instance.data.diamondPoint);
	}
	
	/// <summary>
	/// アイテム所持数表示を更新する
	/// </summary>
	/// <param name="itemPath">Item path.</param>
	/// <param name="itemNum">Item number.</param>
	private void UpdateItemNum(string itemPath,int itemNum){
		// GameObject.Find searches by hierarchy path and only returns active objects. When nothing
		// is found, no label is changed. A count of 3 shows as "x3".
		itemNumText = GameObject.Find(itemPath);
		if(itemNumText != null)
		{
			itemNumText.transform.GetComponent<UILabel>().text = "x" + itemNum;
		}
	}
}
