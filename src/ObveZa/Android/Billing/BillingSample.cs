/*
 * Demonstrates a full purchase through BillingManager and writes each step to a UILabel and the
 * log. Each Item method clears the label, stops on non-Android platforms, records a product ID and
 * payload in fields, and starts Initialize; the success callback then starts the purchase with
 * those fields, and the purchase callback checks the result against them. Because the fields are
 * shared, starting another Item before the callbacks arrive changes what the pending purchase is
 * compared with. OnApplicationQuit unbinds the billing service.
 */
using UnityEngine;

namespace ObveZa.Android.Billing
{
	/// <summary>
	/// 課金機能を利用するサンプルクラスです
	/// </summary>
	public class BillingSample : UnityEngine.MonoBehaviour
	{
		/// <summary>
		/// デバッグ用テキスト表示
		/// </summary>
		public UILabel text;
				
		/// <summary>
		/// 商品ID
		/// </summary>
		private string productId;
		
		/// <summary>
		/// 開発者情報
		/// </summary>
		private string developerPayload;
				
		/// <summary>
		/// 【配布前必ず変更】パブリックキー
		/// </summary>
		private string publicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
		
		/// <summary>
		/// 【配布前必ず変更】商品1
		/// </summary>
		private string productId1 = "sampleproductid1";
		
		/// <summary>
		/// 【配布前必ず変更】開発者情報
		/// </summary>
		private string developerPayload1 = "sampledeveloperPayload1";
		
		/// <summary>
		/// 【配布前必ず変更】商品2
		/// </summary>
		private string productId2 = "sampleproductid2";
		
		/// <summary>
		/// 【配布前必ず変更】開発者情報
		/// </summary>
		private string developerPayload2 = "sampledeveloperPayload2";
		
		/// <summary>
		/// 【配布前必ず変更】商品3
		/// </summary>
		private string productId3 = "sampleproductid3";
		
		/// <summary>
		/// 【配布前必ず変更】開発者情報
		/// </summary>
		private string developerPayload3 = "sampledeveloperPayload3";
		
		/// <summary>
		/// 商品の購入を処理する
		/// </summary>
		private void Item1()
		{
			// リセットする
			text.text = string.Empty;

			// Androidじゃないとここで弾かれます
			if (Application.platform != RuntimePlatform.Android)
			{
				// Nothing is initialized or stored on this path, so productId and developerPayload
				// keep their previous values.
				AddDebugText("Androidじゃないとできないよ");
				return;
			}

			// 商品IDと開発者情報をセット
			productId = productId1;
			// These fields are read later by InitializeSuccess and PurchaseProductSuccess rather
			// than passed along, so they must be set before Initialize starts.
			developerPayload = developerPayload1;
			
			// 初期化の結果成功だった場合のコールバック、失敗だった場合のコールバックをセットして処理を開始
			BillingManager.Initialize(publicKey, InitializeSuccess, InitializeFailure);
		}
		
		/// <summary>
		/// 商品の購入を処理する
		/// </summary>
		private void Item2()
		{
			// リセットする
			text.text = string.Empty;

			// Androidじゃないとここで弾かれます
			if (Application.platform != RuntimePlatform.Android)
			{
				AddDebugText("Androidじゃないとできないよ");
				return;
			}
			
			// 商品IDと開発者情報をセット
			productId = productId2;
			developerPayload = developerPayload2;
			
			// 初期化の結果成功だった場合のコールバック、失敗だった場合のコールバックをセットして処理を開始
			BillingManager.Initialize(publicKey, InitializeSuccess, InitializeFailure);
		}
		
		/// <summary>
		/// 商品の購入を処理する
		/// </summary>
		private void Item3()
		{
			// リセットする
			text.text = string.Empty;

			// Androidじゃないとここで弾かれます
			if (Application.platform != RuntimePlatform.Android)
			{
				AddDebugText("Androidじゃないとできないよ");
				return;
			}
			
			// 商品IDと開発者情報をセット
			productId = productId3;
			developerPayload = developerPayload3;
			
			// 初期化の結果成功だった場合のコールバック、失敗だった場合のコールバックをセットして処理を開始
			BillingManager.Initialize(publicKey, InitializeSuccess, InitializeFailure);
		}
		
