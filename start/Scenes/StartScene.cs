// The start scene (build index 0), built as the scene file would hold it: SceneManager2 with its fade panel and
// StartManager, and the objects that persist across scenes: the managers live under SceneManager2's object,
// which keeps itself with DontDestroyOnLoad; the Android singletons keep themselves. The plugin keys and ids
// are placeholders (what the inspector would hold); the ad managers measure their targets with one camera of
// their own that persists with them.
using ObveZa.Android;
using ObveZa.Android.Ad;
using ObveZa.Android.Analytics;
using ObveZa.Android.Dialog;
using UnityEngine;

namespace Start
{
	public static partial class Scenes
	{
		[Scene(StartSceneName)]
		private static void BuildStart()
		{
			Kit.Root();
			GameObject system = Kit.Obj("SceneManager2");
			SceneManager2 sceneManager = system.AddComponent<SceneManager2>();
			sceneManager.fadeTime = 0.5f;
			sceneManager.fadeSprite = Kit.Child<UIPanel>(system, "Fade");
			Kit.Child<UISprite>(sceneManager.fadeSprite.gameObject, "Black").spriteName = "black";
			Kit.Obj("StartManager").AddComponent<StartManager>();

			BuildMainManager(system);

			GameObject android = Kit.Obj("AndroidManager");
			android.AddComponent<AndroidManager>();
			android.AddComponent<AndroidBackButton>();
			// The native dialogs call back by object and method name: the menu key's dialog answers to an object of its
			// own, so that "Positive" on AndroidManager reaches only the back button. As a child it persists with it.
			AndroidMenuButton menu = Kit.Child<AndroidMenuButton>(android, "AndroidMenuButton");
			menu.positiveGameObject = menu.gameObject;
			menu.positiveMethod = "Positive";
			menu.negativeGameObject = menu.gameObject;
			menu.negativeMethod = "Negative";
			Kit.Obj("AndroidCommandManager").AddComponent<AndroidCommandManager>();
			Kit.Obj("DialogManager").AddComponent<DialogManager>();
			Kit.Obj("UserDataManager").AddComponent<UserDataManager>();
			Kit.Obj("AppExitDialog").AddComponent<AppExitDialog>();
			NendAppExitDialog nendExit = Kit.Obj("NendAppExitDialog").AddComponent<NendAppExitDialog>();
			nendExit.apiKey = "nend-exit-api-key";
			nendExit.spotID = 100001;
			Kit.Obj("AnalyticsManager").AddComponent<AnalyticsManager>().id = "UA-0000000-0";
			BuildAdManagers();
			AppExTradeManager exTrade = Kit.Obj("AppExTradeManager", system).AddComponent<AppExTradeManager>();
			exTrade.appId = 1001;
			exTrade.securityCode = "extrade-security-code";
			exTrade.adSpaceIdJp = 2001;
			exTrade.adSpaceIdEn = 2002;
			Kit.Obj("MyNotificationManager", system).AddComponent<MyNotificationManager>();

			GameObject facebook = Kit.Obj("SimpleFacebookManager", system);
			SimpleFacebookManager simpleFacebook = facebook.AddComponent<SimpleFacebookManager>();
			simpleFacebook.appId = FacebookWindow.appId;
			simpleFacebook.friendIconMaterialOriginal = new Material((Material)null);
			BuildFacebookWindow();
		}

		/// <summary>
		/// MainManager with its BGM, touch sound, message window and information dialog, and SaveData with ORMAccess.
		/// </summary>
		private static void BuildMainManager(GameObject system)
		{
			GameObject main = Kit.Obj("MainManager", system);
			// The BGM loops until it is stopped.
			main.AddComponent<AudioSource>().loop = true;
			MainManager mainManager = main.AddComponent<MainManager>();
			GameObject save = Kit.Obj("SaveData", system);
			SaveData saveData = save.AddComponent<SaveData>();
			saveData.oRMAccess = save.AddComponent<ORMAccess>();
			Kit.Set(saveData, "mainManager", mainManager);
			mainManager.saveData = saveData;
			mainManager.touchSound = Kit.Child<AudioSource>(main, "TouchSound");
			mainManager.messageWindow = Kit.Window(main, "MessageWindow");
			mainManager.debugView = Kit.Obj("DebugView", main);

			// The information dialog: each button calls MainManager's handler by name and closes the dialog.
			MessageWindow info = Kit.Window(main, "InformationDialog");
			mainManager.informationDialog = info;
			mainManager.informationDialogTitle = Kit.Label(info.gameObject, "Title", "", 0, 160);
			mainManager.informationDialogPositiveLabel = InformationButton(info, main, "InformationOKButton", "InformationDialogPositive", 150);
			mainManager.informationDialogNegativeLabel = InformationButton(info, main, "InformationNGButton", "InformationDialogNegative", -150);
			InformationButton(info, main, "InformationNeutralButton", "InformationDialogNeutral", 0);
		}

		private static UILabel InformationButton(MessageWindow info, GameObject main, string name, string method, float x)
		{
			TouchMessage button = Kit.Button(info.gameObject, name, main, method, "", null, x, -160);
			button.sendObjects.Add(new TouchMessage.SendObject { sendObject = info.gameObject, methodName = "Close", stringParam = "" });
			return Kit.Label(button.gameObject, "Label");
		}

		/// <summary>
		/// The ad managers: ids as the inspector holds them, shown in every country, and one camera (disabled, so it
		/// is never the main camera) placed as the scenes' UI cameras are, to turn targets into screen rectangles.
		/// </summary>
		private static void BuildAdManagers()
		{
			MediationAdManager mediation = Kit.Obj("MediationAdManager").AddComponent<MediationAdManager>();
			Camera adCamera = Kit.Child<Camera>(mediation.gameObject, "AdCamera");
			adCamera.enabled = false;
			mediation.id = "mediation-banner";
			mediation.autoStart = true;
			mediation.camera = adCamera;
			// The banner area along the bottom of the screen.
			mediation.target = Kit.Obj("BannerTarget", mediation.gameObject, 0, -430);
			mediation.target.transform.localScale = new Vector3(640, 100, 1);

			NendAdIconManager nend = Kit.Obj("NendAdIconManager").AddComponent<NendAdIconManager>();
			nend.isShow = true;
			nend.apiKey = "nend-icon-api-key";
			nend.spotID = 100002;
			nend.camera = adCamera;
			AdlantisIconManager adlantis = Kit.Obj("AdlantisIconManager").AddComponent<AdlantisIconManager>();
			adlantis.isShow = true;
			adlantis.id = "adlantis-icon";
			adlantis.camera = adCamera;
			AsterManager aster = Kit.Obj("AsterManager").AddComponent<AsterManager>();
			aster.isShow = true;
			aster.id = "aster-icon";
			aster.camera = adCamera;
			DirectTapIconManager directTap = Kit.Obj("DirectTapIconManager").AddComponent<DirectTapIconManager>();
			directTap.isShow = true;
			directTap.id = "directtap-icon";
			directTap.camera = adCamera;
			Kit.Obj("InterstitialAdManager").AddComponent<InterstitialAdManager>().id = "interstitial";
			ImobileInterstitialAdManager imobile = Kit.Obj("ImobileInterstitialAdManager").AddComponent<ImobileInterstitialAdManager>();
			imobile.publisherID = "imobile-publisher";
			imobile.mediaID = "imobile-media";
			imobile.soptID = "imobile-spot";
		}
	}
}
