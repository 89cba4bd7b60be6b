// The records scene. Its name is not in the game's code; here it is "Record", reached from the menus through a
// TouchMessage with nextSceneName "Record". RecordManager with its two tabs (records, trophies) and their
// filters, the two list windows with the RecordIndex and TrophyIndex row templates, the draggable list camera with
// the two drag colliders it sizes, and a back button to ModeSelect.
using UnityEngine;

namespace Start
{
	public static partial class Scenes
	{
		[Scene("Record")]
		private static void BuildRecord()
		{
			GameObject root = Kit.Root();
			GameObject managerObject = Kit.Obj("RecordManager", root);
			RecordManager manager = managerObject.AddComponent<RecordManager>();
			Kit.Label(root, "RecordTitle", "Records", 0, 430);
			Kit.Label(Kit.Button(root, "RecordBackButton", null, null, "", "ModeSelect", -250, 430).gameObject, "RecordBackLabel", "Back");

			TouchMessage recordTab = Kit.Button(root, "RecordTab", managerObject, "SwitchTab", "Record", null, -120, 350);
			Kit.Label(recordTab.gameObject, "RecordTabLabel", "Record");
			manager.recordTabFilter = Kit.Sprite(recordTab.gameObject, "RecordTabFilter", "tab_filter").gameObject;
			TouchMessage trophyTab = Kit.Button(root, "TrophyTab", managerObject, "SwitchTab", "Trophy", null, 120, 350);
			Kit.Label(trophyTab.gameObject, "TrophyTabLabel", "Trophy");
			manager.trophyTabFilter = Kit.Sprite(trophyTab.gameObject, "TrophyTabFilter", "tab_filter").gameObject;

			// The list camera scrolls the lists; each list has a drag collider the manager stretches with its rows.
			manager.draggableCamera = Kit.Child<Camera>(root, "DraggableCamera");
			manager.draggableCamera.gameObject.AddComponent<UIDraggableCamera>();
			manager.recordIndexHeight = 90;
			manager.trophyIndexHeight = 100;

			manager.recordWindow = Kit.Obj("RecordWindow", root);
			manager.cameraDragCollider_record = RecordDragCollider(manager.recordWindow, "RecordDragCollider", manager.draggableCamera);
			GameObject record = Kit.Obj("RecordIndex", manager.recordWindow, 0, 250);
			RecordIndex recordIndex = record.AddComponent<RecordIndex>();
			recordIndex.titleText = Kit.Label(record, "RecordTitleText", "", -150, 0);
			recordIndex.valueText = Kit.Label(record, "RecordValueText", "", 150, 0);
			manager.recordIndexOriginal = recordIndex;

			manager.trophyWindow = Kit.Obj("TrophyWindow", root);
			manager.cameraDragCollider_trophy = RecordDragCollider(manager.trophyWindow, "TrophyDragCollider", manager.draggableCamera);
			GameObject trophy = Kit.Obj("TrophyIndex", manager.trophyWindow, 0, 250);
			TrophyIndex trophyIndex = trophy.AddComponent<TrophyIndex>();
			trophyIndex.trophy = Kit.Sprite(trophy, "TrophyIcon", "trophy", -200, 0);
			trophyIndex.titleText = Kit.Label(trophy, "TrophyTitleText", "", 50, 0);
			manager.trophyIndexOriginal = trophyIndex;
			manager.trophyWindow.SetActive(false);
		}

		/// <summary>
		/// A list's drag area: a collider scaled to the list's visible size, dragging the list camera.
		/// </summary>
		private static UIDragCamera RecordDragCollider(GameObject parent, string name, Camera camera)
		{
			UIDragCamera drag = Kit.Child<UIDragCamera>(parent, name);
			drag.gameObject.AddComponent<BoxCollider>();
			drag.draggableCamera = camera.GetComponent<UIDraggableCamera>();
			drag.transform.localScale = new Vector3(600, 600, 1);
			return drag;
		}
	}
}
