// The "Stage" scene (a puzzle stage: StageModeManager) and the board pieces it shares with the endless scene:
// BlockManager with its 9x9 board grown from the block template, the pooled block effects, BlockEffectManager,
// TimeGauge, Score, the combo Effect, the boss gauge template, the result and menu windows and the Dog.
// The board sits in the lower part of the screen: block (row r, column c) is at screen (64 + 64c, 636 - 64r),
// so `down`/`move`/`up` at those pixels catch and drag blocks.
using System.Collections.Generic;
using ObveZa.Android.Ad;
using ObveZa.Android.Analytics;
using UnityEngine;

namespace Start
{
	public static partial class Scenes
	{
		/// <summary>
		/// What the board builder made, for the game manager of the scene to be wired to.
		/// </summary>
		private class BoardParts
		{
			/// <summary>
			/// BuildBoard fills every field here except those that depend on the stage, and
			/// BuildStage reads them back. The root is the scene root from Kit.Root, and it carries
			/// the camera that BuildBoard tags as MainCamera.
			/// </summary>
			public GameObject root;
			public Camera camera;
			public BlockManager blockManager;
			public ResultWindow resultWindow;
			/// <summary>
			/// This is the Window on ResultInner inside the result object. BuildStage hangs the
			/// retry, map, Facebook, life and star objects under its GameObject, so they belong to
			/// that inner window and not to the outer ResultWindow object.
			/// </summary>
			public Window resultInner;
			/// <summary>
			/// All three logos sit at (0, 300) on the result object. ResultWindow itself receives
			/// only resultLogo, and the game manager receives all three through WireGameManager.
			/// </summary>
			public UISprite resultLogo;
			public UISprite clearLogo;
			public UISprite gameOverLogo;
			public Window menuWindow;
			public TimeGauge timeGauge;
			public Score score;
			public Effect effect;
		}

