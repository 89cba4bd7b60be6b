/*
 * Shows one row of a present list. Start localizes the button label. A click sends the claim to a
 * server with the device id and present id, passes GetGift as the reply callback and greys out the
 * row. GetGift adds elementVolume to the save-data counter chosen by presentType. For the two
 * stage-unlock types it instead raises the stored star values and reloads the scene.
 */
using UnityEngine;
using ObveZa.MonoBehaviour.WWW.Json;

public class GiftIndex : MonoBehaviour {
	public UILabel textLabel;
	public UILabel insertTimeLabel;
	public UILabel getTimeLabel;
	public UILabel getCountLabel;
	
	public UISprite icon;
	public UISprite background;
	public TouchMessage getButton;
	
//param
	public int id;
	/// <summary>
	/// presentType is cast to BuyButton.Category in GetGift; elementVolume is the amount granted,
	/// and for stage unlocks elementId is the star value written.
	/// </summary>
	public int presentType;
	public int elementId;
	public int elementVolume;
	public int isPending;
	
	JsonOperation jsonOperation;
	
	void Start () {
		UILabel getButtonLabel = null;
		if (getButton != null) {
			getButtonLabel = getButton.GetComponentInChildren<UILabel>();
		}
		
		if (getButtonLabel != null) {
			// The label is Japanese when Global.country is "JP" and English otherwise.
			getButtonLabel.text = Global.country == "JP"?"受け取る":"Get";
		}
	}
	
	void Update () {
	}
	
	void OnClick () {
		// The present is granted once the server has taken the claim, so a failed claim grants nothing
		// and the present stays on the list.
		jsonOperation = JsonManager.Create("http://203.0.113.1:8080/jewels10freeweb/rest/user/requestPresentItem", GetGift, "device_id", Global.deviceId, "present_id", id.ToString());
		jsonOperation.Start();
		// Hide runs right after the request starts, without waiting for GetGift.
		Hide();
	}
	
	void GetGift () {
		switch ((BuyButton.Category)presentType) {
			
		case BuyButton.Category.ContinueTicket:
			SaveData.instance.data.continuePoint += elementVolume;
			break;
			
		case BuyButton.Category.LifeUp:
			SaveData.instance.data.chancePoint += elementVolume;
			break;
			
		case BuyButton.Category.Hammer:
			SaveData.instance.data.hammerPoint += elementVolume;
			break;
			
		case BuyButton.Category.Rainbow:
			SaveData.instance.data.rainbowPoint += elementVolume;
			break;
			
		case BuyButton.Category.LifeLimitPlus:
			// LifeLimitPlus raises both the chance limit and the current chances by the same
			// amount.
			SaveData.instance.data.addChance += elementVolume;
			SaveData.instance.data.chancePoint += elementVolume;
			break;
			
		case BuyButton.Category.Diamond_1:
			SaveData.instance.data.diamondPoint += elementVolume;
			break;
			
		case BuyButton.Category.StageUnlock:
			WorldManager.worldMode = WorldManager.Mode.Normal;
			// Covers stages 1 to elementVolume. A missing entry is appended and a lower one is
			// raised to elementId. For example, [3] with volume 3 and id 1 becomes [3, 1, 1], and
			// stage 1 keeps its 3.
			for (int i = 0 ; i < elementVolume ; i++) {
				if (SaveData.instance.data.stageStars.Count < i + 1) {
					SaveData.instance.data.stageStars.Add(elementId);
				}
				else if (SaveData.instance.data.stageStars[i] < elementId) {
					SaveData.instance.data.stageStars[i] = elementId;
				}
				// StageSave gets mode 0 for normal stages and a 1-based stage number.
				SaveData.instance.StageSave(0, i + 1, SaveData.instance.data.stageStars[i]);
			}
			
			//reload
			SceneManager2.instance.Load(Application.loadedLevelName);
			break;
		
		case BuyButton.Category.DifficultStageUnlock:
			WorldManager.worldMode = WorldManager.Mode.Difficult;
			for (int i = 0 ; i < elementVolume ; i++) {
				if (SaveData.instance.stageStarsData.difficult.Count < i + 1) {
					SaveData.instance.stageStarsData.difficult.Add(elementId);
				}
				else if (SaveData.instance.stageStarsData.difficult[i] < elementId) {
					SaveData.instance.stageStarsData.difficult[i] = elementId;
				}
				// Same as the normal unlock, but on the difficult list with mode 1.
				SaveData.instance.StageSave(1, i + 1, SaveData.instance.stageStarsData.difficult[i]);
			}
			
			//reload
			SceneManager2.instance.Load(Application.loadedLevelName);
			break;
		}
	}
	
	public void Hide () {
		icon.color = new Color(.5f, .5f, .5f, 1f);
		background.color = new Color(.5f, .5f, .5f, 1f);
		// With the button destroyed, the row offers no second claim.
		Destroy(getButton.gameObject);
	}
}
