using UnityEngine;

/// <summary>
/// ハウスネットワークマネージャクラスです
/// </summary>
public class AppExTradeManager : MonoBehaviour
{
	/// <summary>
	/// 自身の実体
	/// </summary>
	static AppExTradeManager instance;

	/// <summary>
	/// アプリケーションID
	/// </summary>
	public int appId;
 
	/// <summary>
	/// セキュリティコード
	/// </summary>
	public string securityCode;

	/// <summary>
	/// 広告スペースコード（日）: アプリごとに割り振られた各国のID
	/// </summary>
	public int adSpaceIdJp;

	/// <summary>
	/// 広告スペースコード（英）: アプリごとに割り振られた各国のID
	/// </summary>
	public int adSpaceIdEn;
	
	/// <summary>
	/// Awake
	/// </summary>
	void Awake()
	{
		// 重複しないようにチェック
		if (instance != null)
		{
			// Only the component is destroyed, not its GameObject, so a duplicate leaves its
			// object in place.
			Destroy(this);
			return;
		}

		// 重複しないようにする
		instance = this;
	}
	
	/// <summary>
	/// Start
	/// </summary>
	void Start()
	{
		// The object name is passed so the plugin can send callbacks to it.
		AppExTradePlugin.setAppExTradePlugin(appId, securityCode, gameObject.name);
	}
 
	/// <summary>
	/// Update
	/// </summary>
	void Update()
	{
	}
 
	/// <summary>
	/// アプリエクストレード広告を表示する
	/// </summary>
	static public void Show()
	{
		// Throws if no instance has run Awake; the country code is compared in upper case here.
		AppExTradePlugin.showAdWithSpaceId(
			Global.country == "JP" ? instance.adSpaceIdJp : instance.adSpaceIdEn,
			AppExTradePlugin.InterfaceOrientation.Portrait);
	}
}