		[Scene("Stage")]
		private static void BuildStage()
		{
			// The manager object is made first because the board builder, the buttons and the
			// callback lists all need it as a target. Its StageModeManager component is added only
			// at the end of this method, after every window it will be given exists.
			GameObject manager = Kit.Obj("StageModeManager");
			// Passing 0 as addTimeProbability means the stage board makes no add-time blocks. A
			// value n would instead make one refill in n such a block.
			BoardParts parts = BuildBoard(manager, 0);
			GameObject root = parts.root;
			BlockManager blockManager = parts.blockManager;

			// HUD: stage number, moves, stocks, missions
			GameObject hud = Kit.Obj("HUD", root);
			Kit.Label(hud, "StageLabel", "Stage", -270, 440);
			UILabel stageNumberText = Kit.Label(hud, "StageNumber", "", -200, 440);
			Kit.Label(hud, "MovesLabel", "Moves", -60, 440);
			UILabel restTouchLabel = Kit.Label(hud, "RestTouch", "", 0, 440);
			UILabel restContinueLabel = Kit.Label(hud, "RestContinue", "", -200, 390);
			// The icon is a child of its counter label, 30 units to its left, so it moves with the
			// number. The same pattern is used for the life and diamond counters.
			Kit.Sprite(restContinueLabel.gameObject, "Icon", "continue", -30, 0);
			UILabel restLifeLabel = Kit.Label(hud, "RestLife", "", -100, 390);
			Kit.Sprite(restLifeLabel.gameObject, "Icon", "life", -30, 0);
			UILabel shopDiamond = Kit.Label(hud, "DiamondCount", "", 0, 390);
			Kit.Sprite(shopDiamond.gameObject, "Icon", "diamond", -30, 0);

			GameObject missions = Kit.Obj("Missions", hud, 0, 330);
			UILabel aLabel, bLabel, cLabel, plateLabel, enemyLabel;
			// Nothing in this file fills spriteNamesClearBlock or plateSpriteNames, so they are
			// read as the newly added BlockManager holds them. The clear-block array needs at
			// least three names and the plate array at least one, or these lines throw.
			GameObject clearBlockA = MissionIcon(missions, "MissionClearA", blockManager.spriteNamesClearBlock[0], out aLabel);
			GameObject clearBlockB = MissionIcon(missions, "MissionClearB", blockManager.spriteNamesClearBlock[1], out bLabel);
			GameObject clearBlockC = MissionIcon(missions, "MissionClearC", blockManager.spriteNamesClearBlock[2], out cLabel);
			GameObject plateIcon = MissionIcon(missions, "MissionPlate", blockManager.plateSpriteNames[0], out plateLabel);
			// The enemy mission uses a fixed block sprite name rather than one read from
			// BlockManager.
			GameObject enemyIcon = MissionIcon(missions, "MissionEnemy", "block_23_1", out enemyLabel);
			UILabel colorLabel;
			// This icon is built like the others but has an empty sprite name. It is kept as
			// colorIconOriginal rather than as a per-mission field, and like every MissionIcon it
			// starts inactive.
			GameObject colorIconOriginal = MissionIcon(missions, "MissionColor", "", out colorLabel);

			// shops of items: two buy windows (items during play resume the board when closed; tickets and lives do not)
			BuyDiamondWindow itemBuyWindow = ItemBuyWindow(root, "ItemBuyWindow", manager, manager);
			BuyDiamondWindow ticketBuyWindow = ItemBuyWindow(root, "TicketBuyWindow", manager, null);

			// hammer and rainbow heart: taps go to StageModeManager; their BuyDiamondButtons only open the shop when asked
			TouchMessage hammerTouch = Kit.Button(hud, "HammerButton", manager, "OnClickHammerButton", "", null, -240, 270);
			Kit.Sprite(hammerTouch.gameObject, "Sprite", "sword");
			GameObject hammerRing = Kit.Obj("Ring", hammerTouch.gameObject);
			Kit.Sprite(hammerRing, "RingSprite", "ring");
			// Only the z component of rotMoveSpeed is set, so the ring turns in the screen plane.
			// The rainbow sprite below is given the same setting.
			hammerRing.AddComponent<BreathMove>().rotMoveSpeed = new Vector3(0, 0, 1);
			BuyDiamondButton hammerIcon = ItemButton(hammerTouch.gameObject, BuyDiamondButton.ItemType.Hammer, itemBuyWindow, false);
			// The remaining-hammer count sits at the lower right of the button, (30, -30) from its
			// centre. The rainbow count uses the same offset.
			UILabel restHammerText = Kit.Label(hammerTouch.gameObject, "RestHammer", "", 30, -30);
			TouchMessage rainbowTouch = Kit.Button(hud, "RainbowButton", manager, "OnClickRainbowButton", "", null, -150, 270);
			GameObject rainbowSpriteObj = Kit.Obj("RainbowSprite", rainbowTouch.gameObject);
			Kit.Sprite(rainbowSpriteObj, "Sprite", "block_19_1");
			BreathMove rainbowSprite = rainbowSpriteObj.AddComponent<BreathMove>();
			rainbowSprite.rotMoveSpeed = new Vector3(0, 0, 1);
			BuyDiamondButton rainbowButton = ItemButton(rainbowTouch.gameObject, BuyDiamondButton.ItemType.Rainbow, itemBuyWindow, false);
			UILabel restRainbowText = Kit.Label(rainbowTouch.gameObject, "RestRainbow", "", 30, -30);
			// Here the UISprite is added straight onto the button's own object instead of as a
			// Kit.Sprite child.
			Kit.Button(hud, "MenuButton", manager, "OnClickMenu", "", null, 250, 270).gameObject.AddComponent<UISprite>().spriteName = "menu";

			// menu: resume, retry (a life), back to the map
			GameObject menu = parts.menuWindow.gameObject;
			// One touch reaches two targets: Close on the menu window, and StopFinish on the
			// manager through the extra SendObject. StopFinish is the same method the item buy
			// window calls after closing.
			TouchMessage resume = Kit.Button(menu, "MenuResumeButton", menu, "Close", "", null, 0, 80);
			resume.sendObjects.Add(new TouchMessage.SendObject { sendObject = manager, methodName = "StopFinish", stringParam = "" });
			Kit.Label(resume.gameObject, "Label", "Resume");
			Kit.Label(Kit.Button(menu, "MenuRetryButton", manager, "Retry", "", null, 0, 0).gameObject, "Label", "Retry");
			// This button is built with no target and no next scene. Its only other use in this
			// file is the manager's backButtons list.
			TouchMessage menuBack = Kit.Button(menu, "MenuBackButton", null, null, "", null, 0, -80);
			Kit.Label(menuBack.gameObject, "Label", "Map");

			// the result window's buttons: retry (becomes "next" after a clear), back to the map, a life shop, the Facebook friend list
			GameObject result = parts.resultInner.gameObject;
			TouchMessage retryButton = Kit.Button(result, "RetryButton", manager, "Retry", "", null, -100, -200);
			UISprite retryLogo = Kit.Sprite(retryButton.gameObject, "RetryLogo", "logo_19");
			TouchMessage resultBack = Kit.Button(result, "ResultBackButton", manager, "StageBack", "", null, 100, -200);
			Kit.Label(resultBack.gameObject, "Label", "Map");
			// The ad button is given the scene camera and the back button's own BoxCollider as its
			// target.
			InterstitialAdButton adButton = resultBack.gameObject.AddComponent<InterstitialAdButton>();
			adButton.camera = parts.camera;
			adButton.target = resultBack.GetComponent<BoxCollider>();
			// This is resized after the ad button took its reference. The reference points to the
			// same collider component, so the ad button sees the 160 by 60 size.
			resultBack.GetComponent<BoxCollider>().size = new Vector3(160, 60, 1);
			parts.resultWindow.retryButton = retryButton;
			parts.resultWindow.retryLogo = retryLogo;
			// The Facebook button is not a Kit.Button. It has no TouchMessage, only a collider and
			// the FacebookButton component that the result window keeps.
			GameObject facebookButton = Kit.Obj("FacebookButton", result, 0, -280);
			facebookButton.AddComponent<BoxCollider>();
			parts.resultWindow.facebookButton = facebookButton.AddComponent<FacebookButton>();
			Kit.Label(facebookButton, "Label", "Facebook");
			// The life shop goes through the ticket window, so buying a life does not trigger
			// StopFinish on the board. The collider is added after ItemButton because the object
			// starts as a bare Kit.Obj.
			BuyDiamondButton lifeBuyButton = ItemButton(Kit.Obj("LifeBuyButton", result, 200, -120), BuyDiamondButton.ItemType.LifeUp, ticketBuyWindow, true);
			lifeBuyButton.gameObject.AddComponent<BoxCollider>();
			Kit.Sprite(lifeBuyButton.gameObject, "Sprite", "life_plus");
			GameObject starBase = Kit.Obj("StarBase", result, 120, 100);
			Kit.Sprite(starBase, "Star", "star");
			// The star sound is an AudioSource child of the star's base. Both the base and the
			// light object at the window centre are passed to the manager as starBase and
			// starWaku.
			Kit.Child<AudioSource>(starBase, "StarSound");
			GameObject starWaku = Kit.Obj("StarWaku", result, 0, 100);
			Kit.Sprite(starWaku, "Light", "star_light");

			// continue window: yes uses a ticket (or opens the ticket shop), no shows the game over
			MessageWindow continueWindow = Kit.Window(root, "ContinueWindow");
			continueWindow.openTweenType = MessageWindow.TweenType.Scale;
			Kit.Label(Kit.Button(continueWindow.gameObject, "ContinueYesButton", manager, "Continue", "", null, -100, -100).gameObject, "Label", "Yes");
			Kit.Label(Kit.Button(continueWindow.gameObject, "ContinueNoButton", manager, "OpenGameOver", "", null, 100, -100).gameObject, "Label", "No");
			// Like the life buy button, this uses the ticket buy window with onClick set, and it
			// is given its own collider and sprite.
			BuyDiamondButton continueTicketBuyButton = ItemButton(Kit.Obj("ContinueTicketBuyButton", continueWindow.gameObject, 0, -180), BuyDiamondButton.ItemType.ContinueTicket, ticketBuyWindow, true);
			continueTicketBuyButton.gameObject.AddComponent<BoxCollider>();
			Kit.Sprite(continueTicketBuyButton.gameObject, "Sprite", "continue_plus");

			// item found: closing it takes the diamond
			MessageWindow itemGetWindow = Kit.Window(root, "ItemGetWindow");
			Kit.Sprite(itemGetWindow.gameObject, "GetItemSprite", "", 0, 60);
			Kit.Label(itemGetWindow.gameObject, "GetItemName", "", 0, 0);
			Kit.Label(itemGetWindow.gameObject, "GetPowerText", "", 0, -40);
			// The OK button only closes the window. GetDiamond is reached through the window's
			// close-finish list, not from the button.
			Kit.Label(Kit.Button(itemGetWindow.gameObject, "ItemGetOKButton", itemGetWindow.gameObject, "Close", "", null, 0, -120).gameObject, "Label", "OK");
			itemGetWindow.closeFinishMethodList.Add(new CallMethod(manager, "GetDiamond", ""));

			// diamond shop (real money; billing answers unpaid)
			MessageWindow diamondShopWindow = DiamondShopWindow(root, manager);

			// talk events, mission window, tutorial
			GameObject talk = Kit.Obj("TalkEvent", root);
			// TalkEvent keeps the single TalkEventIndex as indexOriginal. The OK button on that
			// index sends Next to the TalkEvent object, not to the manager.
			TalkEvent talkEvent = talk.AddComponent<TalkEvent>();
			GameObject index = Kit.Obj("TalkEventIndex", talk, -40, 300);
			TalkEventIndex talkIndex = index.AddComponent<TalkEventIndex>();
			talkIndex.faceSprite = Kit.Sprite(index, "Face", "", -200, 0);
			talkIndex.talkLabel = Kit.Label(index, "Talk", "", 0, 0);
			talkIndex.okButton = Kit.Button(index, "TalkOKButton", talk, "Next", "", null, 220, -40);
			// The collider Kit.Button created is widened here to 100 by 60 so the OK label can be
			// tapped.
			talkIndex.okButton.GetComponent<BoxCollider>().size = new Vector3(100, 60, 1);
			Kit.Label(talkIndex.okButton.gameObject, "Label", "OK");
			talkEvent.indexOriginal = talkIndex;

			GameObject missionObj = Kit.Obj("MissionWindow", root, 0, 0);
			// The mission window has its own BoxCollider and starts inactive. Only its label is
			// wired here.
			missionObj.AddComponent<BoxCollider>();
			MissionWindow missionWindow = missionObj.AddComponent<MissionWindow>();
			missionWindow.missionLabel = Kit.Label(missionObj, "MissionLabel");
			missionObj.SetActive(false);

			GameObject tutorialObj = Kit.Obj("Tutorial", root);
			Tutorial tutorial = tutorialObj.AddComponent<Tutorial>();
			tutorial.messageWindow = Kit.Window(tutorialObj, "TutorialMessage", 0, 250);
			// The tutorial is given the board's BlockManager now, and it is given its
			// StageModeManager only after that component exists.
			tutorial.blockManager = blockManager;

			// analytics page view (the page is set by StageModeManager.Awake)
			AnalyticsPageView pageView = Kit.Obj("AnalyticsPageView", root).AddComponent<AnalyticsPageView>();
			// The start flag is set here, while the page itself is left to StageModeManager, which
			// receives this component as analyticsPageView.
			pageView.start = true;

			// moves: a drag that swapped counts one; after each judge the stage checks its clear, then its game over
			// (which waits while auto-releasing specials remain on the board)
			blockManager.swapSuccessCallMethodList.Add(new CallMethod(manager, "RestTouchDecrement", ""));
			blockManager.judgeTimingCallMethodList.Add(new CallMethod(manager, "CheckClear", ""));
			// Keep these two in this order, since the comment above depends on the clear being
			// checked before the game over.
			blockManager.judgeTimingCallMethodList.Add(new CallMethod(manager, "CheckGameOver", ""));

			// The component is added only now, so every window, label and button below already
			// exists when it is wired. WireGameManager covers the shared board fields, and the
			// lines after it set the stage-only fields.
			StageModeManager m = manager.AddComponent<StageModeManager>();
			WireGameManager(m, parts);
			m.talkEvent = talkEvent;
			m.missionWindow = missionWindow;
			m.tutorial = tutorial;
			// All mission icons are created at the same point under Missions. Any spacing between
			// them must therefore come from StageModeManager, which receives these two values.
			m.layoutLeftPos = -200;
			m.layoutWidth = 80;
			m.clearBlockA = clearBlockA;
			m.clearBlockARestLabel = aLabel;
			m.clearBlockB = clearBlockB;
			m.clearBlockBRestLabel = bLabel;
			m.clearBlockC = clearBlockC;
			m.clearBlockCRestLabel = cLabel;
			m.plateIcon = plateIcon;
			m.plateRestLabel = plateLabel;
			m.enemyIcon = enemyIcon;
			m.enemyRestLabel = enemyLabel;
			m.colorIconOriginal = colorIconOriginal;
			m.restTouchLabel = restTouchLabel;
			m.analyticsPageView = pageView;
			m.backButtons = new List<TouchMessage> { menuBack };
			m.stageNumberText = stageNumberText;
			m.continueWindow = continueWindow;
			m.restContinueLabel = restContinueLabel;
			m.continueTicketBuyButton = continueTicketBuyButton;
			m.restLifeLabel = restLifeLabel;
			m.lifeBuyButton = lifeBuyButton;
			// blockBase is the Block on BlockBase, whose parent is Board. The hammer particle
			// therefore becomes a child of Board beside the other board particles.
			m.hammerParticle = Kit.Child<ParticleSystem>(blockManager.blockBase.transform.parent.gameObject, "HammerParticle");
			m.hammerIcon = hammerIcon;
			m.restHammerText = restHammerText;
			m.rainbowButton = rainbowButton;
			m.rainbowSprite = rainbowSprite;
			m.restRainbowText = restRainbowText;
			m.starBase = starBase;
			m.starWaku = starWaku;
			// Only the HUD's diamond counter is in this list.
			m.shopDiamondList = new List<UILabel> { shopDiamond };
			m.diamondShopWindow = diamondShopWindow;
			m.itemGetWindow = itemGetWindow;
			// These back-references can only be set once the component exists, which is why they
			// come last.
			talkEvent.stageModeManager = m;
			tutorial.stageModeManager = m;
		}

