// Stand-in for the game's REST server: what each endpoint answers. Users, scores, logins, event
// scores and claimed presents are kept in memory from what clients post; the ad list, information
// dialogs, the event, its rewards, the presents and More.txt come from the data file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using System.Text.Encodings.Web;

namespace Stubs.Server
{
	/// <summary>
	/// One reply: status, content type, body and a short line for the log.
	/// </summary>
	internal sealed class Reply
	{
		public int Status = 200;
		public string ContentType = "application/json; charset=utf-8";
		public string Body = string.Empty;
		public string Summary = string.Empty;
	}

	internal sealed class Endpoints
	{
		/// <summary>
		/// Rows a ranking reply holds at most.
		/// </summary>
		private const int RankRows = 100;

		private static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions
		{
			IncludeFields = true,
			Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
		};

		/// <summary>
		/// A user as the server knows it, by device id.
		/// </summary>
		private sealed class User
		{
			public int UserId;
			public string DeviceId;
			public string Name = string.Empty;
			public string Country = string.Empty;
			public int ClearedStages;
			public long PlayTime;
			public int EndlessScore;
			public DateTime EndlessTime;
			public int Stars;
			public DateTime StarsTime;
			/// <summary>
			/// Best endless score seen on each day, for the Today and Yesterday rankings.
			/// </summary>
			public Dictionary<DateTime, int> EndlessByDay = new Dictionary<DateTime, int>();
			/// <summary>
			/// The day of the last checkUtil that granted the bonus.
			/// </summary>
			public DateTime? LastBonusDay;
			public int Logins;
			public long LoggedPlayTime;
			/// <summary>
			/// Event id to score.
			/// </summary>
			public Dictionary<int, int> EventScores = new Dictionary<int, int>();
			/// <summary>
			/// Present id to the time it was claimed.
			/// </summary>
			public Dictionary<int, DateTime> Claimed = new Dictionary<int, DateTime>();
		}

		private delegate Reply Handler(Dictionary<string, string> form);

		private readonly ServerData data;
		private readonly Func<DateTime> clock;
		private readonly Dictionary<string, User> users = new Dictionary<string, User>(StringComparer.Ordinal);
		private readonly List<KeyValuePair<string, Handler>> routes = new List<KeyValuePair<string, Handler>>();
		private int lastUserId;

		public Endpoints(ServerData data, Func<DateTime> clock)
		{
			this.data = data;
			this.clock = clock;

			routes.Add(Route("user/updateUserStatus", UpdateUserStatus));
			routes.Add(Route("user/loadAdStatus", LoadAdStatus));
			routes.Add(Route("user/loadIncentiveFlgResource", LoadIncentiveFlgResource));
			routes.Add(Route("history/insertUserAction", form => Recorded("insertUserAction", form, "action_category")));
			routes.Add(Route("history/insertUserLogin", InsertUserLogin));
			routes.Add(Route("history/insertUserItems", form => Recorded("insertUserItems", form, "item_category")));
			routes.Add(Route("history/insertUserPurchase", form => Recorded("insertUserPurchase", form, "pruduct_id")));
			routes.Add(Route("user/checkUtil", CheckUtil));
			routes.Add(Route("battle/loadRankingList", LoadRankingList));
			routes.Add(Route("battle/loadStarRankingList", LoadStarRankingList));
			routes.Add(Route("user/requestPresentList", RequestPresentList));
			routes.Add(Route("user/requestPresentHistory", RequestPresentHistory));
			routes.Add(Route("user/requestPresentItem", RequestPresentItem));
			routes.Add(Route("battle/loadDateTime", LoadDateTime));
			routes.Add(Route("battle/LoadCurrentEvent", LoadCurrentEvent));
			routes.Add(Route("battle/insertEventUserScore", InsertEventUserScore));
			routes.Add(Route("battle/LoadEventUserRank", LoadEventUserRank));
			routes.Add(Route("battle/LoadEventRewards", LoadEventRewards));
			routes.Add(Route("more/More.txt", MoreText));

			SeedRivals();
		}

		private static KeyValuePair<string, Handler> Route(string tail, Handler handler)
		{
			return new KeyValuePair<string, Handler>(tail, handler);
		}

		/// <summary>
		/// The endpoint whose name the path ends with (whatever host and app path precede it), or null.
		/// </summary>
		public string Match(string path)
		{
			foreach (KeyValuePair<string, Handler> route in routes)
			{
				if (path.EndsWith("/" + route.Key, StringComparison.Ordinal))
				{
					return route.Key;
				}
			}
			return null;
		}

