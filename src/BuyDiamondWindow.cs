/*
 * This confirmation window spends diamonds. Callers fill in its localized texts, price, direct
 * flag and success callbacks, then call Open, and a click on this object runs the purchase. If
 * SaveData holds at least the price, the window subtracts the price, fires every success callback,
 * then every close callback, and clears openFlag. Otherwise it either replays the messages
 * configured on the plus button or, in direct mode, starts a real-money purchase through a
 * BuyButton on the same GameObject. The static SendUserItemsData sends one item-history record
 * through JsonManager as key and value pairs, and its result handlers do nothing.
 */
using UnityEngine;
using System.Collections.Generic;
using ObveZa.MonoBehaviour.WWW.Json;
using ObveZa.Android.Ad;

/// <summary>
/// ダイヤモンド交換ウインドウ（旧ピンポイントブレイク）
/// </summary>
public class BuyDiamondWindow : MonoBehaviour {

	/// <summary>
	/// Cast to int and sent as item_category. Values 14 to 17 cover items that exist only in the
	/// diamond shop.
	/// </summary>
	public enum Category{
		AdFree = 0,
		Coin = 1,
		Cash = 2,
		ContinueTicket = 3,
		GachaTicket = 4,
		LifeUp = 5,

		Hammer = 11,
		Rainbow = 12,
		LifeLimitPlus = 13,
		Slow = 14,
		Bomb = 15,
		Cross = 16,
		StagePlayUnlock = 17,

		Diamond = 21,
		
		StageUnlock = 31,
		DifficultStageUnlock = 32,
	}
	
	/// <summary>
	/// Sent as item_id to mark whether an item was bought, used or obtained.
	/// </summary>
	public enum ItemId{
		Buy = 0,	//購入
		Use = 1,	//使用
		Get = 2,	//獲得
	}



	public const string cashNameJp = "にんじん";
	public const string cashNameEn = "Carrot";

	[HideInInspector]
	private const string text2Jp = "にんじんと交換しますか？";
	[HideInInspector]
	private const string text2En = "Do you want to use this?";

	/// <summary>
	/// Receives titleJp when Global.country is "JP" and titleEn otherwise. The same rule applies to
	/// text and text2.
	/// </summary>
	public UILabel title;
	[HideInInspector]
	public string titleJp;
	[HideInInspector]
	public string titleEn;

	public UISprite itemSprite;
	
	public UILabel text;
	[HideInInspector]
	public string textJp;
	[HideInInspector]
	public string textEn;
	
	public UILabel text2;
	public UILabel diamondText;
	
	[HideInInspector]
	public int itemPrise;
	
	/// <summary>
	/// Must carry a TouchMessage component. Its send list is replayed by BuyStart when diamonds are
	/// short.
	/// </summary>
	public GameObject plusButton;
	
	/// <summary>
	/// BuyDiamondButton replaces this list before each Open. Its entries run in order after the
	/// deduction.
	/// </summary>
	public List<CallMethod> buySccessMethodList;
	/// <summary>
	/// Runs only after a successful exchange, and never when diamonds are short.
	/// </summary>
	public List<CallMethod> buyCloseMethodList;

	public MessageWindow window; 
	
	/// <summary>
	/// Set by BuyDiamondButton and read by OnClick and BuyStart to choose the purchase path.
	/// </summary>
	[HideInInspector]
	public bool directFlag;
	
