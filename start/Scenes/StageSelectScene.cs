// The stage map scene "StageSelect000", built as the scene file would hold it: StageSelectManager with its stage
// icon templates, header (diamonds, stars, life timer, back/world/shop/ranking/setting/gift buttons), the ready
// window (heart, play, play lock, pre-stage items, treasure), the shop, item-shop (BuyDiamondWindow), diamond-shop
// (BuyWindow, DiamondShop), unlock and play-lock windows, the login bonus, the mascot Dog, the event window with
// the weekday and event buttons, the gift window with its GiftIndex row template, the settings and the name input.
using System.Collections.Generic;
using ObveZa.Android.Ad;
using ObveZa.Android.Analytics;
using UnityEngine;

namespace Start
{
	public static partial class Scenes
	{
		[Scene("StageSelect000")]
		private static void BuildStageSelect()
		{
			GameObject root = Kit.Root();
			root.transform.FindChild("Camera").gameObject.tag = "MainCamera";
			GameObject managerObject = Kit.Obj("StageSelectManager", root);
			StageSelectManager m = managerObject.AddComponent<StageSelectManager>();
			AnalyticsPageView pageView = managerObject.AddComponent<AnalyticsPageView>();
			pageView.page = "StageSelect";
			pageView.start = true;

			m.background = Kit.Sprite(root, "Background", "bg_3");
			m.animeFilter = Kit.Obj("AnimeFilter", root);
			m.animeFilter.AddComponent<BoxCollider>();
			// While worlds switch it covers the whole screen in front of everything
			m.animeFilter.transform.localScale = new Vector3(640, 960, 1);
			Kit.InFront(m.animeFilter, 10);
			m.animeFilter.SetActive(false);

			// The stage map: a dragged camera over rows of icons cloned from ten templates. The map and its camera lie
			// apart from the UI (as their own layer keeps them), so a tap through one camera meets only its colliders.
			GameObject cameraObject = Kit.Obj("StageIconCamera", root, 2000, 0);
			Camera stageIconCamera = cameraObject.AddComponent<Camera>();
			Kit.ShownBy(cameraObject, stageIconCamera);
			m.dragCamera = cameraObject.AddComponent<UIDraggableCamera>();
			GameObject map = Kit.Obj("Map", root, 2000, 0);
			// The drag area lies behind the icons, so it takes only the taps that miss them
			m.cameraDragCollider = Kit.Child<UIDragCamera>(map, "CameraDragCollider");
			m.cameraDragCollider.draggableCamera = m.dragCamera;
			m.cameraDragCollider.gameObject.AddComponent<BoxCollider>();
			m.cameraDragCollider.transform.localScale = new Vector3(640, 960, 1);
			m.cameraDragCollider.transform.localPosition = new Vector3(0, 0, 10);
			Kit.ShownBy(map, stageIconCamera);
			m.copyOffsetY = 200;
			m.stageIcons = new List<StageIcon>();
			m.stageIconsAll = new List<StageIcon>();
			for (int j = 0; j < 10; j++)
			{
				// Two rows of five, snaking: left to right, then right to left one row up
				float x = j < 5 ? -200 + j * 100 : 200 - (j - 5) * 100;
				m.stageIcons.Add(StageSelectIcon(map, "StageIconTemplate" + j, x, j < 5 ? -300 : -200));
			}
			m.stageParticle = Kit.Child<ParticleSystem>(map, "StageParticle");
			Dog dog = Kit.Child<Dog>(map, "Dog");
			dog.animationLayer = Kit.Obj("AnimationLayer", dog.gameObject);
			dog.sprite = Kit.Sprite(dog.animationLayer, "Sprite", "frame_6_9");
			dog.stageIconCamera = stageIconCamera;

			// Header
			GameObject header = Kit.Obj("Header", root, 0, 420);
			m.shopLifeText = new List<UILabel>();
			m.shopHammerText = new List<UILabel>();
			m.shopContinueText = new List<UILabel>();
			m.shopRainbowText = new List<UILabel>();
			m.shopLifeLimitPlusText = new List<UILabel>();
			m.shopSlowText = new List<UILabel>();
			m.shopBombText = new List<UILabel>();
			m.shopCrossText = new List<UILabel>();
			m.diamondNum = Kit.Label(header, "DiamondNum", "", 220, 0);
			m.stageStarNum = Kit.Label(header, "StageStarNum", "", 100, 0);
			m.timerLabel = Kit.Label(header, "TimerLabel", "", -100, 0);
			m.shopLifeText.Add(Kit.Label(header, "LifePlusText", "", -160, 0));
			m.shopLifeLimitPlusText.Add(Kit.Label(header, "LifeLimitText", "", -220, 0));
			m.backButton = Kit.Button(header, "BackButton", null, null, "", "ModeSelect", -270, -840).gameObject.AddComponent<UISprite>();
			m.backButton.spriteName = "button_back";
			TouchMessage ranking = Kit.Button(header, "RankingButton", managerObject, "SetRankingToStage", "", "Ranking", 270, -840);
			ranking.gameObject.AddComponent<UISprite>().spriteName = "button_ranking";
			Kit.Button(header, "ShopButton", managerObject, "OpenShopWindow", "", null, -160, -60);
			Kit.Button(header, "DiamondShopButton", managerObject, "OpenDiamondShopWindow", "", null, 280, -60);
			m.nextWorldButton = StageSelectSceneButton(header, "NextWorldButton", managerObject, "SetNextWorld", 270, -760, "arrow_up");
			m.prevWorldButton = StageSelectSceneButton(header, "PrevWorldButton", managerObject, "SetPrevWorld", 270, -680, "arrow_down");
			GameObject difficult = Kit.Obj("DifficultWorld", header, -270, -680);
			BreathMove breath = difficult.AddComponent<BreathMove>();
			breath.sclMoveRadius = new Vector3(0.05f, 0.05f, 0);
			breath.sclMoveSpeed = new Vector3(3, 3, 0);
			m.difficultWorldButton = StageSelectSceneButton(difficult, "DifficultWorldButton", managerObject, "SetDifficultWorld", 0, 0, "stage_icon_2");
			Kit.Sprite(difficult, "Unlock", "frame_6_lock").gameObject.SetActive(false);

			// The ready window with its pre-stage items; windows opened from it are built after it
			BuyDiamondWindow buyDiamond = StageSelectBuyDiamondWindow(root, managerObject);
			m.readyWindow = Kit.Window(root, "ReadyWindow");
			GameObject ready = m.readyWindow.gameObject;
			m.heart = Kit.Child<Heart>(ready, "Heart", -150, 200);
			m.heart.gameObject.AddComponent<UISprite>().spriteName = "life";
			TouchMessage play = Kit.Button(ready, "PlayButton", managerObject, "Play", "", null, 0, -200);
			UISprite playSprite = play.gameObject.AddComponent<UISprite>();
			playSprite.spriteName = "button_play";
			BreathMoveColor playColor = play.gameObject.AddComponent<BreathMoveColor>();
			playColor.uiSpriteTarget = playSprite;
			playColor.aimColor = new Color(1f, 1f, 0.6f, 1f);
			playColor.speed = 0.5f;
			AnalyticsButton playAnalytics = play.gameObject.AddComponent<AnalyticsButton>();
			playAnalytics.category = "StageSelect";
			playAnalytics.label = "StageSelect_Play";
			Kit.Button(ready, "ReadyCloseButton", ready, "Close", "", null, 250, 300);
			GameObject panel = Kit.Child<UIPanel>(ready, "Panel", 0, 0).gameObject;
			GameObject items = Kit.Child<UIPanel>(panel, "DraggablePanel").gameObject;
			StageSelectItemBlock(items, "RainbowBlock", "SameColorRelease", BuyDiamondButton.ItemType.Rainbow, "block_19_1", -225, managerObject, buyDiamond);
			StageSelectItemBlock(items, "SlowBlock", "Slow", BuyDiamondButton.ItemType.Slow, "block_21_1", -75, managerObject, buyDiamond);
			StageSelectItemBlock(items, "BombBlock", "Bomb", BuyDiamondButton.ItemType.Bomb, "block_16_1", 75, managerObject, buyDiamond);
			StageSelectItemBlock(items, "CrossBlock", "CrossRelease", BuyDiamondButton.ItemType.Cross, "block_14_1", 225, managerObject, buyDiamond);
			m.treasureWindow = Kit.Obj("TreasureWindow", ready, 0, 100);
			m.treasureSprite = Kit.Sprite(m.treasureWindow, "TreasureSprite", "frame_6_5", -64, 0);
			m.treasureItem = Kit.Sprite(m.treasureWindow, "TreasureItem", "diamond_3", 32, 0);
			m.treasureNum = Kit.Label(m.treasureWindow, "TreasureNum", "x1", 96, 0);
			m.treasureWindow.SetActive(false);
			m.directTapIconTarget = Kit.Child<DirectTapIconTarget>(ready, "DirectTapIconTarget", 0, -320);
			m.directTapIconTarget.transform.localScale = new Vector3(80, 80, 1);
			m.nendAdIconTarget = Kit.Child<NendAdIconTarget>(ready, "NendAdIconTarget", 0, -320);
			m.nendAdIconTarget.transform.localScale = new Vector3(80, 80, 1);

			// The play lock in front of the play button takes its taps; one shows the lock window (in front of the ready
			// window) with the ways to lift it
			m.playLockWindow = Kit.Window(root, "PlayLockWindow");
			m.playLock = Kit.Button(ready, "PlayLock", m.playLockWindow.gameObject, "Open", "", null, 0, -200).gameObject;
			m.playLock.AddComponent<UISprite>().spriteName = "frame_6_lock";
			Kit.InFront(m.playLock, 1);
			Kit.InFront(m.playLockWindow.gameObject, 1);
			m.playLock.SetActive(false);
			StageSelectBuyDiamondButton(m.playLockWindow.gameObject, "UnlockByCarrotButton", BuyDiamondButton.ItemType.StagePlayUnlock, buyDiamond, 0, -250);
			Kit.Button(m.playLockWindow.gameObject, "PlayLockCloseButton", m.playLockWindow.gameObject, "Close", "", null, 250, 300);

			// Lives: the header's buy button and the item shop
			m.lifePointBuyButton = StageSelectBuyDiamondButton(header, "LifeBuyButton", BuyDiamondButton.ItemType.LifeUp, buyDiamond, -40, 0);
			m.shopWindow = Kit.Window(root, "ShopWindow");
			GameObject shop = m.shopWindow.gameObject;
			m.shopLifeText.Add(StageSelectShopItem(shop, "ShopLife", BuyDiamondButton.ItemType.LifeUp, buyDiamond, 0));
			m.shopContinueText.Add(StageSelectShopItem(shop, "ShopContinue", BuyDiamondButton.ItemType.ContinueTicket, buyDiamond, 1));
			m.shopHammerText.Add(StageSelectShopItem(shop, "ShopHammer", BuyDiamondButton.ItemType.Hammer, buyDiamond, 2));
			m.shopRainbowText.Add(StageSelectShopItem(shop, "ShopRainbow", BuyDiamondButton.ItemType.Rainbow, buyDiamond, 3));
			m.shopLifeLimitPlusText.Add(StageSelectShopItem(shop, "ShopLifeLimit", BuyDiamondButton.ItemType.LifeLimitPlus, buyDiamond, 4));
			m.shopSlowText.Add(StageSelectShopItem(shop, "ShopSlow", BuyDiamondButton.ItemType.Slow, buyDiamond, 5));
			m.shopBombText.Add(StageSelectShopItem(shop, "ShopBomb", BuyDiamondButton.ItemType.Bomb, buyDiamond, 6));
			m.shopCrossText.Add(StageSelectShopItem(shop, "ShopCross", BuyDiamondButton.ItemType.Cross, buyDiamond, 7));
			Kit.Button(shop, "ShopCloseButton", shop, "Close", "", null, 250, 380);
			m.diamondShopWindow = StageSelectDiamondShop(root);

			// The window announcing an item or the special stage unlocked; its tweens play when it has opened
			m.unlockWindow = Kit.Window(root, "UnlockWindow");
			GameObject unlock = m.unlockWindow.gameObject;
			unlock.AddComponent<TweenManager>();
			UISprite unlockSprite = Kit.Sprite(unlock, "UnlockItemSprite", "", 0, 100);
			unlockSprite.gameObject.AddComponent<TweenManager>();
			TweenScale pop = unlockSprite.gameObject.AddComponent<TweenScale>();
			pop.from = new Vector3(0.1f, 0.1f, 1);
			pop.to = Vector3.one;
			pop.duration = 0.5f;
			pop.enabled = false;
			Kit.Label(unlock, "UnlockItemName", "", 0, 0);
			Kit.Label(unlock, "UnlockPowerText", "", 0, -80);
			m.unlockWindow.openFinishMethodList.Add(new CallMethod(unlock, "OnActiveTweenAll", ""));
			Kit.Button(unlock, "UnlockCloseButton", unlock, "Close", "", null, 0, -250);

			m.loginBonusWindow = BuildLoginBonus(root);
			StageSelectEventWindow(root, managerObject);
			StageSelectGift(root, header);
			StageSelectSetting(root, header);
			StageSelectNameInput(root);
		}