		public Reply Handle(string endpoint, Dictionary<string, string> form)
		{
			foreach (KeyValuePair<string, Handler> route in routes)
			{
				if (route.Key == endpoint)
				{
					lock (users)
					{
						return route.Value(form);
					}
				}
			}
			return new Reply { Status = 404, ContentType = "text/plain; charset=utf-8", Body = "not found", Summary = "no such endpoint" };
		}

		////////////////////////////////////////////////////////////
		// Users and rankings

		private Reply UpdateUserStatus(Dictionary<string, string> form)
		{
			string deviceId = Field(form, "device_id");
			bool isNew = string.IsNullOrEmpty(deviceId) || !users.ContainsKey(deviceId);
			User user = GetOrCreateUser(deviceId);
			DateTime now = clock();

			if (form.ContainsKey("user_name"))
			{
				user.Name = form["user_name"] ?? string.Empty;
			}
			if (!string.IsNullOrEmpty(Field(form, "country_code")))
			{
				user.Country = form["country_code"];
			}
			long number;
			if (TryNumber(form, "user_state01", out number))
			{
				user.ClearedStages = (int)number;
			}
			if (TryNumber(form, "user_state02", out number))
			{
				user.PlayTime = number;
			}
			if (TryNumber(form, "user_state03", out number))
			{
				SetEndlessScore(user, (int)number, now);
			}
			if (TryNumber(form, "user_state04", out number) && user.Stars != (int)number)
			{
				user.Stars = (int)number;
				user.StarsTime = now;
			}

			UserStatusReply reply = new UserStatusReply
			{
				user_id = user.UserId,
				deviceId = user.DeviceId,
				user_state01 = user.ClearedStages.ToString(CultureInfo.InvariantCulture),
				user_state02 = user.PlayTime.ToString(CultureInfo.InvariantCulture),
				user_state03 = user.EndlessScore.ToString(CultureInfo.InvariantCulture),
				user_state04 = user.Stars.ToString(CultureInfo.InvariantCulture),
				status = true,
				eof = true,
			};
			return Json(reply, (isNew ? "new user " : "user ") + user.UserId + " deviceId=" + user.DeviceId
				+ " stages=" + user.ClearedStages + " playTime=" + user.PlayTime + " endless=" + user.EndlessScore + " stars=" + user.Stars);
		}

		/// <summary>
		/// Keeps the best endless score, and the best of each day it was seen rising.
		/// </summary>
		private static void SetEndlessScore(User user, int score, DateTime now)
		{
			if (score > user.EndlessScore)
			{
				user.EndlessScore = score;
				user.EndlessTime = now;
				int best;
				if (!user.EndlessByDay.TryGetValue(now.Date, out best) || best < score)
				{
					user.EndlessByDay[now.Date] = score;
				}
			}
		}

		private Reply LoadRankingList(Dictionary<string, string> form)
		{
			long period;
			TryNumber(form, "period", out period);
			DateTime today = clock().Date;
			Func<User, int> point;
			Func<User, DateTime> time;
			string name;
			switch (period)
			{
				case 1:
					name = "today";
					point = u => ScoreOn(u, today);
					time = u => today;
					break;
				case 2:
					name = "yesterday";
					point = u => ScoreOn(u, today.AddDays(-1));
					time = u => today.AddDays(-1);
					break;
				default:
					name = "all";
					point = u => u.EndlessScore;
					time = u => u.EndlessTime;
					break;
			}
			return RankReply(Field(form, "device_id"), point, time, "endless " + name);
		}

		private static int ScoreOn(User user, DateTime day)
		{
			int score;
			return user.EndlessByDay.TryGetValue(day, out score) ? score : 0;
		}

		private Reply LoadStarRankingList(Dictionary<string, string> form)
		{
			return RankReply(Field(form, "device_id"), u => u.Stars, u => u.StarsTime, "stars");
		}