		/// <summary>
		/// One mission icon (inactive until its counter is above 0) with its "Sprite" and "Label" children.
		/// </summary>
		private static GameObject MissionIcon(GameObject parent, string name, string spriteName, out UILabel label)
		{
			GameObject icon = Kit.Obj(name, parent);
			Kit.Sprite(icon, "Sprite", spriteName);
			label = Kit.Label(icon, "Label", "", 0, -30);
			// The icon starts hidden, and its Sprite and Label children hide with it.
			icon.SetActive(false);
			return icon;
		}

		/// <summary>
		/// A BuyDiamondButton of the item on go, opening the given buy window.
		/// </summary>
		private static BuyDiamondButton ItemButton(GameObject go, BuyDiamondButton.ItemType type, BuyDiamondWindow window, bool onClick)
		{
			BuyDiamondButton b = go.AddComponent<BuyDiamondButton>();
			b.itemType = type;
			b.buyDiamondWindow = window;
			// The flag is stored as given. In this file it is false for the hammer and rainbow
			// icons and true for the life and continue-ticket shops.
			b.onClickFlag = onClick;
			return b;
		}

		/// <summary>
		/// A window buying an item with diamonds: its OK button carries the BuyDiamondWindow; "+" opens the diamond
		/// shop; closing it resumes the board when resume is set.
		/// </summary>
		private static BuyDiamondWindow ItemBuyWindow(GameObject root, string name, GameObject manager, GameObject resume)
		{
			MessageWindow window = Kit.Window(root, name);
			GameObject go = window.gameObject;
			// The OK button at (-100, -150) mirrors the Cancel button at (100, -150). The
			// BuyDiamondWindow component lives on this OK object and reaches the window through
			// its window field.
			GameObject ok = Kit.Obj(name + "OKButton", go, -100, -150);
			ok.AddComponent<BoxCollider>();
			Kit.Label(ok, "Label", "OK");
			BuyDiamondWindow buy = ok.AddComponent<BuyDiamondWindow>();
			buy.window = window;
			buy.title = Kit.Label(go, "Title", "", 0, 150);
			buy.itemSprite = Kit.Sprite(go, "ItemSprite", "", 0, 80);
			buy.text = Kit.Label(go, "ItemText", "", 0, 20);
			buy.text2 = Kit.Label(go, "AskText", "", 0, -20);
			buy.diamondText = Kit.Label(go, "PriceText", "", 0, -60);
			// The "+" sits beside the price label at (150, -60) and always targets the manager,
			// whatever resume is.
			buy.plusButton = Kit.Button(go, name + "PlusButton", manager, "OpenDiamondShopWindow", "", null, 150, -60).gameObject;
			// Cancel only closes the window. When resume is set, the board's StopFinish then
			// follows through the close-finish list added below.
			Kit.Label(Kit.Button(go, name + "CancelButton", go, "Close", "", null, 100, -150).gameObject, "Label", "Cancel");
			// With resume null, as for the ticket window, closing leaves the board as it was.
			if (resume != null)
			{
				window.closeFinishMethodList.Add(new CallMethod(resume, "StopFinish", ""));
			}
			return buy;
		}

