/*
 * Wraps the GoogleIAB purchase API with one stored callback pair for setup and one for purchases.
 * Initialize and PurchaseProduct store the callbacks and start the request; the static Event
 * methods, when invoked with the result, run the stored callback. Only one pair of each kind is
 * kept, so a second PurchaseProduct before the first result replaces the first caller's callbacks,
 * and stored callbacks are not cleared after they run.
 */
using UnityEngine;
using System;

namespace ObveZa.Android.Billing
{
	/// <summary>
	/// 課金機能の管理クラスです
	/// </summary>
	static public class BillingManager
	{
		#region 変数

		/// <summary>
		/// 課金処理が利用可能になった時のイベント
		/// </summary>
		static private Action billingSupportedEvent;

		/// <summary>
		/// 課金処理が利用不可能になった時のイベント
		/// </summary>
		static private Action billingNotSupportedEvent;

		/// <summary>
		/// 商品の購入が成功した時のイベント
		/// </summary>
		static private Action<GooglePurchase> purchaseSucceededEvent;

		/// <summary>
		/// 商品の購入が失敗した時のイベント
		/// </summary>
		static private Action purchaseFailedEvent;

		#endregion

		#region パブリック関数s

		/// <summary>
		/// 課金処理を初期化します
		/// </summary>
		static public void Initialize(string publicKey, Action success, Action failure)
		{
			billingSupportedEvent = success;
			billingNotSupportedEvent = failure;
			GoogleIAB.init(publicKey);
		}

		/// <summary>
		/// 【課金処理可能】コールバック
		/// </summary>
		static public void BillingSupportedEvent()
		{
			// Verbose plugin logging is turned on only in development builds.
			if (Debug.isDebugBuild)
			{
				GoogleIAB.enableLogging(true);
			}

			// Prime31側で自動検証を行う場合には必要です(Androidのみ)
			// 作者サイトであるPrime31は、パブリックキーを自動的に検証するよう求めます。 
			// 自動のパブリック鍵の検証が、有効にすることができます。
			// それはあなたが何をやっているか知っている場合は自動で検証を有効にします。
			// PublicKeyVerifierクラスを使用して自分の検証を参照してください。
			GoogleIAB.setAutoVerifySignatures(true);

			// 上記Initialize時のsuccessを実行します
			if (billingSupportedEvent != null)
			{
				billingSupportedEvent();
			}
		}

		/// <summary>
		/// 【課金処理不可】コールバック
		/// </summary>
		static public void BillingNotSupportedEvent(string error)
		{
			Debug.Log("Unity Prime31 GoogleIABEventListener.billingNotSupportedEvent : " + error);

			// 上記Initialize時のfailureを実行します
			if (billingNotSupportedEvent != null)
			{
				billingNotSupportedEvent();
			}
		}

		/// <summary>
		/// 商品を購入処理を行います
		/// </summary>
		static public void PurchaseProduct(string productId, string developerPayload, Action<GooglePurchase> success, Action failure)
		{
			purchaseSucceededEvent = success;
			purchaseFailedEvent = failure;
			GoogleIAB.purchaseProduct(productId, developerPayload);
		}

		/// <summary>
		/// 商品を購入処理を行います
		/// </summary>
		static public void PurchaseProduct(string productId, Action<GooglePurchase> success, Action failure)
		{
			purchaseSucceededEvent = success;
			purchaseFailedEvent = failure;
			GoogleIAB.purchaseProduct(productId);
		}

		/// <summary>
		/// 【商品購入成功】コールバック
		/// </summary>
		static public void PurchaseSucceededEvent(GooglePurchase purchase)
		{
			// Consumption is requested before the caller's success callback runs, and only when a
			// success callback is registered; without one the purchase is not consumed here.
			if (purchaseSucceededEvent != null)
			{
				// 購入のみだとpurchase状態のままなので、必要に応じて下記でconsumeします
				GoogleIAB.consumeProduct(purchase.productId);
				purchaseSucceededEvent(purchase);
			}
			// The service is unbound after every purchase result, success or failure;
			// BillingSample calls Initialize again before each purchase.
			UnbindService();
		}

		/// <summary>
		/// 【商品購入失敗】コールバック
		/// </summary>
		static public void PurchaseFailedEvent(string error)
		{
			Debug.Log("Unity Prime31 GoogleIABEventListener.purchaseFailedEvent : " + error);
			if (purchaseFailedEvent != null)
			{
				purchaseFailedEvent();
			}
			UnbindService();
		}

		/// <summary>
		/// サービスをアンバインドする
		/// </summary>
		static public void UnbindService()
		{
			GoogleIAB.unbindService();
		}

		#endregion
	}
}
