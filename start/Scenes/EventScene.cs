// The event ranking scene "Event" (named in NameInputWindow; reached through a TouchMessage with nextSceneName
// "Event"): EventRankingManager with its three tabs (how-to, star ranking, rewards) and their filters, the
// information window, the ranking list (self rank and RankingIndex row template), the reward window with its
// RewardIndex row template, the loading/error message with its touch filter, the back button and the
// first-visit NameInputWindow.
using UnityEngine;

namespace Start
{
	public static partial class Scenes
	{
		[Scene("Event")]
		private static void BuildEvent()
		{
			GameObject root = Kit.Root();
			GameObject managerObject = Kit.Obj("EventRankingManager", root);
			EventRankingManager manager = managerObject.AddComponent<EventRankingManager>();
			Kit.Label(root, "EventTitle", "Event", 0, 430);
			Kit.Label(Kit.Button(root, "EventBackButton", managerObject, "TouchBackButton", "", null, -250, 430).gameObject, "EventBackLabel", "Back");

			manager.howToFilter = EventTab(root, "HowToTab", "HowToFilter", managerObject, "HowTo", -200, out manager.howToSprite);
			manager.starFilter = EventTab(root, "EventStarTab", "EventStarFilter", managerObject, "Star", 0, out manager.rankSprite);
			manager.giftFilter = EventTab(root, "GiftTab", "GiftFilter", managerObject, "Gift", 200, out manager.giftSprite);

			manager.informationWindow = Kit.Obj("InformationWindow", root, 0, 100);
			manager.informationLabel = Kit.Label(manager.informationWindow, "InformationLabel");
			manager.informationWindow.SetActive(false);

			manager.rankingListGameObject = Kit.Obj("EventRankingList", root);
			manager.selfRankLabel = Kit.Label(manager.rankingListGameObject, "EventSelfRankLabel", "", 0, 260);
			UIPanel panel = Kit.Child<UIPanel>(manager.rankingListGameObject, "EventDragPanel");
			panel.clipRange = new Vector4(0, 15, 600, 560);
			manager.indexOriginal = RankingRow(panel.gameObject, "EventRankingIndex", 180);
			manager.indexOriginal.gameObject.SetActive(false);
			manager.rankingListGameObject.SetActive(false);

			// Reward rows are cloned from the template and stacked 105 pixels apart below it.
			manager.rewardWindow = Kit.Obj("RewardWindow", root);
			manager.rewardLabel = Kit.Label(manager.rewardWindow, "RewardLabel", "Rewards", 0, 260);
			GameObject reward = Kit.Obj("RewardIndex", manager.rewardWindow, 0, 180);
			RewardIndex rewardIndex = reward.AddComponent<RewardIndex>();
			rewardIndex.icon = Kit.Sprite(reward, "RewardIcon", "", -250, 0);
			rewardIndex.getRankLabel = Kit.Label(reward, "RewardRank", "", -120, 0);
			rewardIndex.itemNameLabel = Kit.Label(reward, "RewardItemName", "", 80, 0);
			rewardIndex.getCountLabel = Kit.Label(reward, "RewardCount", "", 240, 0);
			manager.rewardIndexOriginal = rewardIndex;
			manager.rewardWindow.SetActive(false);

			manager.messageWindow = Kit.Obj("EventMessage", root);
			manager.messageText = Kit.Label(manager.messageWindow, "EventMessageText");
			manager.touchFillter = Kit.Obj("EventTouchFilter", manager.messageWindow);
			manager.touchFillter.AddComponent<BoxCollider>();

			BuildNameInputWindow(root);
		}

		/// <summary>
		/// A tab button sending SwitchTab(param) to the manager, with its decoration sprite and its dimming filter
		/// (returned).
		/// </summary>
		private static GameObject EventTab(GameObject parent, string name, string filterName, GameObject manager, string param, float x, out UISprite decoration)
		{
			TouchMessage tab = Kit.Button(parent, name, manager, "SwitchTab", param, null, x, 350);
			decoration = Kit.Sprite(tab.gameObject, name + "Sprite", "tab_" + param.ToLower());
			return Kit.Sprite(tab.gameObject, filterName, "tab_filter").gameObject;
		}
	}
}
