/*
 * Drives the title screen. Start resets the stage number and begins downloading a text file whose
 * integer decides how editIcon1 behaves. Update waits until MainManager has an ad list, then sets
 * up ad placements exactly once. That setup rolls ad 12's percentage chance and, for six slots,
 * turns a state code into showing or enabling the matching target.
 */
using UnityEngine;
using ObveZa.Android.Ad;
using System;

using System.Collections;
using System.Collections.Generic;



public class TitleManager : MonoBehaviour {
	/// <summary>
	/// Static so that MoreButton can read it without a TitleManager instance.
	/// </summary>
	static public string moreUrl = "http://publisher.example/";

	/// <summary>
	/// Set before InitAdvertisement runs, so the ad setup happens only on the first frame the ad
	/// list exists.
	/// </summary>
	private bool alreadyInitFlag;

	public UISprite titleLogo;
	public GameObject aster;
	public List<AsterTarget> asterTargets;
	public List<DirectTapIconTarget> directTapTargets;
	public List<NendAdIconTarget> nendAdIconTarget;

	public	GameObject editIcon1;
	
	void Start () {
		InitStageData();
		InitTitleLogo();
		InitIcon();
	}

	void Update () {
		if (!alreadyInitFlag && MainManager.instance.adList != null)
		{
			alreadyInitFlag = true;
			InitAdvertisement();
		}
	}
	

	/// <summary>
	/// タイトルロゴを初期化
	/// </summary>
	void InitTitleLogo() {
		if (Global.country == "JP") {
		}
	}

	/// <summary>
	/// ステージデータを初期化
	/// </summary>
	void InitStageData() {
		StageData.stageNumber = -1;
	}

	/// <summary>
	/// アドバートを表示
	/// </summary>
	void InitAdvertisement()
	{
		bool isJP = (ObveZa.Android.UserDataManager.GetCountry().ToLower() == "jp");
		MainManager.AdList.Ad ad = MainManager.instance.GetAdFlag(12);
		// The ad placements are shown only with the flag's percentage chance; Range(0,100) with <
		// lets 100 always pass and 0 never.
		if (ad != null && UnityEngine.Random.Range(0,100) < ad.percentage)
		{
			// Declared as null first so the lambda can call itself for the case 3 fallback.
			Action<int,int> show = null;
			// State codes: 0 does nothing, 1 creates an asterTargets entry, 2 enables a
			// directTapTargets entry, and 3 enables a nendAdIconTarget entry. Any other code does
			// nothing, and an index beyond the list or a null entry is skipped.
			show = (state, index) => {
				switch (state)
				{
				case 0:
					break;
				case 1:
					if (asterTargets == null || asterTargets.Count <= 0 || asterTargets.Count <= index || asterTargets[index] == null)
					{
						break;
					}
					asterTargets[index].Create();
					break;
				case 2:
					if (directTapTargets == null || directTapTargets.Count <= 0 || directTapTargets.Count <= index || directTapTargets[index] == null)
					{
						break;
					}
					directTapTargets[index].enabled = true;
					break;
				case 3:
					if (nendAdIconTarget == null || nendAdIconTarget.Count <= 0 || nendAdIconTarget.Count <= index || nendAdIconTarget[index] == null)
					{
						break;
					}
					// Outside JP, the slot falls back to state 2 and enables directTapTargets at
					// the same index.
					if (ObveZa.Android.UserDataManager.GetCountry().ToLower() == "jp")
					{
						nendAdIconTarget[index].enabled = true;
					}
					else
					{
						show(2,index);// nendに表示できな場合のみ、 ダイレクトタップへ転送
						break;
					}
					break;
				}
			};
			
			// Slots 0–5 take state01 to state06 in order. For example, state03 = 3 outside JP
			// enables directTapTargets[2].
			show(ad.state01,0);
			show(ad.state02,1);
			show(ad.state03,2);
			show(ad.state04,3);
			show(ad.state05,4);
			show(ad.state06,5);
			
		}
	}

	/// <summary>
	/// 広告を表示
	/// </summary>
	void OpenAdvertisement() {
	}

	void StartMorePage()
	{
		if( MediationAdManager.Instance != null ) MediationAdManager.Instance.Destroy();
	}

	void FinishMorePage()
	{
		// Re-shows the aster object and recreates the mediation ads that StartMorePage destroyed.
		if( !aster.gameObject.activeSelf ) aster.gameObject.SetActive(true);

		if( MediationAdManager.Instance != null ) MediationAdManager.Instance.Create();
	}

	public void OpenMore()
	{
		Debug.Log(moreUrl);
		Application.OpenURL(moreUrl);
	}

	public void GetUrl(string url, int item){
//		1:従来通り→URLジャンプ
//		2:お任せ
		StartCoroutine(GetUrlThread(url,item)); 
	}
	public IEnumerator GetUrlThread(string url, int item)
	{
		// isDone is polled once per frame through yield return null, so the result is handled on
		// the first frame after the download ends.
		WWW www = new WWW(url); 
		while (true)
		{
			if (www.isDone)
			{
				if(string.IsNullOrEmpty(www.error))
				{
					// Text that is not a plain integer reads as 0 and enables MoreButton.
					int moreMode;
					int.TryParse(www.text, out moreMode);
					switch(moreMode){
					case 1:
						// Mode 1 enables MoreButton, the same as the default and error paths. Mode
						// 2 instead enables GameFeatManager and the icon's MeshRenderer.
						editIcon1.GetComponent<MoreButton>().enabled = true;
						break;
					case 2:
						editIcon1.GetComponent<GameFeatManager>().enabled = true;
						editIcon1.GetComponent<MeshRenderer>().enabled = true;
						break;
					default:
						editIcon1.GetComponent<MoreButton>().enabled = true;
						break;
					}
				}
				else
				{
					// A download error also falls back to enabling MoreButton, so the icon always
					// gets a behaviour.
					editIcon1.GetComponent<MoreButton>().enabled = true;
					Debug.Log("URLの取得に失敗しました。");
				}
				
				yield break;
			}
			yield return null;
		}
	}

	public void InitIcon(){
		// Called from Start, so the icon's mode is requested every time the title screen loads.
		GetUrl("http://assets.example/more/More.txt",3);
	}
}
