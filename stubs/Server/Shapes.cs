// Stand-in for the game's REST server: the JSON shapes it reads from its data file and writes in its
// replies. Reply classes carry public fields named exactly as the game's reply classes declare them
// (MainManager.UserStatus/AdList/IncentiveFlag, LoginBonus.LoginBonusFlag, RankingManager.RankList,
// EventWindow.ServerDateTime, EventRankingManager.RankList/EventInformation/EventReward,
// GiftWinodw.Data), because the client maps JSON keys to fields by name.

namespace Stubs.Server
{
	/// <summary>
	/// The data file: everything the server answers that is not computed from what clients post.
	/// </summary>
	public class ServerData
	{
		public Ad[] adList = new Ad[0];
		public IncentiveAttribute[] incentiveList = new IncentiveAttribute[0];
		/// <summary>
		/// Null means no event runs. Its four date strings are either "MM-dd HH:mm" as sent, or
		/// "+N HH:mm" / "-N HH:mm": N days from the server's today, filled in at reply time.
		/// </summary>
		public EventInfo currentEvent;
		public EventReward[] eventRewards = new EventReward[0];
		/// <summary>
		/// insertDatetime is either sent as written or, as "+N HH:mm" / "-N HH:mm", N days from today.
		/// </summary>
		public Present[] presents = new Present[0];
		public Rival[] rivals = new Rival[0];
		/// <summary>
		/// Body of More.txt: 1 more-games button, 2 GameFeat icon.
		/// </summary>
		public string moreText = "1";
	}

	/// <summary>
	/// A seeded user, so that rankings show more than the caller's own row.
	/// </summary>
	public class Rival
	{
		public string deviceId;
		public string userName;
		public string countryCode;
		public int clearedStages;
		public int stars;
		public int endlessScore;
		/// <summary>
		/// Day of the endless score relative to today (0 today, -1 yesterday).
		/// </summary>
		public int endlessScoreDay;
		/// <summary>
		/// Score in the current event (0: not taking part).
		/// </summary>
		public int eventScore;
	}

	// ---- updateUserStatus ----
	public class UserStatusReply
	{
		public int user_id;
		public string deviceId;
		public string user_state01;
		public string user_state02;
		public string user_state03;
		public string user_state04;
		public string user_state05;
		public bool status;
		public bool eof;
	}

	// ---- loadAdStatus ----
	public class Ad
	{
		public int id;
		public int appearanceId;
		public int percentage;
		public int state01;
		public int state02;
		public int state03;
		public int state04;
		public int state05;
		public int state06;
		public string string01;
		public string string02;
	}

	public class AdListReply
	{
		public Ad[] adList;
	}

	// ---- loadIncentiveFlgResource ----
	public class IncentiveAttribute
	{
		public int id;
		public int activeFlg;
		public string startDatetime;
		public string endDatetime;
		public int dispType;
		public int intervalType;
		public int intervalVolume;
		public int stateCode;
		public int isOneTimeOnly;
		public int incentiveType;
		public int incentiveVolume;
		public string title;
		public string message;
		public string textOk;
		public string textNg;
		public string imageName;
		public string url;
	}

	public class IncentiveReply
	{
		public IncentiveAttribute[] incentive_list;
	}

	// ---- insert* and requestPresentItem (the client ignores the body) ----
	public class StatusReply
	{
		public bool status;
	}

	// ---- checkUtil ----
	public class LoginBonusReply
	{
		public int bonus_flg;
		public int is_renzoku;
		public bool eof;
	}

	// ---- loadRankingList, loadStarRankingList ----
	public class Rank
	{
		public int rankNo;
		public int point;
		public string userName;
		public string countryCode;
		public string insertTime;
	}

	public class RankListReply
	{
		public Rank[] rankList;
		public int selfRank;
	}

	// ---- requestPresentList, requestPresentHistory ----
	public class Present
	{
		public int id;
		public int userId;
		public int senderId;
		public int presentType;
		public int elementId;
		public int elementVolume;
		public int isPending;
		public string insertDatetime;
		public string presentGetTime;
		public string userMessage;

		public Present Copy()
		{
			return (Present)MemberwiseClone();
		}
	}

	public class PresentListReply
	{
		public Present[] present_list;
	}

	// ---- loadDateTime ----
	public class ServerDateTimeReply
	{
		public string dt_y;
		public string dt_M;
		public string dt_d;
		public string dt_h;
		public string dt_m;
		public string dt_s;
	}

	// ---- LoadCurrentEvent ----
	public class EventInfo
	{
		public int eventId;
		public string eventName;
		public int rankingType01;
		public int rankingType02;
		public int rankingType03;
		public string eventStartDatetime;
		public string eventEndDatetime;
		public string ttlStartDatetime;
		public string ttlEndDatetime;
		public string description01;
		public string description02;
		public string description03;
		public int rewardFlag;
		public int activeFlag;
		public string eventNameEn;
		public string description01En;
		public string description02En;
		public string description03En;

		public EventInfo Copy()
		{
			return (EventInfo)MemberwiseClone();
		}
	}

	public class EventInformationReply
	{
		public EventInfo EventInfoBean;
	}

	// ---- LoadEventUserRank ----
	public class EventUserRank
	{
		public string deviceId;
		public int userRank;
		public string userName;
		public string countryCode;
		public int userValue;
	}

	public class EventRankListReply
	{
		public EventUserRank SelfUserRankDto;
		public EventUserRank[] EventUserRankDtoList;
	}

	// ---- LoadEventRewards ----
	public class EventReward
	{
		public int id;
		public string eventId;
		public int rankingCatId;
		public int rankingStatus01;
		public int ptNeededStart;
		public int ptNeededEnd;
		public int presentCatId;
		public int presentId;
		public int presentVolume;
		public string description;
		public string descriptionEn;
	}

	public class EventRewardReply
	{
		public EventReward[] EventRewardBeanList;
	}
}