		/// <summary>
		/// Users with a point above 0, best first (equal points share a rank, the earlier one listed
		/// first), and the caller's rank (0 when it has none).
		/// </summary>
		private Reply RankReply(string deviceId, Func<User, int> point, Func<User, DateTime> time, string what)
		{
			List<User> sorted = users.Values.Where(u => point(u) > 0)
				.OrderByDescending(point).ThenBy(time).ThenBy(u => u.UserId).ToList();
			List<Rank> rows = new List<Rank>();
			int selfRank = 0;
			int rank = 0;
			for (int i = 0; i < sorted.Count; i++)
			{
				if (i == 0 || point(sorted[i]) != point(sorted[i - 1]))
				{
					rank = i + 1;
				}
				if (sorted[i].DeviceId == deviceId)
				{
					selfRank = rank;
				}
				if (rows.Count < RankRows)
				{
					rows.Add(new Rank
					{
						rankNo = rank,
						point = point(sorted[i]),
						userName = sorted[i].Name,
						countryCode = sorted[i].Country,
						insertTime = time(sorted[i]).ToString("yyyy/MM/dd", CultureInfo.InvariantCulture),
					});
				}
			}
			return Json(new RankListReply { rankList = rows.ToArray(), selfRank = selfRank },
				what + ": " + rows.Count + " rows, selfRank " + selfRank);
		}

		private User GetOrCreateUser(string deviceId)
		{
			User user;
			if (!string.IsNullOrEmpty(deviceId) && users.TryGetValue(deviceId, out user))
			{
				return user;
			}
			user = new User();
			user.UserId = ++lastUserId;
			user.DeviceId = string.IsNullOrEmpty(deviceId) ? Guid.NewGuid().ToString("N") : deviceId;
			users[user.DeviceId] = user;
			return user;
		}

		private void SeedRivals()
		{
			DateTime today = clock().Date;
			foreach (Rival rival in data.rivals ?? new Rival[0])
			{
				User user = GetOrCreateUser(rival.deviceId);
				user.Name = rival.userName ?? string.Empty;
				user.Country = rival.countryCode ?? string.Empty;
				user.ClearedStages = rival.clearedStages;
				user.Stars = rival.stars;
				user.StarsTime = today.AddDays(-1);
				SetEndlessScore(user, rival.endlessScore, today.AddDays(rival.endlessScoreDay).AddHours(12));
				if (rival.eventScore > 0 && data.currentEvent != null)
				{
					user.EventScores[data.currentEvent.eventId] = rival.eventScore;
				}
			}
		}

		////////////////////////////////////////////////////////////
		// Ads, information dialogs, login bonus, telemetry

		private Reply LoadAdStatus(Dictionary<string, string> form)
		{
			Ad[] ads = data.adList ?? new Ad[0];
			return Json(new AdListReply { adList = ads }, ads.Length + " ads");
		}

		private Reply LoadIncentiveFlgResource(Dictionary<string, string> form)
		{
			long dispType;
			IEnumerable<IncentiveAttribute> list = data.incentiveList ?? new IncentiveAttribute[0];
			if (TryNumber(form, "disp_type", out dispType))
			{
				list = list.Where(a => a.dispType == dispType);
			}
			IncentiveAttribute[] found = list.ToArray();
			return Json(new IncentiveReply { incentive_list = found },
				found.Length + " dialogs" + (found.Length > 0 ? " (first: " + found[0].title + ")" : string.Empty));
		}

		private Reply CheckUtil(Dictionary<string, string> form)
		{
			User user = GetOrCreateUser(Field(form, "device_id"));
			DateTime today = clock().Date;
			LoginBonusReply reply = new LoginBonusReply { eof = true };
			if (user.LastBonusDay != today)
			{
				reply.bonus_flg = 1;
				reply.is_renzoku = user.LastBonusDay == today.AddDays(-1) ? 1 : 0;
				user.LastBonusDay = today;
			}
			return Json(reply, "bonus_flg " + reply.bonus_flg + ", is_renzoku " + reply.is_renzoku);
		}

		private Reply InsertUserLogin(Dictionary<string, string> form)
		{
			User user = GetOrCreateUser(Field(form, "device_id"));
			long seconds;
			TryNumber(form, "total_playtime", out seconds);
			user.Logins++;
			user.LoggedPlayTime += seconds;
			return Json(new StatusReply { status = true },
				"login " + user.Logins + " of user " + user.UserId + " recorded, " + seconds + " s (" + user.LoggedPlayTime + " s in all)");
		}

		/// <summary>
		/// Posts kept only in the request record; the reply is ignored by the client.
		/// </summary>
		private Reply Recorded(string what, Dictionary<string, string> form, string keyField)
		{
			GetOrCreateUser(Field(form, "device_id"));
			return Json(new StatusReply { status = true }, what + " recorded (" + keyField + " " + Field(form, keyField) + ")");
		}

		////////////////////////////////////////////////////////////
		// Presents