		private static GameObject StageSelectSceneButton(GameObject parent, string name, GameObject manager, string method, float x, float y, string spriteName)
		{
			TouchMessage button = Kit.Button(parent, name, manager, method, "", null, x, y);
			button.nextSceneSame = true;
			button.gameObject.AddComponent<UISprite>().spriteName = spriteName;
			return button.gameObject;
		}

		/// <summary>
		/// A stage icon template: a lock shown for stages not reached, the icon, the number and three stars.
		/// </summary>
		private static StageIcon StageSelectIcon(GameObject map, string name, float x, float y)
		{
			StageIcon icon = Kit.Child<StageIcon>(map, name, x, y);
			icon.gameObject.AddComponent<BoxCollider>();
			icon.sprite = Kit.Sprite(icon.gameObject, "Icon", "stage_icon");
			icon.lockIcon = Kit.Sprite(icon.gameObject, "Lock", "frame_6_1");
			icon.numberLabel = Kit.Label(icon.gameObject, "Number");
			for (int i = 0; i < 3; i++)
			{
				icon.starSprites.Add(Kit.Sprite(icon.gameObject, "Star" + (i + 1), "star", -20 + i * 20, -30));
			}
			return icon;
		}

		/// <summary>
		/// A pre-stage item of the ready window: a tap toggles it for the next stage (UseItem), or opens the item
		/// shop's window through its BuyDiamondButton when none is left.
		/// </summary>
		private static void StageSelectItemBlock(GameObject parent, string name, string itemName, BuyDiamondButton.ItemType type, string spriteName, float x, GameObject manager, BuyDiamondWindow buyDiamond)
		{
			TouchMessage touch = Kit.Button(parent, name, manager, "UseItem", itemName, null, x, -60);
			BuyDiamondButton button = touch.gameObject.AddComponent<BuyDiamondButton>();
			button.itemType = type;
			button.onClickFlag = false;
			button.buyDiamondWindow = buyDiamond;
			Kit.Label(touch.gameObject, "Title", "", 0, -50);
			Kit.Sprite(touch.gameObject, "Sprite", spriteName);
			Kit.Sprite(touch.gameObject, "Lock", "frame_6_lock");
			Kit.Sprite(touch.gameObject, "Check", "check", 30, 30).gameObject.SetActive(false);
		}

