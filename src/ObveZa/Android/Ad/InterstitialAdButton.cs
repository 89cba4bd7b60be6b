using UnityEngine;

namespace ObveZa.Android.Ad
{
	/// <summary>
	/// Shows an interstitial when a click or tap is released over target, as seen through camera.
	/// </summary>
	public class InterstitialAdButton : UnityEngine.MonoBehaviour
	{
		public Camera camera;
		public Collider target;
		
		private void Update()
		{
			// クリックされたら広告表示
			if( IsClick( target, camera ) == true )
			{
				// Returns false when the manager is missing, id is empty or the Japan gate fails.
				InterstitialAdManager.AutoShowCreateAd();
			}
		}
		
		/// <summary>
		/// クリックの確認
		/// </summary>
		/// <returns><c>true</c> if this instance is click the specified target; otherwise, <c>false</c>.</returns>
		/// <param name="target">Target.</param>
		/// <param name="camera">Camera.</param>
		private bool IsClick(Collider target, Camera camera)
		{
			// ターゲットがnullの場合
			if( target == null )
			{
				return false;
			}
			
			// カメラがnullの場合
			if( camera == null )
			{
				return false;
			}
			
			// マウスで押されたら
			if(Input.GetMouseButtonUp(0))
			{
				// マウスからレイを撃って当たり判定
				RaycastHit hit;
				Ray ray = camera.ScreenPointToRay(Input.mousePosition);
				// Raycast reports only the nearest hit, so another collider in front of target
				// blocks the click.
				if(Physics.Raycast(ray,out hit))
				{
					// 当たってたら
					if(hit.collider==target)
					{
						return true;
					}
				}
			}
			
			return false;
		}
	}
}