		private Reply RequestPresentList(Dictionary<string, string> form)
		{
			User user = GetOrCreateUser(Field(form, "device_id"));
			List<Present> list = new List<Present>();
			foreach (Present present in data.presents ?? new Present[0])
			{
				if (!user.Claimed.ContainsKey(present.id))
				{
					Present copy = PresentFor(user, present);
					copy.presentGetTime = string.Empty;
					list.Add(copy);
				}
			}
			return Json(new PresentListReply { present_list = list.ToArray() }, list.Count + " presents waiting");
		}

		private Reply RequestPresentHistory(Dictionary<string, string> form)
		{
			User user = GetOrCreateUser(Field(form, "device_id"));
			List<Present> list = new List<Present>();
			foreach (Present present in data.presents ?? new Present[0])
			{
				DateTime claimed;
				if (user.Claimed.TryGetValue(present.id, out claimed))
				{
					Present copy = PresentFor(user, present);
					copy.presentGetTime = claimed.ToString("yyyy/MM/dd HH:mm", CultureInfo.InvariantCulture);
					list.Add(copy);
				}
			}
			return Json(new PresentListReply { present_list = list.ToArray() }, list.Count + " presents claimed");
		}

		private Present PresentFor(User user, Present present)
		{
			Present copy = present.Copy();
			copy.userId = user.UserId;
			DateTime day;
			string hourMinute;
			if (TryRelativeDate(present.insertDatetime, out day, out hourMinute))
			{
				copy.insertDatetime = day.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture) + " " + hourMinute;
			}
			return copy;
		}

		private Reply RequestPresentItem(Dictionary<string, string> form)
		{
			User user = GetOrCreateUser(Field(form, "device_id"));
			long id;
			bool known = TryNumber(form, "present_id", out id) && (data.presents ?? new Present[0]).Any(p => p.id == id);
			bool taken = known && !user.Claimed.ContainsKey((int)id);
			if (taken)
			{
				user.Claimed[(int)id] = clock();
			}
			return Json(new StatusReply { status = taken },
				taken ? "present " + id + " claimed" : "present " + Field(form, "present_id") + (known ? " was already claimed" : " is unknown"));
		}

		////////////////////////////////////////////////////////////
		// Clock and event

