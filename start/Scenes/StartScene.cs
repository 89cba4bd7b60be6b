// The start scene (build index 0), built as the scene file would hold it: SceneManager2 with its fade panel and
// StartManager, and the objects that persist across scenes: the managers live under SceneManager2's object,
// which keeps itself with DontDestroyOnLoad; the Android singletons keep themselves.
using System.Collections.Generic;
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

			GameObject main = Kit.Obj("MainManager", system);
			main.AddComponent<AudioSource>();
			MainManager mainManager = main.AddComponent<MainManager>();
			GameObject save = Kit.Obj("SaveData", system);
			SaveData saveData = save.AddComponent<SaveData>();
			saveData.oRMAccess = save.AddComponent<ORMAccess>();
			Kit.Set(saveData, "mainManager", mainManager);
			mainManager.saveData = saveData;
			mainManager.touchSound = Kit.Child<AudioSource>(main, "TouchSound");
			mainManager.messageWindow = Kit.Window(main, "MessageWindow");
			MessageWindow info = Kit.Window(main, "InformationDialog");
			mainManager.informationDialog = info;
			mainManager.informationDialogTitle = Kit.Label(info.gameObject, "Title");
			mainManager.informationDialogPositiveLabel = Kit.Button(info.gameObject, "OK", main, "InformationDialogPositive").gameObject.AddComponent<UILabel>();
			mainManager.informationDialogNegativeLabel = Kit.Button(info.gameObject, "NG", main, "InformationDialogNegative").gameObject.AddComponent<UILabel>();
			Kit.Button(info.gameObject, "Neutral", main, "InformationDialogNeutral");
			mainManager.debugView = Kit.Obj("DebugView", main);

			GameObject android = Kit.Obj("AndroidManager");
			android.AddComponent<AndroidManager>();
			android.AddComponent<AndroidBackButton>();
			android.AddComponent<AndroidMenuButton>();
			Kit.Obj("AndroidCommandManager").AddComponent<AndroidCommandManager>();
			Kit.Obj("DialogManager").AddComponent<DialogManager>();
			Kit.Obj("UserDataManager").AddComponent<UserDataManager>();
			Kit.Obj("AppExitDialog").AddComponent<AppExitDialog>();
			Kit.Obj("NendAppExitDialog").AddComponent<NendAppExitDialog>();
			Kit.Obj("AnalyticsManager").AddComponent<AnalyticsManager>().id = "UA-0000000-0";
			Kit.Obj("MediationAdManager").AddComponent<MediationAdManager>();
			Kit.Obj("NendAdIconManager").AddComponent<NendAdIconManager>();
			Kit.Obj("AdlantisIconManager").AddComponent<AdlantisIconManager>();
			Kit.Obj("AsterManager").AddComponent<AsterManager>();
			Kit.Obj("DirectTapIconManager").AddComponent<DirectTapIconManager>();
			Kit.Obj("InterstitialAdManager").AddComponent<InterstitialAdManager>();
			GameObject imobile = Kit.Obj("ImobileInterstitialAdManager");
			imobile.AddComponent<ImobileInterstitialAdManager>();
			Kit.Obj("AppExTradeManager", system).AddComponent<AppExTradeManager>();
			Kit.Obj("MyNotificationManager", system).AddComponent<MyNotificationManager>();

			GameObject facebook = Kit.Obj("SimpleFacebookManager", system);
			SimpleFacebookManager simpleFacebook = facebook.AddComponent<SimpleFacebookManager>();
			simpleFacebook.appId = "000000000000000";
			simpleFacebook.friendIconMaterialOriginal = new Material((Material)null);
			BuildFacebookWindow();
		}
	}
}
