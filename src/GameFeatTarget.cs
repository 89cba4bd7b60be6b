using UnityEngine;
using ObveZa.Android;

/// <summary>
/// A placeholder that stays active only in Japan and only when offerWallFlag is set; otherwise it
/// hides itself on Start.
/// </summary>
public class GameFeatTarget : MonoBehaviour {

	/// <summary>
	/// オファーウォールフラグです.
	/// (このターゲットがオファーウォールでだけ使われる場合立てて下さい)
	/// </summary>
	public bool offerWallFlag;

	/// <summary>
	/// 対象のカメラです.
	/// </summary>
	public Camera camera;

	/// <summary>
	/// Start.
	/// </summary>
	void Start() {
		//日本じゃ無い場合は処理しない
		if(UserDataManager.GetCountry() != "JP") {
			gameObject.SetActive(false);
			return;
		}

		if(!offerWallFlag) {
			gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Update.
	/// </summary>
	void Update() {

	}

	/// <summary>
	/// OnDestroy.
	/// オファーウォールでの処理限定.
	/// </summary>
	void OnDestroy() {
		if(!offerWallFlag) {
			return;
		}
	}

	/// <summary>
	/// Raises the click event.
	/// オファーウォールでの処理限定.
	/// </summary>
	void OnClick() {
		if(!offerWallFlag) {
			return;
		}
		// Needs the GameFeatManager instance to exist by the time of the click.
		GameFeatManager.instance.OpenOfferWall();
	}
}