		private static BuyDiamondButton StageSelectBuyDiamondButton(GameObject parent, string name, BuyDiamondButton.ItemType type, BuyDiamondWindow buyDiamond, float x, float y)
		{
			GameObject go = Kit.Obj(name, parent, x, y);
			go.AddComponent<BoxCollider>();
			BuyDiamondButton button = go.AddComponent<BuyDiamondButton>();
			button.itemType = type;
			button.buyDiamondWindow = buyDiamond;
			go.AddComponent<UISprite>().spriteName = BuyDiamondButton.itemSpriteName[(int)type];
			return button;
		}

		/// <summary>
		/// A row of the item shop: the item's buy button and its stock label.
		/// </summary>
		private static UILabel StageSelectShopItem(GameObject shop, string name, BuyDiamondButton.ItemType type, BuyDiamondWindow buyDiamond, int row)
		{
			StageSelectBuyDiamondButton(shop, name + "Button", type, buyDiamond, -100, 300 - row * 80);
			return Kit.Label(shop, name + "Text", "", 100, 300 - row * 80);
		}

		/// <summary>
		/// The item shop's exchange window: the item, its price in diamonds, the exchange button and the plus
		/// button that opens the diamond shop.
		/// </summary>
		private static BuyDiamondWindow StageSelectBuyDiamondWindow(GameObject root, GameObject manager)
		{
			MessageWindow window = Kit.Window(root, "BuyDiamondWindow");
			GameObject go = window.gameObject;
			Kit.InFront(go, 2);
			GameObject exchange = Kit.Obj("ExchangeButton", go, 0, -200);
			exchange.AddComponent<BoxCollider>();
			BuyDiamondWindow buy = exchange.AddComponent<BuyDiamondWindow>();
			buy.window = window;
			buy.title = Kit.Label(go, "ItemTitle", "", 0, 250);
			buy.itemSprite = Kit.Sprite(go, "ItemSprite", "", 0, 150);
			buy.text = Kit.Label(go, "ItemText", "", 0, 50);
			buy.text2 = Kit.Label(go, "AskText", "", 0, -50);
			buy.diamondText = Kit.Label(go, "PriceText", "", 0, -120);
			TouchMessage plus = Kit.Button(go, "PlusButton", manager, "OpenDiamondShopWindow", "", null, 200, -120);
			plus.sendObjects.Add(new TouchMessage.SendObject { sendObject = go, methodName = "Close", stringParam = "" });
			buy.plusButton = plus.gameObject;
			Kit.Button(go, "BuyDiamondCloseButton", go, "Close", "", null, 250, 300);
			return buy;
		}

