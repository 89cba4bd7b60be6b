// Stand-in for the Google Play in-app billing plugin (GoogleIAB static facade and its GooglePurchase record).
// There is no store here: init reports billing as supported, and every purchase ends unpaid (reported to
// BillingManager.PurchaseFailedEvent) unless a test's own call to PayNextPurchaseForTest() lets the next
// one succeed. Results are reported at once, as the plugin's listener would report them. Each call is printed.
using UnityEngine;
using ObveZa.Android.Billing;

public static class GoogleIAB
{
	static bool payNext;
	static int orderCount;

	/// <summary>Test hook only: the next purchaseProduct reports a paid purchase. No game code calls it.</summary>
	public static void PayNextPurchaseForTest()
	{
		payNext = true;
	}

	public static void init(string publicKey)
	{
		Debug.Log("[Billing] init");
		BillingManager.BillingSupportedEvent();
	}

	public static void enableLogging(bool on)
	{
		Debug.Log("[Billing] enableLogging " + on);
	}

	public static void setAutoVerifySignatures(bool on)
	{
		Debug.Log("[Billing] setAutoVerifySignatures " + on);
	}

	public static void purchaseProduct(string sku)
	{
		purchaseProduct(sku, string.Empty);
	}

	public static void purchaseProduct(string sku, string developerPayload)
	{
		Debug.Log("[Billing] purchaseProduct " + sku + (payNext ? " (paid by test)" : " (unpaid)"));
		if (!payNext)
		{
			BillingManager.PurchaseFailedEvent("unpaid");
			return;
		}
		payNext = false;
		orderCount++;
		GooglePurchase purchase = new GooglePurchase();
		purchase.packageName = "local.test";
		purchase.orderId = "test-order-" + orderCount;
		purchase.productId = sku;
		purchase.developerPayload = developerPayload;
		purchase.type = "inapp";
		purchase.purchaseTime = System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
		purchase.purchaseState = 0;
		purchase.purchaseToken = "test-token-" + orderCount;
		purchase.signature = string.Empty;
		purchase.originalJson = "{\"orderId\":\"" + purchase.orderId + "\",\"productId\":\"" + sku + "\"}";
		BillingManager.PurchaseSucceededEvent(purchase);
	}

	public static void consumeProduct(string sku)
	{
		Debug.Log("[Billing] consumeProduct " + sku);
	}

	public static void unbindService()
	{
		Debug.Log("[Billing] unbindService");
	}
}

public class GooglePurchase
{
	public string packageName;
	public string orderId;
	public string productId;
	public string developerPayload;
	public string type;
	public long purchaseTime;
	public int purchaseState;
	public string purchaseToken;
	public string signature;
	public string originalJson;
}
