/*
 * Runs the game through StartRunner against a stub GameServer and checks what `show` prints for
 * the ranking tabs, name entry, event ranking, records, trophies and the Facebook friend window.
 * Each test seeds a data folder, either empty or built by PlayedData's SQLite save database, and
 * runs a newline-separated command script. After slices the output so each assertion reads only
 * the block one command produced. Some tests also check the requests the stub server recorded, or
 * reopen the save database once the run has ended.
 */
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Collections.Generic;
using SQLite;
using Stubs.Server;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The Ranking, Event and Record scenes and the Facebook friend window, run through the start.
	/// </summary>
	public class RankingTests
	{
		private const string ToRanking = "wait\nsend SceneManager2 Load Ranking\nwait\n";

		/// <summary>
		/// A data folder whose save database holds three 3-star stages, logins, play time, an endless score and
		/// local scores, as a player who has played a while would have.
		/// </summary>
		private static string PlayedData(int logins = 4, string playTime = "3700", params int[] scores)
		{
			// Each call gets its own folder, so tests never share a save; the connection below is
			// a using declaration and closes on return, before the game opens the file.
			string dir = StartRunner.NewDataDir();
			using var db = new SQLiteConnection(Path.Combine(dir, "savedata.db"));
			db.CreateTable<Tbl_Data_Int>();
			db.CreateTable<Tbl_Data_Str>();
			db.CreateTable<Tbl_Stage>();
			db.CreateTable<Tbl_Score>();
			// Logins are stored as 4 while RecordsAndTrophies expects 5 on screen; play time 3700
			// is expected to read 01:01:..., as 3700 seconds is 1 h 1 min 40 s.
			db.InsertOrReplace(new Tbl_Data_Int { Id = 1, Data = logins });
			db.InsertOrReplace(new Tbl_Data_Int { Id = 4, Data = 9000 });
			db.InsertOrReplace(new Tbl_Data_Str { Id = 2, Data = playTime });
			for (int i = 1; i <= 3; i++)
			{
				// Three mode-0 stages at 3 stars each give the 9 stars the star tab shows as ★9.
				db.Insert(new Tbl_Stage { Mode = 0, Stage = i, Stage_Data = 3 });
			}
			// Each score is its own row, zero included; with 4200, 0 and 9500 the local tab is
			// expected to list only two rows.
			foreach (int score in scores)
			{
				db.Insert(new Tbl_Score { Name = "Player", Score = score, CountryCode = "JP", InsertTime = "2026/01/02 10:00:00" });
			}
			return dir;
		}

		private static string Address(GameServer server)
		{
			return "http://127.0.0.1:" + server.Port;
		}

		/// <summary>
		/// What the start printed from the given command to the end of the first "show" from there on.
		/// </summary>
		private static string After(string output, string command)
		{
			// The echoed prompt must match the whole command line, and the first occurrence wins,
			// so a repeated `show DragPanel` always yields the first one.
			int at = output.IndexOf("> " + command + "\n");
			Assert.True(at >= 0, "no command " + command + " in:\n" + output);
			// The block ends at the prompt after the first show at or after the command; for a
			// show command, show equals at and the block is its own output alone. For `click
			// LocalTab`, `wait`, `show DragPanel` it spans all three. With no later prompt it runs
			// to the end.
			int show = output.IndexOf("> show", at);
			int end = show < 0 ? -1 : output.IndexOf("\n> ", show);
			return end < 0 ? output.Substring(at) : output.Substring(at, end - at);
		}

		[Fact]
		public void RankingTabsShowServerAndSavedScoresWithOwnRank()
		{
			using var server = GameServer.Start(0, null, null, TextWriter.Null);
			string output = StartRunner.Run(ToRanking + "show DragPanel\nshow SelfRank\nclick WorldTab\nwait\nshow DragPanel\n"
				+ "click AllTab\nwait\nshow DragPanel\nclick YesterdayTab\nwait\nshow DragPanel\nclick LocalTab\nwait\nshow DragPanel\n"
				+ "click StarTab\nwait\nshow DragPanel\nquit\n", PlayedData(4, "3700", 4200, 0, 9500), Address(server));
			// The first DragPanel show comes before any tab click, so it is the star list.
			string star = After(output, "show DragPanel");
			Assert.Contains("text=\"Hana\"", star);
			Assert.Contains("text=\"★9\"", star);
			Assert.Contains("現在の順位 : [2222FF]3位", output);
			string today = After(output, "click WorldTab");
			Assert.Contains("text=\"9000pt\"", today);
			Assert.DoesNotContain("Hana", today);
			Assert.Contains("text=\"15200pt\"", After(output, "click AllTab"));
			Assert.DoesNotContain("9000pt", After(output, "click YesterdayTab"));
			string local = After(output, "click LocalTab");
			Assert.Contains("text=\"9500pt\"", local);
			Assert.Contains("text=\"4200pt\"", local);
			// Splitting on the clone name counts rows: two rows give three pieces.
			Assert.Equal(2, local.Split("RankingIndex(Clone)").Length - 1);
			// Leaving the local tab shows the star ranking again, not the saved scores with stars.
			string back = After(output, "click StarTab");
			Assert.Contains("text=\"★58\"", back);
			Assert.DoesNotContain("★9500", back);
			Assert.DoesNotContain("[Error]", output);
		}

		[Fact]
		public void EditingTheNameSavesAndPostsIt()
		{
			using var server = GameServer.Start(0, null, null, TextWriter.Null);
			string data = StartRunner.NewDataDir();
			string output = StartRunner.Run(ToRanking + "show NameWindow\nsend NameWindowInput set_text Alice\nclick NameWindowOKButton\nwait\n"
				+ "show NameField\nsend NameInput set_text Bob\nclick NameOKButton\nwait\nclick WorldTab\nquit\n", data, Address(server));
			Assert.Contains("名前を入力してください", After(output, "show NameWindow"));
			Assert.Contains("NameText (290,60) text=\"Alice\"", After(output, "show NameField"));
			// Distinct keeps first-appearance order, so the posts must begin with the default
			// Player, then Alice, then Bob, with repeats allowed.
			string[] names = server.Requests.Where(r => r.Endpoint == "user/updateUserStatus").Select(r => r.Form["user_name"]).ToArray();
			Assert.Equal(new[] { "Player", "Alice", "Bob" }, names.Distinct());
			// Saved at once, and the first-visit window does not ask again.
			string again = StartRunner.Run(ToRanking + "show NameInputWindow\nshow NameField\nquit\n", data, Address(server));
			Assert.DoesNotContain("NameWindow (", After(again, "show NameInputWindow"));
			Assert.Contains("input=\"Bob\"", again);
		}

		[Fact]
		public void RankingSaysNetworkErrorWhenTheServerIsDownUntilTapped()
		{
			// No server is started; a down and up tap is expected to dismiss the message.
			string output = StartRunner.Run(ToRanking + "show RankingMessage\nshow DragPanel\ndown 320 480\nup\nshow RankingMessage\nquit\n");
			Assert.Contains("text=\"Network error\"", After(output, "show RankingMessage"));
			Assert.DoesNotContain("RankingIndex", After(output, "show DragPanel"));
			Assert.Contains("(no active object named RankingMessage)", After(output, "up"));
		}

		[Fact]
		public void EventShowsRankingWithOwnRankRewardsAndHowTo()
		{
			using var server = GameServer.Start(0, null, null, TextWriter.Null);
			string dir = StartRunner.NewDataDir();
			File.WriteAllText(Path.Combine(dir, "device-id"), "player-1");
			// What clearing Event1 stages posts (EventWindow.SaveUserEventData) for this player's device.
			using (var http = new HttpClient())
			{
				// Posted to the stub before the game starts, under the device id written above, so
				// the event ranking already holds 30 stars for this player in first place.
				var form = new FormUrlEncodedContent(new Dictionary<string, string> { { "device_id", "player-1" }, { "user_value04", "30" } });
				Assert.True(http.PostAsync(Address(server) + "/jewels10freeweb/rest/battle/insertEventUserScore", form).Result.IsSuccessStatusCode);
			}
			string output = StartRunner.Run("wait\nsend SceneManager2 Load Event\nwait\nshow EventRankingList\nclick GiftTab\nwait\n"
				+ "show RewardWindow\nclick HowToTab\nwait\nshow InformationWindow\nshow EventRankingList\nclick EventBackButton\nwait\nquit\n",
				dir, Address(server));
			string ranking = After(output, "show EventRankingList");
			Assert.Contains("現在の順位 : [2222FF]1位", ranking);
			Assert.Contains("text=\"★30\"", ranking);
			Assert.Contains("text=\"★21\"", ranking);
			string rewards = After(output, "click GiftTab");
			Assert.Contains("sprite=diamond_3", rewards);
			Assert.Contains("text=\"2位 ～ 10位\"", rewards);
			Assert.Contains("sprite=life", rewards);
			Assert.DoesNotContain("RewardIndex (", rewards);
			Assert.Contains("スターイベント", After(output, "click HowToTab"));
			Assert.Contains("(no active object named EventRankingList)", output);
			Assert.Contains("[Engine] scene StageSelect000", output);
		}

		[Fact]
		public void RecordsAndTrophiesFollowTheSavedData()
		{
			string output = StartRunner.Run("wait\nclick PlayButton\nwait\nclick RecordButton\nwait\nshow RecordWindow\nclick TrophyTab\nshow TrophyWindow\nquit\n",
				PlayedData(4, "3700"));
			string records = After(output, "show RecordWindow");
			Assert.Contains("text=\"Play time\"", records);
			Assert.Contains("text=\"01:01:", records);
			Assert.Matches("Logins\" \\[UILabel\\]\\n\\s+RecordValueText \\S+ text=\"5\"", records);
			Assert.Matches("Clear stage\" \\[UILabel\\]\\n\\s+RecordValueText \\S+ text=\"3\"", records);
			Assert.Contains("text=\"9000\"", records);
			string trophies = After(output, "click TrophyTab");
			// Unlocked trophies print no alpha and locked ones 0.3: 3700 seconds passes 1 hour but
			// not 3, 5 logins pass 5 but not 10, and 3 cleared stages pass 3 but not 5.
			Assert.Null(TrophyAlpha(output, trophies, "1 hour play"));
			Assert.Equal("0.3", TrophyAlpha(output, trophies, "3 hour play"));
			Assert.Null(TrophyAlpha(output, trophies, "5 logins"));
			Assert.Equal("0.3", TrophyAlpha(output, trophies, "10 logins"));
			Assert.Null(TrophyAlpha(output, trophies, "3 stage clear"));
			Assert.Equal("0.3", TrophyAlpha(output, trophies, "5 stage clear"));
			Assert.DoesNotContain("RecordWindow (", trophies);
			// Each list stretches its own drag collider, and trophy rows are spaced by the trophy row height.
			Assert.Contains("RecordDragCollider (320,480) scale=600,604", records);
			Assert.Contains("TrophyDragCollider (320,480) scale=600,645", trophies);
			Assert.Contains("TrophyIndex(Clone) (320,630)", trophies);
		}

		/// <summary>
		/// The alpha shown on a trophy's icon (null when drawn in full).
		/// </summary>
		private static string TrophyAlpha(string output, string block, string title)
		{
			// Group 2 succeeds only when the TrophyIcon line just above the title line prints
			// alpha=; the title is placed into the pattern as it is.
			var match = System.Text.RegularExpressions.Regex.Match(block, "TrophyIcon [^\\n]*?(alpha=(\\S+) )?\\[UISprite\\]\\n\\s+TrophyTitleText \\S+ text=\"" + title + "\"");
			Assert.True(match.Success, title);
			return match.Groups[2].Success ? match.Groups[2].Value : null;
		}

		[Fact]
		public void FacebookListsFriendsAndAnInviteGivesOneDiamondOnce()
		{
			using var server = GameServer.Start(0, null, null, TextWriter.Null);
			string data = StartRunner.NewDataDir();
			string output = StartRunner.Run("wait\nsend FacebookWindow OpenFriendWindow\nwait\nshow FriendWindow\nclick InviteButton\nwait\n"
				+ "click InviteButton\nwait\nshow FriendWindow\nsend FriendWindow Close\nsend SimpleFacebookManager Logout\nwait\n"
				+ "send FacebookWindow OpenFriendWindow\nwait\nshow FriendWindow\nquit\n", data, Address(server));
			string friends = After(output, "show FriendWindow");
			Assert.Contains("text=\"Friend One\"", friends);
			Assert.Contains("text=\"Friend Two\"", friends);
			// Before any invite, only one of the two friends shows the invite button.
			Assert.Equal(1, friends.Split("InviteButtonText").Length - 1);
			Assert.Contains("showDialog stream.publish to 100000000000002", output);
			// Two invite clicks must yield exactly one category-6 action, and save row 12 must
			// hold 1 when the database is reopened after the run.
			Assert.Single(server.Requests, r => r.Endpoint == "history/insertUserAction" && r.Form["action_category"] == "6");
			string signedInAgain = output.Substring(output.LastIndexOf("> show FriendWindow"));
			// After logout and reopening, both friends carry the check mark.
			Assert.Equal(2, signedInAgain.Split("InvitedCheckMark").Length - 1);
			Assert.DoesNotContain("[Error]", output);
			using var db = new SQLiteConnection(Path.Combine(data, "savedata.db"));
			Assert.Equal(1, db.Find<Tbl_Data_Int>(12).Data);
		}
	}
}
