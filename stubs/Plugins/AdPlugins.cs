// Stand-in for the ad-network plugins (ExchangerPluginAndroid's full-screen/finish-screen ads and
// AppExTradePlugin's house ads). There are no ads here: each call is printed and nothing is shown.
using UnityEngine;

public static class ExchangerPluginAndroid
{
	public static void ShowFullScreen(bool a, bool b)
	{
		Debug.Log("[Ad] ExchangerPluginAndroid.ShowFullScreen " + a + " " + b);
	}

	public static void ShowFinishScreen(bool a, bool b)
	{
		Debug.Log("[Ad] ExchangerPluginAndroid.ShowFinishScreen " + a + " " + b);
	}
}

public static class AppExTradePlugin
{
	public enum InterfaceOrientation
	{
		Portrait,
	}

	public static void setAppExTradePlugin(int appId, string securityCode, string callbackGameObjectName)
	{
		Debug.Log("[Ad] AppExTradePlugin.setAppExTradePlugin " + appId + " " + callbackGameObjectName);
	}

	public static void showAdWithSpaceId(int adSpaceId, InterfaceOrientation orientation)
	{
		Debug.Log("[Ad] AppExTradePlugin.showAdWithSpaceId " + adSpaceId + " " + orientation);
	}
}