	// Use this for initialization
	void Start () {
		// Shows whatever the fields hold at Start. Open repeats the same assignments, so values
		// set later also appear.
		InitBuy();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// UISpriteボタンクリック
	/// </summary>
	void OnClick(){
		// BuyStart checks directFlag again, so either call reaches BuyStartDirectDiamond when the
		// flag is set.
		if (directFlag) {
			BuyStartDirectDiamond();
			
		} else {
			BuyStart();
		}

	}

	void InitBuy()
	{
		// Any value other than "JP", including null, selects the English texts.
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

		// A price of 15 shows as "x15".
		diamondText.text = "x" + itemPrise.ToString();
	}
	
	/// <summary>
	/// 開く
	/// </summary>
	public void Open()
	{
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
		
		diamondText.text = "x" + itemPrise.ToString();
		
		// Removes all icons held by DirectTapIconManager whenever the window opens, provided an
		// instance exists.
		if(DirectTapIconManager.Instance != null)
		{
			DirectTapIconManager.Instance.AllDestroy();
		}
	}
	
	/// <summary>
	/// 閉じる
	/// </summary>
	public void Close()
	{
		window.openFlag = false;
	}
	
	/// <summary>
	/// 商品を購入開始
	/// </summary>
	public void BuyStart()
	{
		if (directFlag) {
			BuyStartDirectDiamond();
		}else{
			Debug.Log("OnClickBuy");

			//ダイヤ交換か？
			if(SaveData.instance.data.diamondPoint >= itemPrise)
			{
				//ダイヤを減らす
				SaveData.instance.data.diamondPoint -= itemPrise;
				
				//消費登録させる
				for(int i = 0; i < buySccessMethodList.Count; i++)
				{
					// Success callbacks run after the subtraction, so they see the reduced
					// balance. BuyDiamondButton relies on this when it adds the price back to
					// report the before value. This method does not call Save, but those callbacks
					// do.
					buySccessMethodList[i].Send();
				}
				
				//購入後の終了メソッドを登録
				for(int i = 0; i < buyCloseMethodList.Count; i++)
				{
					buyCloseMethodList[i].Send();
				}
				
				//閉じる
				window.openFlag = false;
			}
			else
			{
				// Each entry with a non-null target is sent its method name with its string
				// parameter. Because of DontRequireReceiver, a target without that method is
				// skipped silently.
				TouchMessage tm = plusButton.GetComponent<TouchMessage>();
				
				for(int i = 0; i < tm.sendObjects.Count; i++)
				{
					if(tm.sendObjects[i].sendObject != null)
						tm.sendObjects[i].sendObject.SendMessage(tm.sendObjects[i].methodName,tm.sendObjects[i].stringParam, SendMessageOptions.DontRequireReceiver);
				}
			}

		}

	}
	
	/// <summary>
	/// Works like the exchange branch of BuyStart, except for what happens when diamonds are short.
	/// </summary>
	public void BuyStartDirectDiamond()
	{
		Debug.Log("OnClickBuy");
		
		//ダイヤ交換か？
		if(SaveData.instance.data.diamondPoint >= itemPrise)
		{
			//ダイヤを減らす
			SaveData.instance.data.diamondPoint -= itemPrise;
			
			//消費登録させる
			for(int i = 0; i < buySccessMethodList.Count; i++)
			{
				buySccessMethodList[i].Send();
			}
			
			//購入後の終了メソッドを登録
			for(int i = 0; i < buyCloseMethodList.Count; i++)
			{
				buyCloseMethodList[i].Send();
			}
			
			//閉じる
			window.openFlag = false;
		}
		else
		{
			// Requires a BuyButton on this same GameObject. DirectBuyItem then starts a store
			// purchase using that button's item fields.
			gameObject.GetComponent<BuyButton>().DirectBuyItem();
		}
		
	}
	
	/// <summary>
	/// ユーザー購入アイテム所持数更新
	/// </summary>
	/// <param name="itemCategory">アイテムカテゴリ</param>
	/// <param name="itemId">購入=0、使用=1、獲得=2</param>
	/// <param name="stageNumber">ステージ番号</param>
	/// <param name="itemNum">アイテムの数</param>
	/// <param name="itemBefore">変更前数量</param>
	/// <param name="itemAfter">変更後数量</param>
	/// <param name="diamondValue">ダイヤ数量</param>
	/// <param name="diamondBefore">変更前数量</param>
	/// <param name="diamondAfter">変更後数量</param>
	public static void SendUserItemsData(int itemCategory, int itemId, int stageNumber, int itemNum,int itemBefore,int itemAfter, int diamondValue, int diamondBefore, int diamondAfter)
	{
		JsonOperation operation = null;
		// The stage number is sent as coin_type, the diamond figures as the coin_ fields, and the
		// item count with its before and after values as user_state01 to user_state03. app_ver is
		// always "3".
		operation = JsonManager.Create("http://203.0.113.10:8080/jewels10freeweb/rest/history/insertUserItems",SendPurchaseDataSuccess, SendPurchaseDataFailure, 
		                               "device_id", Global.deviceId,
		                               "item_category", itemCategory.ToString(),
		                               "item_id", itemId.ToString(),
		                               "coin_type", stageNumber.ToString(),
		                               "coin_usage", diamondValue.ToString(),
		                               "coin_before", diamondBefore.ToString(),
		                               "coin_after", diamondAfter.ToString(),
		                               
		                               "user_state01", itemNum.ToString(),
		                               "user_state02", itemBefore.ToString(),
		                               "user_state03", itemAfter.ToString(),
		                               
		                               "app_ver", "3"
		                               );
		// Starts the request. Both result handlers are empty, so success and failure are treated
		// the same and nothing is retried.
		operation.Start();
	}
	
	private static void SendPurchaseDataSuccess()
	{
		
	}
	
	private static void SendPurchaseDataFailure()
	{
		
	}
}
