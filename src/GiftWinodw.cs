/*
 * Fetches either the pending presents or the received-present history for this device from a JSON
 * web endpoint, and shows one cloned row per entry in a scrollable panel. Start records the
 * panel's initial position and clip range, so that GetList and GetHistory can put the panel back
 * there before each request. Each request's success callback reads the shared jsonOperation field
 * and builds rows with CreateIndex. It then resizes the clip range and the drag collider to fit
 * the row count. The list callback also shows the new label and the open button only when at least
 * one present came back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ObveZa.Utility;
using ObveZa.MonoBehaviour.WWW.Json;

public class GiftWinodw : MonoBehaviour
{
	[Serializable]
	public class Data
	{
		[Serializable]
		public class Present
		{
			public int id;
			public int userId;
			public int senderId;
			public int presentType;
			public int elementId;
			public int elementVolume;
			public int isPending;
			public string insertDatetime;
			public string presentGetTime;
			public string userMessage;
		}
		
		int page_max;
		public Present[] present_list;
	}
	
	/// <summary>
	/// Vertical spacing between rows, also used for the clip height and the collider height.
	/// </summary>
	const float indexHeight = 105;
	/// <summary>
	/// Captured once in Start and restored before every fetch, so an earlier scroll or clip change
	/// does not carry over to the next list.
	/// </summary>
	Vector3 draggablePanelDefaultPosition;
	Vector4 draggablePanelDefaultClipRange;
	/// <summary>
	/// Rows currently on screen, in display order; its Count gives the offset of the next row to be
	/// placed.
	/// </summary>
	List<GiftIndex> indexList = new List<GiftIndex>();
	
	public UIPanel draggablePanel;
	public UIDragPanelContents dragCollider;
	
	public UILabel giftTabLabel;
	public UILabel recordTabLabel;
	public GiftIndex indexOriginal;

	JsonOperation jsonOperation;
	
	public GameObject openButton;
	public UILabel newLabel;

	void Start()
	{	
		giftTabLabel.text = Global.country == "JP" ? "プレゼント" : "GIFT";
		recordTabLabel.text = Global.country == "JP" ? "りれき" : "RECORD";
	
		// The template stays hidden so that only its clones are visible.
		if(indexOriginal.gameObject.activeSelf){indexOriginal.gameObject.SetActive(false);}
		draggablePanelDefaultPosition = draggablePanel.transform.localPosition;
		draggablePanelDefaultClipRange = draggablePanel.clipRange;
		
		GetList();
	}

	void Update()
	{
	}
	
	void GetList()
	{
		// Old rows are destroyed before the request is sent, so the panel is empty while waiting
		// for the reply.
		for(int i=0; i<indexList.Count; i++){Destroy(indexList[i].gameObject);}
		indexList.Clear();
		
		// Disabling the SpringPanel stops a running spring from pulling the panel away from the
		// position restored just below.
		if(draggablePanel.GetComponent<SpringPanel>()!=null){draggablePanel.GetComponent<SpringPanel>().enabled=false;}
		draggablePanel.transform.localPosition = draggablePanelDefaultPosition;
		draggablePanel.clipRange = draggablePanelDefaultClipRange;
		
		jsonOperation = JsonManager.Create("http://203.0.113.108:8080/jewels10freeweb/rest/user/requestPresentList", GetListSuccess,"device_id",Global.deviceId);
		jsonOperation.Start();
	}
	
	void GetListSuccess()
	{
		// Reads the result from the shared field, so it depends on that field still holding the
		// operation that just finished.
		Data json = jsonOperation.GetJson<Data>();
		CreateIndex(json);
		
		//デフォルトは受け取った履歴の日時(現在の日時不明のため)
		for(int i=0; i<indexList.Count; i++){indexList[i].getTimeLabel.text = "";}
		
		UpdatePanelClipRange();
		UpdateDragCollider();
		
		// ----- New Label処理 ----- 
		var existPresent = (indexList.Count > 0); // プレゼントが存在する
		if(newLabel.gameObject.activeSelf != existPresent) 
			newLabel.gameObject.SetActive(existPresent);
		
		// This stays at 1 once any present has been seen; nothing here sets it back to 0.
		if(indexList.Count>0){PlayerPrefs.SetInt("plesentIconActive",1);}
				
		if(openButton.gameObject.activeSelf != existPresent)
			openButton.SetActive(existPresent);
	}
	
	void GetHistory()
	{
		for(int i=0; i<indexList.Count; i++){Destroy(indexList[i].gameObject);}
		indexList.Clear();
		
		if(draggablePanel.GetComponent<SpringPanel>()!=null){draggablePanel.GetComponent<SpringPanel>().enabled=false;}
		draggablePanel.transform.localPosition = draggablePanelDefaultPosition;
		draggablePanel.clipRange = draggablePanelDefaultClipRange;
		
		jsonOperation = JsonManager.Create("http://203.0.113.108:8080/jewels10freeweb/rest/user/requestPresentHistory", GetHistorySuccess,"device_id",Global.deviceId);
		jsonOperation.Start();
	}
	
	void GetHistorySuccess()
	{
		Data json = jsonOperation.GetJson<Data>();
		CreateIndex(json);
		
		//履歴は受けとった日時がdeviceにない為非表示
		for(int i=0; i<indexList.Count; i++)
		{
			indexList[i].Hide();
			indexList[i].insertTimeLabel.text = "";
		}
		
		UpdatePanelClipRange();
		UpdateDragCollider();
	}
	
	void CreateIndex(Data data)
	{
		// Adds one row per entry, so an empty array leaves the panel with no rows.
		for (int i = 0; i < data.present_list.Length; i++)
		{
			GiftIndex newIndex = Instantiate(indexOriginal) as GiftIndex;
			newIndex.transform.parent = indexOriginal.transform.parent;
			newIndex.transform.localScale = indexOriginal.transform.localScale;
			// Rows stack downward from the template; for example, when two rows already exist the
			// new row sits 210 units below the template.
			newIndex.transform.localPosition = indexOriginal.transform.localPosition + Vector3.down * indexHeight * indexList.Count;
			newIndex.gameObject.SetActive(true);

			newIndex.textLabel.text = data.present_list[i].userMessage;
			newIndex.insertTimeLabel.text = data.present_list[i].insertDatetime;
			newIndex.getTimeLabel.text = data.present_list[i].presentGetTime;
			
			newIndex.id = data.present_list[i].id;
			newIndex.presentType = data.present_list[i].presentType;
			newIndex.elementId = data.present_list[i].elementId;
			newIndex.elementVolume = data.present_list[i].elementVolume;
			
			newIndex.getCountLabel.text = newIndex.elementVolume.ToString();

			// Unknown type values keep the row but replace its message and remove its get button.
			switch((BuyButton.Category)newIndex.presentType)
			{
				case BuyButton.Category.ContinueTicket : newIndex.icon.spriteName = "continue"; break;
				case BuyButton.Category.LifeUp : newIndex.icon.spriteName = "life"; break;
				case BuyButton.Category.Hammer : newIndex.icon.spriteName = "sword"; break;
				case BuyButton.Category.Rainbow : newIndex.icon.spriteName = "block_19_1"; break;
				
				case BuyButton.Category.LifeLimitPlus : newIndex.icon.spriteName = "add_life"; break;
				case BuyButton.Category.Diamond_1 : newIndex.icon.spriteName = "diamond_3"; break;
				case BuyButton.Category.StageUnlock : newIndex.icon.spriteName = "frame_6_1"; break;
				case BuyButton.Category.DifficultStageUnlock : newIndex.icon.spriteName = "frame_6_6"; break;

				default : 
					newIndex.textLabel.text = Global.country == "JP" ? "バージョン未対応" : "Version not supported";
					Destroy(newIndex.getButton.gameObject);
				break;
			}
			
			indexList.Add(newIndex);
		}
	}
	
	void UpdatePanelClipRange()
	{
		// With 3 rows the clip centre is 105*3*-0.5+15 = -142.5 and its height is 315+30 = 345.
		// With 5 or more rows the default clip range restored before the fetch is kept.
		if(indexList.Count < 5)
			draggablePanel.clipRange = new Vector4(draggablePanel.clipRange.x, indexHeight*indexList.Count * -0.5f + 15, draggablePanel.clipRange.z, indexHeight*indexList.Count+30);
	}
	
	void UpdateDragCollider()
	{
		// The collider height matches the total height of the rows, and is 0 when there are none.
		dragCollider.transform.localScale = new Vector3(dragCollider.transform.localScale.x,indexHeight*indexList.Count,dragCollider.transform.localScale.z);
	}

	/// <summary>
	/// Hides the new marker before reloading the pending list.
	/// </summary>
	void ClickOpenButton()
	{
		if(newLabel.gameObject.activeSelf)
			newLabel.gameObject.SetActive(false);
		GetList();
	}
}