		/// <summary>
		/// The diamond shop: six packs with their price labels (DiamondShop), each opening the purchase window.
		/// </summary>
		private static MessageWindow StageSelectDiamondShop(GameObject root)
		{
			MessageWindow window = Kit.Window(root, "DiamondShopWindow");
			GameObject go = window.gameObject;
			Kit.InFront(go, 3);
			DiamondShop prices = go.AddComponent<DiamondShop>();
			MessageWindow buyWindow = Kit.Window(root, "BuyWindow");
			Kit.InFront(buyWindow.gameObject, 4);
			GameObject purchase = Kit.Obj("PurchaseButton", buyWindow.gameObject, 0, -200);
			purchase.AddComponent<BoxCollider>();
			BuyWindow buy = purchase.AddComponent<BuyWindow>();
			buy.window = buyWindow;
			buy.title = Kit.Label(buyWindow.gameObject, "PackTitle", "", 0, 250);
			buy.itemSprite = Kit.Sprite(buyWindow.gameObject, "PackSprite", "", 0, 150);
			buy.text = Kit.Label(buyWindow.gameObject, "PackText", "", 0, 50);
			buy.text2 = Kit.Label(buyWindow.gameObject, "PackAskText", "", 0, -50);
			Kit.Button(buyWindow.gameObject, "BuyCloseButton", buyWindow.gameObject, "Close", "", null, 250, 300);
			UILabel[] labels = new UILabel[DiamondPacks.Length];
			for (int i = 0; i < DiamondPacks.Length; i++)
			{
				GameObject pack = Kit.Obj("Diamond" + (i + 1) + "Button", go, -100, 250 - i * 100);
				pack.AddComponent<BoxCollider>();
				pack.AddComponent<UISprite>().spriteName = "diamond_3";
				BuyButton button = DiamondPackButton(pack, buy, i, "diamond_3");
				button.textJp = "にんじんを" + DiamondPacks[i] + "本購入します";
				button.textEn = DiamondPacks[i] + " carrots";
				labels[i] = Kit.Label(go, "Price" + (i + 1), "", 100, 250 - i * 100);
			}
			prices.velue1 = labels[0];
			prices.velue2 = labels[1];
			prices.velue3 = labels[2];
			prices.velue4 = labels[3];
			prices.velue5 = labels[4];
			prices.velue6 = labels[5];
			Kit.Button(go, "DiamondShopCloseButton", go, "Close", "", null, 250, 380);
			return window;
		}