		private Reply LoadDateTime(Dictionary<string, string> form)
		{
			DateTime now = clock();
			ServerDateTimeReply reply = new ServerDateTimeReply
			{
				dt_y = now.Year.ToString(CultureInfo.InvariantCulture),
				dt_M = now.Month.ToString(CultureInfo.InvariantCulture),
				dt_d = now.Day.ToString(CultureInfo.InvariantCulture),
				dt_h = now.Hour.ToString(CultureInfo.InvariantCulture),
				dt_m = now.Minute.ToString(CultureInfo.InvariantCulture),
				dt_s = now.Second.ToString(CultureInfo.InvariantCulture),
			};
			return Json(reply, now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
		}

		private Reply LoadCurrentEvent(Dictionary<string, string> form)
		{
			if (data.currentEvent == null)
			{
				return Json(new EventInformationReply(), "no event");
			}
			EventInfo info = data.currentEvent.Copy();
			info.eventStartDatetime = EventDate(info.eventStartDatetime);
			info.eventEndDatetime = EventDate(info.eventEndDatetime);
			info.ttlStartDatetime = EventDate(info.ttlStartDatetime);
			info.ttlEndDatetime = EventDate(info.ttlEndDatetime);
			return Json(new EventInformationReply { EventInfoBean = info },
				"event " + info.eventId + " shown " + info.eventStartDatetime + " ~ " + info.eventEndDatetime
				+ ", open " + info.ttlStartDatetime + " ~ " + info.ttlEndDatetime);
		}

		/// <summary>
		/// "+N HH:mm" / "-N HH:mm" becomes "MM-dd HH:mm" N days from today, kept inside the current
		/// year because the client builds the dates with the server's year. Other text is sent as is.
		/// </summary>
		private string EventDate(string text)
		{
			DateTime day;
			string hourMinute;
			if (!TryRelativeDate(text, out day, out hourMinute))
			{
				return text;
			}
			DateTime today = clock().Date;
			if (day.Year < today.Year)
			{
				day = new DateTime(today.Year, 1, 1);
			}
			else if (day.Year > today.Year)
			{
				day = new DateTime(today.Year, 12, 31);
			}
			return day.ToString("MM-dd", CultureInfo.InvariantCulture) + " " + hourMinute;
		}

		private bool TryRelativeDate(string text, out DateTime day, out string hourMinute)
		{
			day = DateTime.MinValue;
			hourMinute = null;
			if (string.IsNullOrEmpty(text) || (text[0] != '+' && text[0] != '-'))
			{
				return false;
			}
			string[] parts = text.Split(' ');
			int days;
			if (parts.Length != 2 || !int.TryParse(parts[0], NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out days))
			{
				return false;
			}
			day = clock().Date.AddDays(days);
			hourMinute = parts[1];
			return true;
		}

		private Reply InsertEventUserScore(Dictionary<string, string> form)
		{
			User user = GetOrCreateUser(Field(form, "device_id"));
			long score;
			if (data.currentEvent == null || !TryNumber(form, "user_value04", out score))
			{
				return Json(new StatusReply { status = false }, "no event or no score; nothing kept");
			}
			user.EventScores[data.currentEvent.eventId] = (int)score;
			return Json(new StatusReply { status = true }, "event " + data.currentEvent.eventId + " score " + score + " kept for user " + user.UserId);
		}

		private Reply LoadEventUserRank(Dictionary<string, string> form)
		{
			string deviceId = Field(form, "device_id");
			long eventIdNumber;
			TryNumber(form, "event_id", out eventIdNumber);
			int eventId = (int)eventIdNumber;
			Func<User, int> score = u =>
			{
				int value;
				return u.EventScores.TryGetValue(eventId, out value) ? value : 0;
			};

			List<User> sorted = users.Values.Where(u => score(u) > 0)
				.OrderByDescending(score).ThenBy(u => u.UserId).ToList();
			List<EventUserRank> rows = new List<EventUserRank>();
			User self;
			users.TryGetValue(deviceId ?? string.Empty, out self);
			EventUserRank selfRow = new EventUserRank
			{
				deviceId = deviceId,
				userName = self != null ? self.Name : string.Empty,
				countryCode = self != null ? self.Country : string.Empty,
			};
			int rank = 0;
			for (int i = 0; i < sorted.Count; i++)
			{
				if (i == 0 || score(sorted[i]) != score(sorted[i - 1]))
				{
					rank = i + 1;
				}
				EventUserRank row = new EventUserRank
				{
					deviceId = sorted[i].DeviceId,
					userRank = rank,
					userName = sorted[i].Name,
					countryCode = sorted[i].Country,
					userValue = score(sorted[i]),
				};
				if (sorted[i] == self)
				{
					selfRow = row;
				}
				if (rows.Count < RankRows)
				{
					rows.Add(row);
				}
			}
			return Json(new EventRankListReply { SelfUserRankDto = selfRow, EventUserRankDtoList = rows.ToArray() },
				"event " + eventId + ": " + rows.Count + " rows, self rank " + selfRow.userRank);
		}

		private Reply LoadEventRewards(Dictionary<string, string> form)
		{
			string eventId = Field(form, "event_id");
			EventReward[] rewards = (data.eventRewards ?? new EventReward[0])
				.Where(r => string.IsNullOrEmpty(eventId) || r.eventId == eventId).ToArray();
			return Json(new EventRewardReply { EventRewardBeanList = rewards }, rewards.Length + " rewards for event " + eventId);
		}

		////////////////////////////////////////////////////////////
		// More.txt

		private Reply MoreText(Dictionary<string, string> form)
		{
			string text = data.moreText ?? "1";
			return new Reply { ContentType = "text/plain; charset=utf-8", Body = text, Summary = "More.txt \"" + text + "\"" };
		}

		////////////////////////////////////////////////////////////
		// Helpers

		private static Reply Json(object value, string summary)
		{
			return new Reply { Body = JsonSerializer.Serialize(value, value.GetType(), JsonOptions), Summary = summary };
		}

		private static string Field(Dictionary<string, string> form, string key)
		{
			string value;
			return form.TryGetValue(key, out value) ? value : null;
		}

		/// <summary>
		/// Reads a whole number; a value like "120.5" (the client's play time is a double) is cut to 120.
		/// </summary>
		private static bool TryNumber(Dictionary<string, string> form, string key, out long number)
		{
			number = 0;
			string text = Field(form, key);
			if (string.IsNullOrEmpty(text))
			{
				return false;
			}
			if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
			{
				return true;
			}
			double real;
			if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out real))
			{
				number = (long)real;
				return true;
			}
			return false;
		}
	}
}