		/// <summary>
		/// The diamond shop: six packs bought with real money through the billing plugin, their price labels
		/// (DiamondShop) and a close button.
		/// </summary>
		private static MessageWindow DiamondShopWindow(GameObject root, GameObject manager)
		{
			MessageWindow shop = Kit.Window(root, "DiamondShopWindow");
			GameObject go = shop.gameObject;
			// The shop gets 1 and its confirm window gets 2 from Kit.InFront, so of the two the
			// confirm window has the larger value.
			Kit.InFront(go, 1);
			MessageWindow confirm = Kit.Window(root, "DiamondBuyWindow");
			Kit.InFront(confirm.gameObject, 2);
			GameObject buyObj = Kit.Obj("DiamondBuyOKButton", confirm.gameObject, -100, -150);
			buyObj.AddComponent<BoxCollider>();
			// The BuyWindow sits on the confirm window's OK object and is shared by every pack
			// button that the loop below creates.
			BuyWindow buyWindow = buyObj.AddComponent<BuyWindow>();
			buyWindow.window = confirm;
			buyWindow.title = Kit.Label(confirm.gameObject, "Title", "", 0, 150);
			buyWindow.itemSprite = Kit.Sprite(confirm.gameObject, "ItemSprite", "", 0, 80);
			buyWindow.text = Kit.Label(confirm.gameObject, "ItemText", "", 0, 20);
			buyWindow.text2 = Kit.Label(confirm.gameObject, "AskText", "", 0, -20);
			Kit.Label(Kit.Button(confirm.gameObject, "DiamondBuyCancelButton", confirm.gameObject, "Close", "", null, 100, -150).gameObject, "Label", "Cancel");
			DiamondShop prices = go.AddComponent<DiamondShop>();
			UILabel[] labels = new UILabel[DiamondPacks.Length];
			for (int i = 0; i < DiamondPacks.Length; i++)
			{
				// The packs are stacked 70 units apart from y = 200, so six packs land at 200,
				// 130, 60, -10, -80 and -150, above the close button at -250.
				GameObject pack = Kit.Obj("DiamondPack" + (i + 1), go, 0, 200 - 70 * i);
				pack.AddComponent<BoxCollider>();
				DiamondPackButton(pack, buyWindow, i, "diamond");
				// The name label is "x" followed by the pack's entry, while the price label starts
				// empty and is filled through DiamondShop.
				Kit.Label(pack, "Name", "x" + DiamondPacks[i], -100, 0);
				labels[i] = Kit.Label(pack, "Price", "", 100, 0);
			}
			// Exactly six labels are handed over. DiamondPacks must have at least six entries or
			// these lines throw, and any labels beyond the sixth are not given to DiamondShop.
			prices.velue1 = labels[0];
			prices.velue2 = labels[1];
			prices.velue3 = labels[2];
			prices.velue4 = labels[3];
			prices.velue5 = labels[4];
			prices.velue6 = labels[5];
			Kit.Label(Kit.Button(go, "DiamondShopCloseButton", go, "Close", "", null, 0, -250).gameObject, "Label", "Close");
			return shop;
		}