		/// <summary>
		/// 【配布前必ず変更】課金処理の初期化に成功
		/// </summary>
		private void InitializeSuccess()
		{
			// Reached through BillingManager.BillingSupportedEvent, which runs the success
			// callback stored by Initialize.
			AddDebugText("InitializeSuccess 初期化が成功したので購入フェーズに移ります。");
		
			// ここから購入を行います
			// パラメーター
			// 商品ID
			// 開発者情報(サーバサイドで本当の購入かを認識するために使います)
			// 商品の購入に成功した場合のコールバック
			// 商品の購入に失敗した場合のコールバック
			BillingManager.PurchaseProduct(productId, developerPayload, PurchaseProductSuccess, PurchaseProductFailure);
		}
		
		/// <summary>
		/// 【配布前必ず変更】課金処理の初期化に失敗
		/// </summary>
		private void InitializeFailure()
		{
			// The flow ends here; no purchase is attempted and this object's callbacks stay stored
			// in BillingManager.
			AddDebugText("InitializeFailure 初期化が失敗しました。");
		}
		
		/// <summary>
		/// 【配布前必ず変更】商品の購入処理が成功したとき
		/// </summary>
		/// <param name="purchase">GooglePurchace.</param>
		private void PurchaseProductSuccess(GooglePurchase purchase)
		{
			// A null purchase is reported as a failure even though it arrived through the success
			// path.
			if (purchase == null)
			{
				AddDebugText("PurchaseProductSuccess 購入が失敗しました。");
				return;
			}
			
			// 開発商品IDと今回の購入プロダクトが一致しているか確認します
			if (purchase.productId != productId)
			{
				// A purchase for a different product than the one last requested is rejected here,
				// after BillingManager has already requested its consumption.
				AddDebugText("PurchaseProductSuccess productIdの不一致");
				return;
			}
			
			// 開発者情報と今回の購入プロダクトが一致しているか確認します
			if (purchase.developerPayload != developerPayload)
			{
				AddDebugText("PurchaseProductSuccess developerPayloadの不一致");
				return;
			}
			
			// ここから購入処理が終わったので課金反映処理を行います
			
			// ここに処理を書きます
			AddDebugText("PurchaseProductSuccess 購入が成功したので反映フェーズに移ります。");
			// Each purchase field is written out in turn; nothing is granted to the player in this
			// method.
			AddDebugText("PurchaseProductSuccess packageName : " + purchase.packageName);
			AddDebugText("PurchaseProductSuccess orderId : " + purchase.orderId);
			AddDebugText("PurchaseProductSuccess productId : " + purchase.productId);
			AddDebugText("PurchaseProductSuccess developerPayload : " + purchase.developerPayload);
			AddDebugText("PurchaseProductSuccess type : " + purchase.type);
			AddDebugText("PurchaseProductSuccess purchaseTime : " + purchase.purchaseTime);
			AddDebugText("PurchaseProductSuccess purchaseState : " + purchase.purchaseState);
			AddDebugText("PurchaseProductSuccess purchaseToken : " + purchase.purchaseToken);
			AddDebugText("PurchaseProductSuccess signature : " + purchase.signature);
			AddDebugText("PurchaseProductSuccess originalJson : " + purchase.originalJson);
		}
		
		/// <summary>
		/// 【配布前必ず変更】商品の購入処理が失敗したとき
		/// </summary>
		private void PurchaseProductFailure()
		{
			AddDebugText("PurchaseProductFailure 購入が失敗しました。");
		}
		
		private void OnApplicationQuit()
		{
			// Unbinds even when no purchase was started.
			BillingManager.UnbindService();
		}
		
		private void AddDebugText(string text)
		{
			Debug.Log(text);
			// Appends a line, so output accumulates until the next Item call clears the label.
			this.text.text += text + "\n";
		}
	}
}
