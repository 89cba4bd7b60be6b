/*
 * This store purchase window is driven by a billing plugin. Callers set itemId, the texts and the
 * callback lists, then either call Open so a click runs BuyStart, or call DirectOpen, which shows
 * the window and starts at once. BuyStart shows the activity indicator and initializes billing.
 * BuySuccess1 then requests the product, and BuySuccess2 stores the returned product and order IDs
 * before running the success, close and special callbacks in that order and closing the window.
 * Any billing failure stops the indicator, closes the window and runs only the close callbacks.
 * SendPurchaseData, called from success callbacks, reports the purchase together with the stored
 * IDs.
 */
using UnityEngine;
using ObveZa.Android.Billing;
using System.Collections.Generic;
using ObveZa.MonoBehaviour.WWW.Json;

public class BuyWindow : MonoBehaviour {
	/// <summary>
	/// Passed to BillingManager.Initialize on every BuyStart call.
	/// </summary>
	private const string publicKey = "YOUR_GOOGLE_PLAY_LICENSE_PUBLIC_KEY";
	
	private const string text2Jp = "購入しますか？";
	private const string text2En = "Do you want to buy this?";
	/// <summary>
	/// The store product ID passed to PurchaseProduct. BuyButton sets it before opening the window.
	/// </summary>
	public string itemId;
	public UILabel title;
	public string titleJp;
	public string titleEn;

	public UISprite itemSprite;

	public UILabel text;
	public string textJp;
	public string textEn;
	public UILabel text2;

	public List<CallMethod> buySccessMethodList;
	public List<CallMethod> buyCloseMethodList;
	/// <summary>
	/// Runs only after a completed store purchase, after the success and close callbacks.
	/// </summary>
	public List<CallMethod> buySpecialMethodList;

	public MessageWindow window; 

	/// <summary>
	/// '購入成功時に登録した値'を保持
	/// </summary>
	public JsonOperation purchaseOperation;
	


	/// <summary>
	/// 購入コールバックで受け取る注文ID
	/// </summary>
	private string orderId;
	

	/// <summary>
	/// 購入コールバックで受け取る商品ID
	/// </summary>
	private string productId;

	// Use this for initialization
	void Start () {
		InitBuy();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// UISpriteボタンクリック
	/// </summary>
	void OnClick(){
		BuyStart();

	}

	void InitBuy()
	{
		if( Global.country == "JP" )
		{
			title.text = titleJp;
			text.text = textJp;
			text2.text = text2Jp;
		}
		else
		{
			title.text = titleEn;
			text.text = textEn;
			text2.text = text2En;
		}


	}
	
	/// <summary>
	/// 開く
	/// </summary>
	public void Open(){
		window.openFlag = true;
		
		if( Global.country == "JP" )
		{
			title.text = titleJp;
			text.text = textJp;
			text2.text = text2Jp;
		}
		else
		{
			title.text = titleEn;
			text.text = textEn;
			text2.text = text2En;
		}
	}
	
	/// <summary>
	/// ダイレクトオープン
	/// </summary>
	public void DirectOpen(){
		window.openFlag = true;

		// Activates the window object as well, because a direct purchase can start while the
		// window's GameObject is inactive. Open only sets openFlag.
		window.gameObject.SetActive(true);
		
		if( Global.country == "JP" )
		{
			title.text = titleJp;
			text.text = textJp;
			text2.text = text2Jp;
		}
		else
		{
			title.text = titleEn;
			text.text = textEn;
			text2.text = text2En;
		}

		// Starts billing right after showing the window, so no confirmation click is needed.
		BuyStart();
	}
	
	/// <summary>
	/// 閉じる
	/// </summary>
	public void Close(){
		window.openFlag = false;
	}
	
	/// <summary>
	/// 商品を購入開始
	/// </summary>
	public void BuyStart(){
		Debug.Log("OnClickBuy");
		
		// In the editor, billing never starts and no callback runs, so a purchase cannot complete
		// there.
		if (Application.isEditor)
		{
			return;
		}

		// The indicator stays visible until BuySuccess2 or BuyFailure stops it.
		Handheld.StartActivityIndicator();
		// BuySuccess1 continues only once initialization succeeds. BuyFailure handles failure at
		// both the initialization and purchase steps.
		BillingManager.Initialize(publicKey, BuySuccess1, BuyFailure);


	}

	void BuySuccess1()
	{
		Debug.Log("BuySuccess1");
		Debug.Log("BuySuccess1 itemId = " + itemId);

		BillingManager.PurchaseProduct(itemId, BuySuccess2,BuyFailure);
	}
	
	void BuySuccess2( GooglePurchase purchase  )
	{
		Debug.Log("BuySuccess2");

		//ProductIDをセットする
		this.productId = purchase.productId;
		
		//OrderIDをセットする
		this.orderId = purchase.orderId;

		// The IDs are stored before the callbacks run because SendPurchaseData, which BuyButton's
		// grant methods call, reads them.
		Handheld.StopActivityIndicator();
		
		//購入成功時のメソッドを登録する
		for(int i = 0; i < buySccessMethodList.Count; i++)
		{
			buySccessMethodList[i].Send();
		}

		//購入終了後のメソッドを登録する
		for(int i = 0; i < buyCloseMethodList.Count; i++)
		{
			buyCloseMethodList[i].Send();
		}

		//購入成功時の固有メソッドを登録する
		for(int i = 0; i < buySpecialMethodList.Count; i++)
		{
			buySpecialMethodList[i].Send();
		}
		
		//閉じる
		window.openFlag = false;
	}

	/// <summary>
	/// Close callbacks run on failure as well, so callers can clean up either way. Success
	/// callbacks do not run, so nothing is granted.
	/// </summary>
	void BuyFailure()
	{
		Debug.Log("BuyFailure");
		
		Handheld.StopActivityIndicator();
		window.openFlag = false;

		//購入終了後のメソッドを登録する
		for(int i = 0; i < buyCloseMethodList.Count; i++)
		{
			buyCloseMethodList[i].Send();
		}
	}
	
	/// <summary>
	/// Sends the purchase data.
	/// 
	/// </summary>
	/// <param name="itemCategory">Item category</param>
	/// <param name="itemRank">Purchase amount</param>
	/// <param name="itemBefore">Before Purchase purchase</param>
	/// <param name="itemAfter">After purchase</param>
	/// <param name="cashValue">Shopping money</param>
	public void SendPurchaseData(int itemCategory, int itemRank,int itemBefore,int itemAfter, int cashValue)
	{
		// productId and orderId come from the most recent BuySuccess2. Before any purchase they
		// still hold their default null. complete_status is always "1".
		purchaseOperation = JsonManager.Create("http://203.0.113.10:8080/jewels10freeweb/rest/history/insertUserPurchase",SendPurchaseDataSuccess, SendPurchaseDataFailure, 
		                               "device_id", Global.deviceId,
		                               "item_category", itemCategory.ToString(),
		                               "item_rank", itemRank.ToString(),
		                               "item_before", itemBefore.ToString(),
		                               "item_after", itemAfter.ToString(),
		                               "complete_status", "1",
		                               "app_ver", "3",
		                               "pruduct_id", productId,
		                               "cash_value", cashValue.ToString(),
		                               "order_number", orderId 
		                               );
		purchaseOperation.Start();
	}
	
	private void SendPurchaseDataSuccess()
	{
		
	}
	
	private void SendPurchaseDataFailure()
	{
		
	}
}