		/// <summary>
		/// The GameManager fields every board scene wires.
		/// </summary>
		private static void WireGameManager(GameManager m, BoardParts parts)
		{
			// This copies nine of the twelve BoardParts fields. The root, the camera and
			// resultInner are used only by the scene builder.
			m.blockManager = parts.blockManager;
			m.resultWindow = parts.resultWindow;
			m.resultLogo = parts.resultLogo;
			m.clearLogo = parts.clearLogo;
			m.gameOverLogo = parts.gameOverLogo;
			m.menuWindow = parts.menuWindow;
			m.timeGauge = parts.timeGauge;
			m.score = parts.score;
			m.effect = parts.effect;
		}

		/// <summary>
		/// The board and what plays around it, shared by the stage and the endless scene. The game manager's object
		/// is made by the caller (buttons send to it); its component is added after these, so the windows have
		/// woken before the manager initialises them. addTimeProbability: 1 in n refills is an add-time block (0: none).
		/// </summary>
		private static BoardParts BuildBoard(GameObject manager, int addTimeProbability)
		{
			BoardParts parts = new BoardParts();
			GameObject root = Kit.Root();
			parts.root = root;
			// The first Camera under the root is taken as the board camera and tagged MainCamera.
			// BlockManager and the ad button both use it.
			parts.camera = root.GetComponentInChildren<Camera>();
			parts.camera.gameObject.tag = "MainCamera";
			// The caller's manager object is moved under this root so that it belongs to the same
			// hierarchy as the board.
			manager.transform.parent = root.transform;
			// This runs first so the pooled effect prefabs exist before BlockEffectManager is
			// added below.
			RegisterEffectTemplates();

			// Depth -10 keeps the background behind the block layers, which use depths -2 to 1.
			Kit.Sprite(root, "StageBackground", "bg_stage", 0, 0).depth = -10;
			GameObject dog = Kit.Obj("Dog", root, 250, 330);
			Dog dogComponent = dog.AddComponent<Dog>();
			dogComponent.animationLayer = Kit.Obj("AnimationLayer", dog);
			dogComponent.sprite = Kit.Sprite(dogComponent.animationLayer, "Sprite", "dog_1");

			// the board: the template block and the grid made from it
			GameObject board = Kit.Obj("Board", root, 0, -100);
			GameObject bmObj = Kit.Obj("BlockManager", root);
			BlockManager bm = bmObj.AddComponent<BlockManager>();
			parts.blockManager = bm;
			bm.eyeCamera = parts.camera;
			// The board is a 9 by 9 grid with 64-unit spacing. The template block's local x of
			// -256 plus 8 steps of 64 reaches 256, so the grid is centred on Board horizontally.
			bm.blockTotalX = 9;
			bm.blockTotalY = 9;
			bm.blockOffsetX = 64;
			bm.blockOffsetY = 64;
			bm.blockCreateHeight = 180;
			bm.blockReleaseCount = 3;
			// There are five colours, matching the five particle materials made below.
			bm.blockColorTotal = 5;
			bm.addTimeBlockProbability = addTimeProbability;
			bm.particleMaterials = new List<Material>();
			for (int i = 0; i < 5; i++)
			{
				// Each material is a bare Material carrying only its name.
				bm.particleMaterials.Add(NamedMaterial("particle_" + (i + 1)));
			}
			bm.sameColorReleaseParticeMaterial = NamedMaterial("particle_rainbow");
			bm.plateExplosionMaterial = NamedMaterial("explosion_plate");
			bm.hinderExplosionMaterial = NamedMaterial("explosion_hinder");
			bm.hinder2ExplosionMaterial = NamedMaterial("explosion_hinder2");
			bm.lockExplosionMaterial = NamedMaterial("explosion_lock");
			bm.boxExplosionMaterial = NamedMaterial("explosion_box");
			bm.autoMoveBlockExplosionMaterial = NamedMaterial("explosion_enemy");
			bm.slowBlockExplosionMaterial = NamedMaterial("explosion_slow");
			bm.autoColorChangeBlockExplosionMaterial = NamedMaterial("explosion_color");
			bm.autoLongSwapBlockExplosionMaterial = NamedMaterial("explosion_enemy2");

			// The template is the top-left cell of the grid, 256 units left of and above the Board
			// origin.
			GameObject baseObj = Kit.Obj("BlockBase", board, -256, 256);
			Block block = baseObj.AddComponent<Block>();
			block.blockManager = bm;
			block.background = Kit.Obj("Background", baseObj);
			// The layers run from the background at -2, to the plate at -1, the block sprite at
			// the depth Kit.Sprite gives it, and the hide sprite at 1.
			Kit.Sprite(block.background, "Background", "bg_block").depth = -2;
			block.plateSprite = Kit.Sprite(baseObj, "PlateSprite", "block_6_1");
			block.plateSprite.depth = -1;
			block.sprite = Kit.Sprite(baseObj, "Sprite", "block_1_1");
			block.hideSprite = Kit.Sprite(baseObj, "HideSprite", "");
			block.hideSprite.depth = 1;
			block.life = Kit.Obj("Life", baseObj, 0, -24);
			block.lifeValue = Kit.Obj("LifeValue", block.life);
			Kit.Sprite(block.lifeValue, "Bar", "life_bar");
			block.particle = Kit.Child<ParticleSystem>(baseObj, "Particle");
			block.bonusParticle = Kit.Child<ParticleSystem>(baseObj, "BonusParticle");
			// Only the bonus particle is set to loop. The plain, big and plate particles keep
			// their default setting.
			block.bonusParticle.loop = true;
			block.bigParticle = Kit.Child<ParticleSystem>(baseObj, "BigParticle");
			block.plateExplosion = Kit.Child<ParticleSystem>(baseObj, "PlateExplosion");
			bm.blockBase = block;

			bm.hintMark = Kit.Sprite(board, "HintMark", "hint");
			bm.hintMark.gameObject.SetActive(false);
			// The swap gauge shares y = 215 with the time gauge made below.
			bm.swapTimeGauge = Kit.Obj("SwapTimeGauge", root, 0, 215);
			bm.swapTimeGaugeSprite = Kit.Sprite(bm.swapTimeGauge, "Gauge", "gauge_swap");
			bm.freeSwapParticle = Kit.Child<ParticleSystem>(board, "FreeSwapParticle");
			bm.freeSwapParticle.loop = true;
			bm.slowParticle = Kit.Child<ParticleSystem>(board, "SlowParticle");
			bm.slowParticle.loop = true;
			bm.slowUI = Kit.Obj("SlowUI", root, 0, 160);
			bm.slowTimeLogo = Kit.Sprite(bm.slowUI, "SlowLogo", "logo_slow");
			bm.slowGauge = Kit.Obj("SlowGauge", bm.slowUI, 0, -40);
			Kit.Sprite(bm.slowGauge, "Gauge", "gauge_slow");
			bm.Moves5Left = Kit.Obj("Moves5Left", root, 0, 0);
			Kit.Label(bm.Moves5Left, "Label", "5 Moves Left");
			// The banner grows from half size to full in 0.5 s. It is disabled here until the
			// notice is shown.
			TweenScale movesScale = bm.Moves5Left.AddComponent<TweenScale>();
			movesScale.from = Vector3.one * 0.5f;
			movesScale.to = Vector3.one;
			movesScale.duration = 0.5f;
			movesScale.enabled = false;
			TweenAlpha movesAlpha = bm.Moves5Left.AddComponent<TweenAlpha>();
			movesAlpha.from = 1f;
			movesAlpha.to = 0f;
			movesAlpha.duration = 2f;
			// When the 2-second fade ends, the tween calls FinishMoves5Left on the BlockManager's
			// object. Both tweens start disabled and the banner starts inactive.
			movesAlpha.eventReceiver = bmObj;
			movesAlpha.callWhenFinished = "FinishMoves5Left";
			movesAlpha.enabled = false;
			bm.Moves5Left.SetActive(false);
			GameObject bossGauge = Kit.Obj("BossGauge", root, -40, 270);
			BossGauge gauge = bossGauge.AddComponent<BossGauge>();
			gauge.face = Kit.Sprite(bossGauge, "Face", "", -40, 0);
			gauge.gauge = Kit.Sprite(bossGauge, "Gauge", "gauge_boss", 10, 0);
			// BlockManager keeps this gauge as bossGaugeOriginal.
			bm.bossGaugeOriginal = gauge;

			// effect templates on the board manager (pooled by BlockEffectManager)
			GameObject effects = Kit.Obj("Effects", board);
			// Each template has a ParticleSystem, a sprite and its effect component, all made by
			// EffectTemplate under Effects.
			bm.lineXReleaseEffect = EffectTemplate<LineReleaseEffect>(effects, "LineXReleaseEffect", "effect_line_x");
			bm.lineYReleaseEffect = EffectTemplate<LineReleaseEffect>(effects, "LineYReleaseEffect", "effect_line_y");
			bm.nineReleaseEffect = EffectTemplate<NineReleaseEffect>(effects, "NineReleaseEffect", "effect_bomb");
			bm.rainbowBlockEffect = EffectTemplate<RainbowBlockEffect>(effects, "RainbowBlockEffect", "effect_rainbow");
			bm.damageEffect = EffectTemplate<DamageEffect>(effects, "DamageEffect", "effect_damage");
			bm.releaseSound = Kit.Child<AudioSource>(bmObj, "ReleaseSound");
			bm.fallFinishSound = Kit.Child<AudioSource>(bmObj, "FallFinishSound");
			GameObject effectManager = Kit.Obj("BlockEffectManager", board);
			// The effect pool is linked only to this BlockManager.
			effectManager.AddComponent<BlockEffectManager>().blockManager = bm;

			// time gauge (stopped by the game managers: the "+N" label still shows bonuses), score, combo effect
			GameObject timeObj = Kit.Obj("TimeGauge", root, 0, 215);
			TimeGauge timeGauge = timeObj.AddComponent<TimeGauge>();
			timeGauge.timeGaugePrefab = Kit.Obj("Gauge", timeObj);
			Kit.Sprite(timeGauge.timeGaugePrefab, "Bar", "gauge_time");
			timeGauge.restTimeLabel = Kit.Label(timeObj, "RestTime", "", 260, 0);
			timeGauge.addTimeLabel = Kit.Label(timeObj, "AddTime", "", 200, 30);
			// maxTime is 100 and speed is 1.
			timeGauge.maxTime = 100;
			timeGauge.speed = 1;
			bm.timeGauge = timeGauge;
			// The template block receives the same TimeGauge as BlockManager. Unity keeps
			// references to objects outside a copied hierarchy, so blocks copied from the template
			// keep this gauge.
			block.timeGauge = timeGauge;
			parts.timeGauge = timeGauge;

			Score score = Kit.Obj("Score", root, 200, 440).AddComponent<Score>();
			Kit.Label(score.gameObject, "ScoreTitle", "Score", -70, 0);
			// The score label starts as "0", and the same Score is handed to ResultWindow below.
			score.numberLabel = Kit.Label(score.gameObject, "Number", "0");
			parts.score = score;

			GameObject effectObj = Kit.Obj("ComboEffect", root, 0, 0);
			Effect effect = effectObj.AddComponent<Effect>();
			effect.sprite = Kit.Sprite(effectObj, "Sprite", "");
			// The combo sprite starts transparent. The disabled TweenColor fades it from opaque
			// white to transparent over 1 s once it is enabled.
			effect.sprite.alpha = 0;
			effect.color = effect.sprite.gameObject.AddComponent<TweenColor>();
			effect.color.from = new Color(1, 1, 1, 1);
			effect.color.to = new Color(1, 1, 1, 0);
			effect.color.duration = 1f;
			effect.color.enabled = false;
			// The combo thresholds rise from 9 to 100 and each names a logo sprite. Keep them in
			// ascending order when adding a level.
			effect.effectLevel = new List<Effect.EffectLevel>
			{
				new Effect.EffectLevel { combo = 9, spriteName = "logo_good" },
				new Effect.EffectLevel { combo = 30, spriteName = "logo_great" },
				new Effect.EffectLevel { combo = 60, spriteName = "logo_excellent" },
				new Effect.EffectLevel { combo = 100, spriteName = "logo_fantastic" },
			};
			parts.effect = effect;

			// the result window: logos, the window with the score, and the filter behind
			GameObject filter = Kit.Obj("ResultFilter", root);
			// The filter is a black sprite at half alpha. The result window receives the filter's
			// GameObject as Filter.
			Kit.Sprite(filter, "Black", "black").alpha = 0.5f;
			GameObject resultObj = Kit.Obj("ResultWindow", root, 0, 0);
			ResultWindow resultWindow = resultObj.AddComponent<ResultWindow>();
			resultWindow.Filter = filter;
			resultWindow.score = score;
			parts.resultLogo = Kit.Sprite(resultObj, "ResultLogo", "", 0, 300);
			parts.clearLogo = Kit.Sprite(resultObj, "ClearLogo", "logo_clear", 0, 300);
			parts.gameOverLogo = Kit.Sprite(resultObj, "GameOverLogo", "logo_gameover", 0, 300);
			resultWindow.resultLogo = parts.resultLogo;
			GameObject inner = Kit.Obj("ResultInner", resultObj);
			// The inner window opens and closes in 0.3 s, the same time the menu window uses.
			Window window = inner.AddComponent<Window>();
			window.openCloseTime = 0.3f;
			resultWindow.window = window;
			Kit.Label(inner, "ScoreTitle", "Score", -80, 0);
			resultWindow.scoreLabel = Kit.Label(inner, "ResultScore", "", 40, 0);
			// six icon ad slots; the ad list (id 13) chooses the network of each
			resultWindow.asterTargets = new List<AsterTarget>();
			resultWindow.directTapTargets = new List<DirectTapIconTarget>();
			resultWindow.nendAdIconTarget = new List<NendAdIconTarget>();
			AdIconSlots(resultObj, -330, resultWindow.asterTargets, resultWindow.directTapTargets, resultWindow.nendAdIconTarget);
			parts.resultWindow = resultWindow;
			parts.resultInner = window;

			// the menu window (Escape or the menu button)
			GameObject menuObj = Kit.Obj("MenuWindow", root, 0, 0);
			Window menuWindow = menuObj.AddComponent<Window>();
			// The menu starts as an empty Window with only its title. BuildStage adds its buttons.
			menuWindow.openCloseTime = 0.3f;
			Kit.Label(menuObj, "Title", "Menu", 0, 160);
			parts.menuWindow = menuWindow;
			return parts;
		}

