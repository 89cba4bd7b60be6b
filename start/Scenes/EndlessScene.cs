// The endless scene that Dog names "Endress": EndlessModeManager with the same board pieces as a stage but no
// stage record (a random board of blockColorTotal colours, no moves, no missions), its score kept as the endless
// score; the end button opens the result window, its close button closes it and the board plays on.
using UnityEngine;

namespace Start
{
	public static partial class Scenes
	{
		[Scene("Endress")]
		private static void BuildEndless()
		{
			GameObject manager = Kit.Obj("EndlessModeManager");
			BoardParts parts = BuildBoard(manager, 40);
			parts.blockManager.blockColorTotal = 4;
			GameObject hud = Kit.Obj("HUD", parts.root);
			Kit.Label(Kit.Button(hud, "EndButton", manager, "OpenResult", "", null, -240, 270).gameObject, "Label", "End");
			Kit.Button(hud, "MenuButton", parts.menuWindow.gameObject, "Open", "", null, 250, 270).gameObject.AddComponent<UISprite>().spriteName = "menu";

			GameObject menu = parts.menuWindow.gameObject;
			TouchMessage resume = Kit.Button(menu, "MenuResumeButton", menu, "Close", "", null, 0, 80);
			resume.sendObjects.Add(new TouchMessage.SendObject { sendObject = manager, methodName = "StopFinish", stringParam = "" });
			Kit.Label(resume.gameObject, "Label", "Resume");
			Kit.Label(Kit.Button(menu, "MenuBackButton", null, null, "", "ModeSelect", 0, -80).gameObject, "Label", "Back");

			GameObject result = parts.resultInner.gameObject;
			parts.resultWindow.retryButton = Kit.Button(result, "ResultCloseButton", manager, "CloseResult", "", null, -100, -200);
			parts.resultWindow.retryLogo = Kit.Sprite(parts.resultWindow.retryButton.gameObject, "Logo", "logo_close");
			Kit.Label(Kit.Button(result, "ResultBackButton", null, null, "", "ModeSelect", 100, -200).gameObject, "Label", "Back");

			EndlessModeManager m = manager.AddComponent<EndlessModeManager>();
			WireGameManager(m, parts);
		}
	}
}