		/// <summary>
		/// The diamonds in each of the six packs, as BuyButton.BuySuccessDiamond1..6 grant them.
		/// </summary>
		private static readonly int[] DiamondPacks = { 1, 6, 12, 30, 60, 90 };

		/// <summary>
		/// The BuyButton of pack i (0-5), shared by the map's and the stage's diamond shops: the product id the billing
		/// plugin is asked for, the grant to call on success and the pack's title.
		/// </summary>
		private static BuyButton DiamondPackButton(GameObject pack, BuyWindow buyWindow, int i, string spriteName)
		{
			BuyButton button = pack.AddComponent<BuyButton>();
			button.buyWindow = buyWindow;
			button.buySuccessMethodName = "BuySuccessDiamond" + (i + 1);
			button.itemId = "diamond_" + (i + 1).ToString("00");
			button.titleJp = "にんじん x" + DiamondPacks[i];
			button.titleEn = "Carrot x" + DiamondPacks[i];
			button.itemSpriteName = spriteName;
			return button;
		}

		/// <summary>
		/// The event window: the weekday and event buttons in a draggable list, the event world button on the map
		/// that opens it, and the event ranking button.
		/// </summary>
		private static void StageSelectEventWindow(GameObject root, GameObject manager)
		{
			GameObject go = Kit.Obj("EventWindowManager", root);
			EventWindow events = go.AddComponent<EventWindow>();
			events.eventWindow = Kit.Window(root, "EventWindow");
			GameObject window = events.eventWindow.gameObject;
			events.eventWindowLogoSprite = Kit.Sprite(window, "EventLogo", "weekday", 0, 250);
			TouchMessage worldButton = Kit.Button(root, "EventWorldButton", go, "OpenEventWindow", "", null, -270, -180);
			events.eventWorldButtonSprite = worldButton.gameObject.AddComponent<UISprite>();
			events.eventWorldButtonSprite.spriteName = "stage_icon_3";
			events.eventWorldButton = worldButton.gameObject;
			events.lockSprite = Kit.Sprite(worldButton.gameObject, "EventLock", "frame_6_lock").gameObject;
			events.lockSprite.SetActive(false);
			events.rankingButton = Kit.Button(window, "EventRankingButton", null, null, "", "Event", 200, 250).gameObject;
			events.draggablePanel = Kit.Child<UIPanel>(window, "EventDraggablePanel");
			events.draggablePanel.clipRange = new Vector4(0, 110, 500, 80);
			events.dragFillter = Kit.Child<UIDragPanelContents>(window, "EventDragFillter");
			events.dragFillter.transform.localScale = new Vector3(500, 80, 1);
			GameObject list = events.draggablePanel.gameObject;
			events.saturdaySundayButton = StageSelectDayButton(list, "SaturdaySundayButton", manager, "SetSundayWorld");
			events.mondayButton = StageSelectDayButton(list, "MondayButton", manager, "SetMondayWorld");
			events.tuesdayButton = StageSelectDayButton(list, "TuesdayButton", manager, "SetTuesdayWorld");
			events.wednesdayButton = StageSelectDayButton(list, "WednesdayButton", manager, "SetWednesdayWorld");
			events.thursdayButton = StageSelectDayButton(list, "ThursdayButton", manager, "SetThursdayWorld");
			events.fridayButton = StageSelectDayButton(list, "FridayButton", manager, "SetFridayWorld");
			// EventWindow puts the button of this name on top of the list
			events.event1Button = StageSelectDayButton(list, "EventButton", manager, "SetEvent1World");
			Kit.Button(window, "EventCloseButton", window, "Close", "", null, 250, 350);
		}

