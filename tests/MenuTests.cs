/*
 * Each test runs the game from its start through StartRunner.Run with a script of commands and
 * asserts on the printed output. Most tests start a local GameServer and pass its address, then
 * read server.Requests to check which endpoints were hit and how they answered. The login bonus
 * tests reuse one data folder across several runs and move the server's clock between them. They
 * then read saved ints straight from the SQLite save database.
 */
using System;
using System.IO;
using System.Linq;
using Stubs.Server;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The Title and ModeSelect scenes through the start: more games, choosing a mode, the login bonus, and the
	/// ad and analytics calls these screens make.
	/// </summary>
	public class MenuTests
	{
		/// <summary>
		/// Waits for the title, taps PlayButton and waits again, so a script that begins with it is
		/// already in the ModeSelect scene.
		/// </summary>
		private const string ToModeSelect = "wait\nclick PlayButton\nwait\n";

		/// <summary>
		/// Opens the save database in dataDir and reads the Data column of the row whose Id is the
		/// enum value; the using declaration closes the connection when the method returns.
		/// </summary>
		private static int SavedInt(string dataDir, SaveData.tbl_data_int_index index)
		{
			using var db = new SQLite.SQLiteConnection(Path.Combine(dataDir, ORMAccess.databaseFileName));
			return db.ExecuteScalar<int>("select Data from Tbl_Data_Int where Id = ?", (int)index);
		}

		[Fact]
		public void TitleFetchesMoreTxtPlacesIconAdsAndMoreGamesOpensTheUrlFromTheAdList()
		{
			// Port 0 is passed and the real port is read back from server.Port; TextWriter.Null
			// discards the server's log.
			using var server = GameServer.Start(0, null, null, TextWriter.Null);
			string output = StartRunner.Run("wait\nframes 3\nshow MoreGamesIcon\nclick MoreGamesIcon\nquit\n", null, "http://127.0.0.1:" + server.Port);
			Assert.Contains(server.Requests, r => r.Endpoint == "more/More.txt" && r.Status == 200);
			Assert.Contains("AnalyticsManager.TrackPageView(\"UA-0000000-0\", \"Title\")", output);
			// Ad 12: state01 1 Aster, state02 2 DirectTap, state03 3 nend (the country is JP).
			Assert.Contains("AsterManager.Create(", output);
			Assert.Contains("DirectTapIconManager.Create(", output);
			Assert.Contains("NendAdIconManager.Create(", output);
			Assert.Contains("MoreGamesIcon (560,880) [BoxCollider, MoreButton", output);
			Assert.DoesNotContain("MoreButton(off)", output);
			// Ad 18 leaves the offer wall to chance: seed 0 opens the page of ad 4 instead.
			Assert.Contains("[Application] OpenURL http://publisher.example/more/", output);
			Assert.DoesNotContain("[Error]", output);
		}

		[Fact]
		public void MoreTxtTwoShowsTheGameFeatIcon()
		{
			// A fresh data folder holds this server.json, whose path is handed to the server so
			// its More.txt reply becomes "2".
			string file = Path.Combine(StartRunner.NewDataDir(), "server.json");
			File.WriteAllText(file, "{ \"moreText\": \"2\" }");
			using var server = GameServer.Start(0, file, null, TextWriter.Null);
			string output = StartRunner.Run("wait\nframes 3\nshow MoreGamesIcon\nquit\n", null, "http://127.0.0.1:" + server.Port);
			Assert.Contains("MoreGamesIcon (560,880) [BoxCollider, MoreButton(off), MeshRenderer]", output);
			Assert.DoesNotContain("[Error]", output);
		}

		[Fact]
		public void MoreGamesOpensThePageOfAnAdListWithoutTheOfferWallAndLaterInterstitialEntries()
		{
			string file = Path.Combine(StartRunner.NewDataDir(), "server.json");
			// The list has only ad 1 and ad 4, so the page opened comes from ad 4's string02.
			File.WriteAllText(file, "{ \"adList\": [ { \"id\": 1 }, { \"id\": 4, \"string02\": \"http://publisher.example/list/\" } ] }");
			using var server = GameServer.Start(0, file, null, TextWriter.Null);
			string output = StartRunner.Run("wait\nframes 3\nclick MoreGamesIcon\nquit\n", null, "http://127.0.0.1:" + server.Port);
			Assert.Contains("[Application] OpenURL http://publisher.example/list/", output);
			Assert.DoesNotContain("[Error]", output);
		}

		[Fact]
		public void WithoutServerTheMoreButtonIsStillSwitchedOnAndNoIconAdIsMade()
		{
			// No server address is given, so the More.txt request fails and the game has no ad
			// list to place icon ads from.
			string output = StartRunner.Run("wait\nframes 3\nshow MoreGamesIcon\nquit\n");
			Assert.Contains("URLの取得に失敗しました。", output);
			Assert.Contains("MoreGamesIcon (560,880) [BoxCollider, MoreButton", output);
			Assert.DoesNotContain("MoreButton(off)", output);
			Assert.DoesNotContain("IconManager.Create(", output);
			Assert.DoesNotContain("AsterManager.Create(", output);
		}

		[Theory]
		[InlineData("StageButton", "StageSelect000")]
		[InlineData("EndlessButton", "Endress")]
		[InlineData("RankingButton", "Ranking")]
		public void EachModeButtonLoadsItsScene(string button, string scene)
		{
			// Ten frames pass before show and click so the mode window is listed when the button
			// is pressed.
			string output = StartRunner.Run(ToModeSelect + "frames 10\nshow ModeWindow\nclick " + button + "\nwait\nshow\nquit\n");
			Assert.Contains("TrackEvent(\"UA-0000000-0\", \"Title\", \"Click\", \"Title_Play\", 1)", output);
			Assert.Contains("scene ModeSelect, frame", output);
			Assert.Contains("    " + button + " (", output);
			Assert.Contains("scene " + scene + ", frame", output);
			// Leaving the mode screen hides the GameFeat icons.
			Assert.Contains("GameFeatUnityPlugin.invisibleIconAd", output.Substring(output.IndexOf("click " + button)));
		}

		[Fact]
		public void LoginBonusCountsStreakAndTotalAndGrantsTheDaysItem()
		{
			// The lambda captures this local, so reassigning today below moves the server's clock
			// for the next run.
			DateTime today = new DateTime(2026, 3, 2, 12, 0, 0);
			using var server = GameServer.Start(0, null, () => today, TextWriter.Null);
			string address = "http://127.0.0.1:" + server.Port;
			// The same folder is passed to both runs so the second day starts from the first day's
			// save.
			string dataDir = StartRunner.NewDataDir();
			string commands = ToModeSelect + "frames 60\nshow LoginBonus\nclick LoginBonusCloseButton\nframes 1\nshow LoginBonus\nquit\n";

			string day1 = StartRunner.Run(commands, dataDir, address);
			Assert.Contains("ContinueLabel (320,300) text=\"連続ログイン1日目\"", day1);
			Assert.Contains("TotalLabel (320,250) text=\"通算ログイン1日目\"", day1);
			Assert.Contains("    bonus_0_0 (180,600)\n      BonusFrame (180,600) sprite=login_bonus_frame_2", day1);
			Assert.Contains("(no active object named LoginBonus)", day1);
			Assert.Equal(6, SavedInt(dataDir, SaveData.tbl_data_int_index.chancePoint));

			today = today.AddDays(1);
			string day2 = StartRunner.Run(commands, dataDir, address);
			Assert.Contains("text=\"連続ログイン2日目\"", day2);
			Assert.Contains("text=\"通算ログイン2日目\"", day2);
			Assert.Contains("    bonus_1_0 (320,600)\n      BonusFrame (320,600) sprite=login_bonus_frame_2 [UISprite]\n      BonusIcon (320,600)", day2);
			// Day two's item raises continuePoint to 2 and leaves chancePoint at the 6 it had
			// after day one.
			Assert.Equal(2, SavedInt(dataDir, SaveData.tbl_data_int_index.continuePoint));
			Assert.Equal(6, SavedInt(dataDir, SaveData.tbl_data_int_index.chancePoint));
		}

		[Fact]
		public void LoginBonusOnlyOnceADayAndAGapRestartsTheStreak()
		{
			DateTime today = new DateTime(2026, 3, 2, 12, 0, 0);
			using var server = GameServer.Start(0, null, () => today, TextWriter.Null);
			string address = "http://127.0.0.1:" + server.Port;
			string dataDir = StartRunner.NewDataDir();
			string commands = ToModeSelect + "frames 60\nshow LoginBonus\nquit\n";

			StartRunner.Run(commands, dataDir, address);
			// A second run on the same server day shows no bonus and leaves the total at 1.
			string again = StartRunner.Run(commands, dataDir, address);
			Assert.Contains("(no active object named LoginBonus)", again);
			Assert.Equal(1, SavedInt(dataDir, SaveData.tbl_data_int_index.totalLoginDay));

			// Moving two days ahead skips a day, so the streak restarts at 1 while the total
			// becomes 2.
			today = today.AddDays(2);
			string later = StartRunner.Run(commands, dataDir, address);
			Assert.Contains("text=\"連続ログイン1日目\"", later);
			Assert.Contains("text=\"通算ログイン2日目\"", later);
			Assert.Equal(1, SavedInt(dataDir, SaveData.tbl_data_int_index.continueLoginTotal));
			// Only the first run and this one get a checkUtil reply granting the bonus, so two
			// such replies are counted.
			Assert.Equal(2, server.Requests.Count(r => r.Endpoint == "user/checkUtil" && r.ReplyBody.Contains("\"bonus_flg\":1")));
		}

		[Theory]
		[InlineData("2", true)]
		[InlineData("1", false)]
		public void ModeSelectRollsTheGameFeatIconAndOfferWallByTheAdList(string seed, bool shown)
		{
			using var server = GameServer.Start(0, null, null, TextWriter.Null);
			// The seed command fixes the random roll: with seed 2 the GameFeat icon and offer wall
			// are shown, with seed 1 neither is.
			string output = StartRunner.Run("seed " + seed + "\n" + ToModeSelect + "frames 10\nclick GameFeatTarget\nquit\n", null, "http://127.0.0.1:" + server.Port);
			// Only output from the ModeSelect scene onward is searched, so calls made on the title
			// screen do not count.
			string modeSelect = output.Substring(output.IndexOf("[Engine] scene ModeSelect"));
			Assert.Equal(shown, modeSelect.Contains("GameFeatUnityPlugin.visibleIconAd"));
			Assert.Equal(shown, modeSelect.Contains("GameFeatAppController.show(currentActivity)"));
			Assert.DoesNotContain("[Error]", output);
		}
	}
}
