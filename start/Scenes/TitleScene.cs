// The "Title" scene, built as the scene file would hold it: TitleManager with its logo, the row of icon-ad slots
// (the aster object; each slot carries the Aster, DirectTap and nend targets that TitleManager picks by the ad
// list), the more-games icon (editIcon1 with MoreButton, GameFeatManager and MeshRenderer, switched on by the
// More.txt reply), the page view and the Play button that leads on to ModeSelect. The GameFeat manager that
// MoreButton and ModeSelect reach through GameFeatManager.instance sits on its own root object and keeps itself.
using System.Collections.Generic;
using ObveZa.Android.Ad;
using ObveZa.Android.Analytics;
using UnityEngine;

namespace Start
{
	public static partial class Scenes
	{
		[Scene("Title")]
		private static void BuildTitle()
		{
			GameObject root = Kit.Root();
			Camera camera = root.GetComponentInChildren<Camera>();

			// The GameFeat manager: made first so that it is the singleton; its icon slots are placeholders
			// that it hides once the native icons are placed.
			GameObject gameFeat = Kit.Obj("GameFeatManager");
			GameFeatManager gameFeatManager = gameFeat.AddComponent<GameFeatManager>();
			gameFeatManager.camera = camera;
			gameFeatManager.iconTargets = new List<GameObject>();
			for (int i = 0; i < 2; i++)
			{
				GameObject slot = Kit.Obj("GameFeatIconSlot" + (i + 1), gameFeat, -100 + 200 * i, -420);
				slot.transform.localScale = new Vector3(80, 80, 1);
				gameFeatManager.iconTargets.Add(slot);
			}

			GameObject title = Kit.Obj("TitleManager", root);
			TitleManager manager = title.AddComponent<TitleManager>();
			AnalyticsPageView pageView = title.AddComponent<AnalyticsPageView>();
			pageView.start = true;
			pageView.page = "Title";
			manager.titleLogo = Kit.Sprite(root, "TitleLogo", "title_logo", 0, 220);

			// Six icon slots in a row; the ad list's state01..06 choose the network of each.
			manager.aster = Kit.Obj("AdIcons", root, 0, -300);
			manager.asterTargets = new List<AsterTarget>();
			manager.directTapTargets = new List<DirectTapIconTarget>();
			manager.nendAdIconTarget = new List<NendAdIconTarget>();
			AdIconSlots(manager.aster, 0, manager.asterTargets, manager.directTapTargets, manager.nendAdIconTarget);

			// The more-games icon: off until the More.txt reply switches on its button or the GameFeat icon.
			GameObject more = Kit.Obj("MoreGamesIcon", root, 240, 400);
			more.AddComponent<BoxCollider>();
			more.AddComponent<MoreButton>().enabled = false;
			more.AddComponent<GameFeatManager>().enabled = false;
			more.AddComponent<MeshRenderer>().enabled = false;
			Kit.Sprite(more, "Icon", "more_games");
			manager.editIcon1 = more;

			TouchMessage play = Kit.Button(root, "PlayButton", null, null, "", "ModeSelect", 0, -120);
			Kit.Label(play.gameObject, "Label", "PLAY");
			play.gameObject.AddComponent<AnalyticsButton>();
		}

		/// <summary>
		/// Six icon ad slots in a row, each with the three networks' targets (Aster on, the others off) in the lists.
		/// </summary>
		internal static void AdIconSlots(GameObject parent, float y, List<AsterTarget> asterTargets, List<DirectTapIconTarget> directTapTargets, List<NendAdIconTarget> nendTargets)
		{
			for (int i = 0; i < 6; i++)
			{
				GameObject slot = Kit.Obj("AdIcon" + (i + 1), parent, -250 + 100 * i, y);
				slot.transform.localScale = new Vector3(80, 80, 1);
				AsterTarget aster = slot.AddComponent<AsterTarget>();
				aster.autoDestroy = true;
				asterTargets.Add(aster);
				DirectTapIconTarget directTap = slot.AddComponent<DirectTapIconTarget>();
				directTap.autoStart = true;
				directTap.autoDestroy = true;
				directTap.enabled = false;
				directTapTargets.Add(directTap);
				NendAdIconTarget nend = slot.AddComponent<NendAdIconTarget>();
				nend.autoStart = true;
				nend.autoDestroy = true;
				nend.enabled = false;
				nendTargets.Add(nend);
			}
		}
	}
}