		private static GameObject StageSelectDayButton(GameObject list, string name, GameObject manager, string method)
		{
			GameObject button = StageSelectSceneButton(list, name, manager, method, 0, 0, "frame_9_1");
			Kit.Label(button, "Title");
			Kit.Label(button, "Date", "", 150, 0);
			Kit.Sprite(button, "Icon", "frame_6_lock3", -200, 0);
			button.SetActive(false);
			return button;
		}

		/// <summary>
		/// The gift window: presents and their history in a draggable list of rows cloned from a GiftIndex template,
		/// and the header button that shows while presents wait.
		/// </summary>
		private static void StageSelectGift(GameObject root, GameObject header)
		{
			GameObject go = Kit.Obj("Gift", root);
			GiftWinodw gift = go.AddComponent<GiftWinodw>();
			MessageWindow window = Kit.Window(go, "GiftWindow");
			GameObject windowObject = window.gameObject;
			TouchMessage open = Kit.Button(header, "GiftButton", go, "ClickOpenButton", "", null, 160, -60);
			open.sendObjects.Add(new TouchMessage.SendObject { sendObject = windowObject, methodName = "Open", stringParam = "" });
			open.gameObject.AddComponent<UISprite>().spriteName = "gift";
			gift.openButton = open.gameObject;
			gift.newLabel = Kit.Label(open.gameObject, "NewLabel", "NEW", 20, 20);
			gift.giftTabLabel = Kit.Button(windowObject, "GiftTab", go, "GetList", "", null, -100, 350).gameObject.AddComponent<UILabel>();
			gift.recordTabLabel = Kit.Button(windowObject, "RecordTab", go, "GetHistory", "", null, 100, 350).gameObject.AddComponent<UILabel>();
			gift.draggablePanel = Kit.Child<UIPanel>(windowObject, "GiftDraggablePanel");
			gift.draggablePanel.clipRange = new Vector4(0, 0, 560, 525);
			gift.dragCollider = Kit.Child<UIDragPanelContents>(windowObject, "GiftDragCollider");
			GameObject row = Kit.Obj("GiftIndex", gift.draggablePanel.gameObject, 0, 250);
			GiftIndex index = row.AddComponent<GiftIndex>();
			index.background = Kit.Sprite(row, "RowBackground", "frame_3");
			index.icon = Kit.Sprite(row, "GiftIcon", "", -230, 0);
			index.textLabel = Kit.Label(row, "GiftText", "", -50, 20);
			index.insertTimeLabel = Kit.Label(row, "InsertTime", "", -50, -20);
			index.getTimeLabel = Kit.Label(row, "GetTime", "", 100, -20);
			index.getCountLabel = Kit.Label(row, "GetCount", "", -170, -30);
			// The row claims its present when its get button is tapped; the button goes once claimed
			index.getButton = Kit.Button(row, "GetButton", row, "OnClick", "", null, 220, 0);
			Kit.Label(index.getButton.gameObject, "GetLabel");
			gift.indexOriginal = index;
			Kit.Button(windowObject, "GiftCloseButton", windowObject, "Close", "", null, 250, 400);
		}

