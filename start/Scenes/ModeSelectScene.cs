// The "ModeSelect" scene, built as the scene file would hold it: ModeSelectManager with the mode window that pops
// in after 0.2 s (the default buttons to the stage map, endless mode and ranking; the login buttons with the
// Facebook login start, hidden by the manager), the GameFeat offer-wall target, and the login bonus window
// (LoginBonus with its logo, window, reward cell template whose icon breathes, particle and close filter).
using System.Collections.Generic;
using UnityEngine;

namespace Start
{
	public static partial class Scenes
	{
		[Scene("ModeSelect")]
		private static void BuildModeSelect()
		{
			GameObject root = Kit.Root();
			Camera camera = root.GetComponentInChildren<Camera>();
			Kit.Sprite(root, "Background", "mode_select_bg");

			GameObject managerObject = Kit.Obj("ModeSelectManager", root);
			ModeSelectManager manager = managerObject.AddComponent<ModeSelectManager>();

			manager.window = Kit.Window(root, "ModeWindow");
			manager.window.openTweenType = MessageWindow.TweenType.Scale;
			manager.window.closeTweenType = MessageWindow.TweenType.Scale;
			GameObject modeWindow = manager.window.gameObject;

			manager.defaultButtons = Kit.Obj("DefaultButtons", modeWindow);
			manager.stageButton = Kit.Button(manager.defaultButtons, "StageButton", null, null, "", "StageSelect000", 0, 150);
			Kit.Label(manager.stageButton.gameObject, "Label", "STAGE");
			TouchMessage endless = Kit.Button(manager.defaultButtons, "EndlessButton", null, null, "", "Endress", 0, 0);
			Kit.Label(endless.gameObject, "Label", "ENDLESS");
			TouchMessage ranking = Kit.Button(manager.defaultButtons, "RankingButton", managerObject, "SetRankingToTitle", "", "Ranking", 0, -150);
			Kit.Label(ranking.gameObject, "Label", "RANKING");
			TouchMessage record = Kit.Button(manager.defaultButtons, "RecordButton", null, null, "", "Record", 0, -450);
			Kit.Label(record.gameObject, "Label", "RECORD");

			manager.loginButtons = Kit.Obj("LoginButtons", modeWindow);
			TouchMessage facebook = Kit.Button(manager.loginButtons, "FacebookLoginButton", managerObject, "FacebookLoginStart", "", null, 0, -300);
			Kit.Label(facebook.gameObject, "Label", "Facebook");

			GameObject offerWall = Kit.Obj("GameFeatTarget", root, 240, -400);
			offerWall.AddComponent<BoxCollider>();
			offerWall.transform.localScale = new Vector3(80, 80, 1);
			manager.gameFeatTarget = offerWall.AddComponent<GameFeatTarget>();
			manager.gameFeatTarget.offerWallFlag = true;
			manager.gameFeatTarget.camera = camera;

			manager.loginBonusWindow = BuildLoginBonus(root);
		}

		/// <summary>
		/// The login bonus window, closed (its object inactive) until a manager activates it: the logo that fades
		/// in, the window "Window" with the streak and total labels, the reward cell template (frame, icon with
		/// BreathMove, filter and check of a collected day) that is cloned into a 3x2 grid of six days, the
		/// particle "Window/BonusParticle" and the filter behind it; a tap on the filter or the close button
		/// closes it.
		/// </summary>
		internal static LoginBonus BuildLoginBonus(GameObject parent)
		{
			GameObject go = Kit.Obj("LoginBonus", parent);
			LoginBonus bonus = go.AddComponent<LoginBonus>();
			bonus.Filter = Kit.Button(parent, "LoginBonusFilter", go, "close").gameObject;
			// In front of the screen it opens over, the window in front of its filter
			Kit.InFront(bonus.Filter, 5);
			Kit.InFront(go, 6);
			bonus.loginBonusLogo = Kit.Sprite(go, "LoginBonusLogo", "login_bonus_logo", 0, 320);

			GameObject windowObject = Kit.Obj("Window", go);
			bonus.window = windowObject.AddComponent<Window>();
			bonus.window.openCloseTime = 0.3f;
			bonus.window.tweenInvisibleObjects = new List<GameObject>();
			bonus.window.sendGameObjects = new List<Window.SendGameObject>();
			Kit.Sprite(windowObject, "WindowFrame", "login_bonus_window");
			bonus.continueLabel = Kit.Label(windowObject, "ContinueLabel", "", 0, -180);
			bonus.totalLabel = Kit.Label(windowObject, "TotalLabel", "", 0, -230);

			GameObject cell = Kit.Obj("BonusBase", windowObject, 0, -20);
			Kit.Sprite(cell, "BonusFrame", "login_bonus_frame_1");
			BreathMove breath = Kit.Sprite(cell, "BonusIcon", "life").gameObject.AddComponent<BreathMove>();
			breath.sclMoveRadius = new Vector3(0.1f, 0.1f, 0);
			breath.sclMoveSpeed = new Vector3(4, 4, 0);
			Kit.Sprite(cell, "BonusFilter", "login_bonus_filter");
			Kit.Sprite(cell, "BonusCheck", "login_bonus_check");
			bonus.bonusBase = cell;
			bonus.offsetPos = new Vector3(140, 140, 0);
			bonus.bonusTotalY = 2;
			bonus.items = new List<LoginBonus.Items>
			{
				LoginBonus.Items.Heart, LoginBonus.Items.Continue, LoginBonus.Items.Heart,
				LoginBonus.Items.Heart, LoginBonus.Items.Continue, LoginBonus.Items.Continue,
			};
			bonus.spriteScls = new List<Vector2>();

			GameObject particle = Kit.Obj("BonusParticle", windowObject);
			particle.AddComponent<ParticleSystem>();
			particle.SetActive(false);

			Kit.Button(windowObject, "LoginBonusCloseButton", go, "close", "", null, 0, -300);

			bonus.Filter.SetActive(false);
			go.SetActive(false);
			return bonus;
		}
	}
}
