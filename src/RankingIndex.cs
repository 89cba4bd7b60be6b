using UnityEngine;

/// <summary>
/// One ranking row. CreateIndexList fills these labels on each clone of the template.
/// </summary>
public class RankingIndex : MonoBehaviour
{
		//名前
		public UILabel playerName;
		//順位
		public UILabel rank;
		//日付
		public UILabel date;
		//ポイント
		public UILabel point;
		//国
		public UILabel country;
	
		public UISprite countrySprite;
	
		// Use this for initialization
		void Start ()
		{
	
		}
	
		// Update is called once per frame
		void Update ()
		{
	
		}
}