		/// <summary>
		/// The settings window: sound, notification and Facebook switches with their check marks, the privacy page.
		/// </summary>
		private static void StageSelectSetting(GameObject root, GameObject header)
		{
			GameObject go = Kit.Obj("Setting", root);
			Setting setting = go.AddComponent<Setting>();
			setting.window = Kit.Window(go, "SettingWindow");
			GameObject windowObject = setting.window.gameObject;
			Kit.Button(header, "SettingButton", go, "Open", "", null, -280, -60);
			GameObject sound = Kit.Button(windowObject, "SoundButton", go, "ToggleMute", "", null, 0, 200).gameObject;
			setting.soundLabel = sound.AddComponent<UISprite>();
			setting.SoundCheckSprite = Kit.Sprite(sound, "SoundCheck", "check", 150, 0);
			GameObject notification = Kit.Button(windowObject, "NotificationButton", go, "ToggleNotification", "", null, 0, 100).gameObject;
			setting.notificationLabel = notification.AddComponent<UISprite>();
			setting.NotificationCheckSprite = Kit.Sprite(notification, "NotificationCheck", "check", 150, 0);
			GameObject facebook = Kit.Button(windowObject, "FacebookToggleButton", go, "ToggleFacebook", "", null, 0, 0).gameObject;
			facebook.AddComponent<UISprite>().spriteName = "tx_setting_facebook";
			setting.FacebookCheckSprite = Kit.Sprite(facebook, "FacebookCheck", "check", 150, 0);
			Kit.Button(windowObject, "PrivacyButton", go, "OpenPlivacyPolicy", "", null, 0, -100);
			Kit.Button(windowObject, "SettingCloseButton", go, "Close", "", null, 250, 300);
		}

		/// <summary>
		/// The name input asked once: the input field mirrored into its display label (InputName) and the OK button.
		/// </summary>
		private static void StageSelectNameInput(GameObject root)
		{
			GameObject go = Kit.Obj("NameInput", root);
			NameInputWindow nameInput = go.AddComponent<NameInputWindow>();
			nameInput.window = Kit.Window(go, "NameInputWindow");
			GameObject windowObject = nameInput.window.gameObject;
			UIInput input = Kit.Child<UIInput>(windowObject, "NameInputField", 0, 0);
			input.label = Kit.Label(input.gameObject, "InputLabel");
			InputName mirror = Kit.Child<InputName>(windowObject, "NameDisplay", 0, 0);
			mirror.uiLabel = input.label;
			mirror.textMesh = mirror.gameObject.AddComponent<UILabel>();
			nameInput.inputName = input;
			TouchMessage ok = Kit.Button(windowObject, "NameOKButton", go, "SaveUserName", "", null, 0, -150);
			ok.sendObjects.Add(new TouchMessage.SendObject { sendObject = windowObject, methodName = "Close", stringParam = "" });
		}
	}
}
