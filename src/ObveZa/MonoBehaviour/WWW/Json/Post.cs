/*
 * Holds the fixed strings the client uses to talk to its REST server. Post lists the key names for
 * request fields. URL builds each endpoint address by appending a path to the shared Main base.
 * All values are const, so they are copied into any code that reads them, and a change takes
 * effect only where that code is rebuilt.
 */
using UnityEngine;

namespace ObveZa.MonoBehaviour.WWW.Json
{
	/// <summary>
	/// Each constant is the literal field key, not a field value, except AppVer.
	/// </summary>
	public static class Post
	{
		public const string DeviceID		= "device_id";
		public const string CountryCode		= "country_code";
		public const string UserName		= "user_name";
		public const string UserValue01		= "user_value01";
		public const string Period			= "period";
		public const string SortType		= "sort_type";
		public const string TotalPlaytime	= "total_playtime";
		
		public const string UserState1		= "user_state01";
		public const string UserState2		= "user_state02";
		public const string UserState3		= "user_state03";
		public const string UserState4		= "user_state04";
		public const string UserState5		= "user_state05";
		
		public const string ActionCategory	= "action_category";
		public const string ActionState01	= "action_state01";
		public const string ActionState02	= "action_state02";
		public const string ActionState03	= "action_state03";
		
		public const string DispType		= "disp_type";
		
		public const string AppVerStr		= "app_ver";
		/// <summary>
		/// AppVer holds a value rather than a key; the key "app_ver" is in AppVerStr just above.
		/// </summary>
		public const string AppVer			= "3";
		
		public const string ItemCategory	= "item_category";	// アイテムのカテゴリ
		public const string ItemRank		= "item_rank";		// アイテムのレアリティ
		public const string ItemBefore		= "item_before";

		public const string CompleteStatus	= "complete_status";
		public const string PruductId		= "pruduct_id";
		public const string CashValue		= "cash_value";
		public const string OrderNumber		= "order_number";
		public const string Id				= "id";
		public const string ItemId			= "item_id";
		public const string CoinType		= "coin_type";
		public const string CoinUsage		= "coin_usage";
		public const string CoinBefore		= "coin_before";
		public const string CoinAfter		= "coin_after";
		public const string PresentId		= "present_id";
		public const string EventId			= "event_id";
		public const string TypeId			= "type_id";
		
		public const string ItemAfter		= "item_after";
		/// <summary>
		/// UserValue1 has the same text as UserValue01, so both constants give the same field key.
		/// </summary>
		public const string UserValue1		= "user_value01";
		public const string UserValue2		= "user_value02";
		public const string UserValue3		= "user_value03";
		public const string UserValue4		= "user_value04";
		public const string UserValue5		= "user_value05";
	}
	
	/// <summary>
	/// Each address is Main joined to a path by string concatenation, which the compiler folds into
	/// one constant.
	/// </summary>
	public static class URL
	{
		/// <summary>
		/// Main has no trailing slash and every path below starts with one, so each join gives
		/// exactly one separator between base and path.
		/// </summary>
		public const string Main						= "http://203.0.113.10:8080/jewels10freeweb/rest";
		
		public const string UpdateUserStatus			= Main + "/user/updateUserStatus";
		public const string InsertUserScore				= Main + "/battle/insertUserScore";
		public const string LoadRankingList				= Main + "/battle/loadRankingList";
		public const string InsertUserLogin				= Main + "/history/insertUserLogin";
		public const string InsertUserAction			= Main + "/history/insertUserAction";
		public const string LoadAdStatus				= Main + "/user/loadAdStatus";
		public const string LoadAdStatusById			= Main + "/user/loadAdStatusById";
		public const string LoadIncentiveFlgResource	= Main + "/user/loadIncentiveFlgResource";
		/// <summary>
		/// UtilFlags is the only constant here whose name differs from its path, which ends in
		/// checkUtil.
		/// </summary>
		public const string UtilFlags					= Main + "/user/checkUtil";
		public const string InsertUserPurchase			= Main + "/history/insertUserPurchase";
		public const string InsertUserItems				= Main + "/history/insertUserItems";
		public const string LoadStarRankingList			= Main + "/battle/loadStarRankingList";
		
		public const string RequestPresentList			= Main + "/user/requestPresentList";
		public const string RequestPresentHistory		= Main + "/user/requestPresentHistory";
		public const string RequestPresentItem			= Main + "/user/requestPresentItem";
		
		public const string LoadDateTime				= Main + "/battle/loadDateTime";
		
		/// <summary>
		/// These three event paths begin with an uppercase letter, unlike the rest, and are sent
		/// exactly as written.
		/// </summary>
		public const string LoadCurrentEvent			= Main + "/battle/LoadCurrentEvent";
		public const string LoadEventRewards			= Main + "/battle/LoadEventRewards";
		public const string LoadEventUserRank			= Main + "/battle/LoadEventUserRank";
		public const string InsertEventUserScore		= Main + "/battle/insertEventUserScore";
	}
}
