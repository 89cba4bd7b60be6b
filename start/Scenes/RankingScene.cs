// The "Ranking" scene (reached from the menus through a TouchMessage with nextSceneName "Ranking"): RankingManager
// with its tabs (star, world, local), period tabs (today, yesterday, all) and their filters, the self-rank line,
// the scroll panel with the RankingIndex row template, the loading/error message with its touch filter, the name
// field (UIInput mirrored by InputName) with its OK button, the back button, and the first-visit NameInputWindow.
using UnityEngine;

namespace Start
{
	public static partial class Scenes
	{
		[Scene("Ranking")]
		private static void BuildRanking()
		{
			GameObject root = Kit.Root();
			GameObject managerObject = Kit.Obj("RankingManager", root);
			RankingManager manager = managerObject.AddComponent<RankingManager>();
			Kit.Label(root, "RankingTitle", "Ranking", 0, 430);
			Kit.Label(Kit.Button(root, "RankingBackButton", managerObject, "TouchBackButton", "", null, -250, 430).gameObject, "RankingBackLabel", "Back");

			// Kind tabs; the filter over a tab dims it while it is not the one shown.
			manager.starFilter = RankingTab(root, "StarTab", "StarFilter", managerObject, "Star", -200, 350);
			manager.worldFilter = RankingTab(root, "WorldTab", "WorldFilter", managerObject, "World", 0, 350);
			manager.localFilter = RankingTab(root, "LocalTab", "LocalFilter", managerObject, "Local", 200, 350);

			// Period tabs of the world ranking.
			manager.periodGameobject = Kit.Obj("Period", root, 0, 280);
			manager.todayFilter = RankingTab(manager.periodGameobject, "TodayTab", "TodayFilter", managerObject, "Today", -200, 0);
			manager.yesterdayFilter = RankingTab(manager.periodGameobject, "YesterdayTab", "YesterdayFilter", managerObject, "Yesterday", 0, 0);
			manager.allFillter = RankingTab(manager.periodGameobject, "AllTab", "AllFilter", managerObject, "All", 200, 0);

			manager.selfRankGameObject = Kit.Obj("SelfRank", root, 0, 220);
			manager.selfRankLabel = Kit.Label(manager.selfRankGameObject, "SelfRankLabel");
			manager.selfRankGameObject.SetActive(false);

			// The scroll list: rows are cloned from the template and stacked 90 pixels apart below it.
			manager.dragPanel = Kit.Child<UIPanel>(root, "DragPanel");
			manager.dragPanel.clipRange = new Vector4(0, 15, 600, 560);
			manager.indexOriginal = RankingRow(manager.dragPanel.gameObject, "RankingIndex", 150);
			manager.indexOriginal.gameObject.SetActive(false);

			// The name field: typing goes into the input's label, which InputName mirrors into the shown name.
			GameObject nameField = Kit.Obj("NameField", root, 0, -380);
			Kit.Label(nameField, "NameCaption", "Name", -230, 0);
			manager.uiInput = Kit.Child<UIInput>(nameField, "NameInput", -30, 0);
			manager.uiInput.label = Kit.Label(manager.uiInput.gameObject, "NameInputLabel");
			manager.uiInput.gameObject.AddComponent<BoxCollider>();
			InputName inputName = manager.uiInput.gameObject.AddComponent<InputName>();
			inputName.uiLabel = manager.uiInput.label;
			inputName.textMesh = Kit.Label(nameField, "NameText", "", -30, -40);
			Kit.Label(Kit.Button(nameField, "NameOKButton", managerObject, "SaveUserName", "", null, 220, 0).gameObject, "NameOKLabel", "OK");

			// Loading/error message; its touch filter (a child, so it only blocks while the message shows) stops taps
			// while loading and is turned off for a message closed by a tap anywhere.
			manager.messageWindow = Kit.Obj("RankingMessage", root);
			manager.messageText = Kit.Label(manager.messageWindow, "RankingMessageText");
			manager.touchFillter = Kit.Obj("RankingTouchFilter", manager.messageWindow);
			manager.touchFillter.AddComponent<BoxCollider>();

			BuildNameInputWindow(root);
		}

		/// <summary>
		/// A tab button sending SwitchTab(param) to the manager, with its dimming filter (returned).
		/// </summary>
		private static GameObject RankingTab(GameObject parent, string name, string filterName, GameObject manager, string param, float x, float y)
		{
			TouchMessage tab = Kit.Button(parent, name, manager, "SwitchTab", param, null, x, y);
			Kit.Label(tab.gameObject, name + "Label", param);
			return Kit.Sprite(tab.gameObject, filterName, "tab_filter").gameObject;
		}

		/// <summary>
		/// A ranking row template (RankingIndex) at height y of its parent: rank, flag, country, name, point, date.
		/// </summary>
		private static RankingIndex RankingRow(GameObject parent, string name, float y)
		{
			GameObject row = Kit.Obj(name, parent, 0, y);
			RankingIndex index = row.AddComponent<RankingIndex>();
			index.rank = Kit.Label(row, "Rank", "", -270, 0);
			index.countrySprite = Kit.Sprite(row, "CountryFlag", "", -210, 0);
			index.country = Kit.Label(row, "Country", "", -210, -25);
			index.playerName = Kit.Label(row, "PlayerName", "", -60, 0);
			index.point = Kit.Label(row, "Point", "", 150, 0);
			index.date = Kit.Label(row, "Date", "", 150, -25);
			return index;
		}

		/// <summary>
		/// The first-visit name window of the Ranking and Event scenes: NameInputWindow with its message window,
		/// input field and OK button (saves the name and closes the window).
		/// </summary>
		private static void BuildNameInputWindow(GameObject root)
		{
			GameObject go = Kit.Obj("NameInputWindow", root);
			NameInputWindow nameWindow = go.AddComponent<NameInputWindow>();
			nameWindow.window = Kit.Window(go, "NameWindow");
			nameWindow.inputName = Kit.Child<UIInput>(nameWindow.window.gameObject, "NameWindowInput", 0, -60);
			nameWindow.inputName.label = Kit.Label(nameWindow.inputName.gameObject, "NameWindowInputLabel");
			nameWindow.inputName.gameObject.AddComponent<BoxCollider>();
			TouchMessage ok = Kit.Button(nameWindow.window.gameObject, "NameWindowOKButton", go, "SaveUserName", "", null, 0, -140);
			ok.sendObjects.Add(new TouchMessage.SendObject { sendObject = nameWindow.window.gameObject, methodName = "Close", stringParam = "" });
			Kit.Label(ok.gameObject, "NameWindowOKLabel", "OK");
		}
	}
}