		private static Material NamedMaterial(string name)
		{
			// The material carries only a name. No shader or texture is set here.
			Material material = new Material();
			material.name = name;
			return material;
		}

		/// <summary>
		/// The parent may be null, as RegisterEffectTemplates passes it. The effect component is
		/// added last, after its ParticleSystem and sprite exist, so they are already present when
		/// Unity runs its Awake during AddComponent.
		/// </summary>
		private static T EffectTemplate<T>(GameObject parent, string name, string spriteName) where T : Component
		{
			GameObject go = Kit.Obj(name, parent);
			go.AddComponent<ParticleSystem>();
			Kit.Sprite(go, "Sprite", spriteName);
			return go.AddComponent<T>();
		}

		/// <summary>
		/// The effect prefabs that BlockEffectManager finds with FindObjectsOfTypeIncludingAssets: made once, kept
		/// as assets across scene loads.
		/// </summary>
		private static void RegisterEffectTemplates()
		{
			// Each template is made only when no object of its type exists, including assets.
			// After the first build registers them, later scene loads find them and make no
			// copies.
			if (Object.FindObjectsOfTypeIncludingAssets(typeof(ReleaseEffect)).Length == 0)
			{
				EngineHost.RegisterAsset(EffectTemplate<ReleaseEffect>(null, "ReleaseEffect", "effect_release").gameObject);
			}
			if (Object.FindObjectsOfTypeIncludingAssets(typeof(TypeChangeEffect)).Length == 0)
			{
				EngineHost.RegisterAsset(EffectTemplate<TypeChangeEffect>(null, "TypeChangeEffect", "effect_change").gameObject);
			}
			if (Object.FindObjectsOfTypeIncludingAssets(typeof(EnemyExplosion)).Length == 0)
			{
				EngineHost.RegisterAsset(EffectTemplate<EnemyExplosion>(null, "EnemyExplosion", "effect_enemy").gameObject);
			}
		}
	}
}
