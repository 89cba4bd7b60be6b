/*
 * When clicked while enabled and active, opens the offer wall for JP players at ad flag 18's
 * percentage chance. Otherwise it opens TitleManager.moreUrl.
 */
using UnityEngine;

public class MoreButton : MonoBehaviour {
	void Start () {
	}

	void Update () {
	}

	void OnClick()
	{
		if( enabled && gameObject.activeSelf )
		{
			if(Global.country == "JP" && MainManager.instance.GetAdFlag(18) != null && Random.Range(0,100) < MainManager.instance.GetAdFlag(18).percentage)
			{
				GameFeatManager.instance.OpenOfferWall();
			}
			else
			{
				Application.OpenURL(TitleManager.moreUrl);
			}
		}
	}
}
