/*
 * Drives the game from its first scene to the stage map with a fixed command prefix, then runs
 * each test's script against a local GameServer. The server can be seeded with a JSON data file
 * and a fixed clock, which makes lock countdowns and weekday buttons predictable. Run and After
 * work as a pair: Run collects the runner's printed output and the requests the server recorded,
 * and After cuts that output down to what one command printed, so each assertion reads the right
 * moment. Data and Claim50 set up a player who has cleared fifty Normal stages.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Stubs.Server;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The stage map (StageSelect000) through the start: stage icons and the ready window, play and lives, the
	/// Difficult and weekday/event worlds, unlocks and pre-stage items, the play lock, the item and diamond shops,
	/// presents, settings and the name input.
	/// </summary>
	public class StageSelectTests
	{
		/// <summary>
		/// Every script sent through Run starts with this prefix, so its commands begin on the
		/// stage map with loading finished.
		/// </summary>
		private const string ToStageSelect = "wait\nclick PlayButton\nwait\nclick StageButton\nwait\n";

		// Presents that give 3 diamonds and clear Normal stages 1-50 (the play lock stage) at the given stars,
		// then Difficult stage 1; ad 21 shows every weekday button and the event world.
		private static string Data(int stars)
		{
			// The stars argument is spliced into the JSON as a bare number, so the JSON stays
			// valid only for integer input. The tests pass 2 or 3, and the lock window reads
			// 100/120 with 2.
			return "{ \"adList\": [ { \"id\": 21, \"percentage\": 1, \"state01\": 1, \"state02\": 1, \"state03\": 1, \"state04\": 1, \"state05\": 1, \"state06\": 1 } ],\n"
				+ "\"currentEvent\": { \"eventId\": 1, \"eventStartDatetime\": \"-7 00:00\", \"eventEndDatetime\": \"+7 23:00\", \"ttlStartDatetime\": \"-7 00:00\", \"ttlEndDatetime\": \"+6 23:00\" },\n"
				+ "\"presents\": [ { \"id\": 1, \"presentType\": 21, \"elementVolume\": 3, \"insertDatetime\": \"-1 10:00\", \"userMessage\": \"Diamonds\" },\n"
				+ "{ \"id\": 2, \"presentType\": 31, \"elementId\": " + stars + ", \"elementVolume\": 50, \"insertDatetime\": \"-1 10:00\", \"userMessage\": \"Stages\" },\n"
				+ "{ \"id\": 3, \"presentType\": 32, \"elementId\": 2, \"elementVolume\": 1, \"insertDatetime\": \"-1 10:00\", \"userMessage\": \"Hard\" } ] }";
		}

		// Claims the diamonds and the 50 stages from the gift window (the stage unlock reloads the map).
		private const string Claim50 = "click GiftButton\nframes 2\nclick GetButton\nclick GetButton\nwait\n";

		/// <summary>
		/// data null leaves the file null, so the server starts with no seed file. now null leaves
		/// the clock null instead of fixing the time.
		/// </summary>
		private static string Run(string commands, out List<ServerRequest> requests, string data = null, DateTime? now = null)
		{
			string file = null;
			if (data != null)
			{
				// Each seeded run writes server.json into a fresh directory from NewDataDir, so
				// runs do not share data files.
				file = Path.Combine(StartRunner.NewDataDir(), "server.json");
				File.WriteAllText(file, data);
			}
			// The lambda returns the same instant on every call, so countdowns such as the event's
			// days left come out the same on each run.
			Func<DateTime> clock = now.HasValue ? () => now.Value : null;
			// The game URL is built from server.Port, not from the 0 passed in. The using
			// declaration disposes the server when Run returns.
			using var server = GameServer.Start(0, file, clock, TextWriter.Null);
			// quit is appended so the runner ends after the test's own commands.
			string output = StartRunner.Run(ToStageSelect + commands + "quit\n", null, "http://127.0.0.1:" + server.Port);
			// ToList copies the recorded requests while the server is still alive, before the
			// using declaration disposes it.
			requests = server.Requests.ToList();
			// Every test that goes through Run fails if the game logged any error, even when its
			// own assertions pass.
			Assert.DoesNotContain("[Error]", output);
			return output;
		}

		// What a command printed, up to the next command: its last run, or its first when first is set.
		private static string After(string output, string command, bool first = false)
		{
			// The match includes the prompt and the newline, so "show PlayLock" does not match
			// "show PlayLockWindow".
			string line = "> " + command + "\n";
			// Without first, the last run of the command wins. That is why several tests can use
			// the same show command before and after a change.
			int i = first ? output.IndexOf(line, StringComparison.Ordinal) : output.LastIndexOf(line, StringComparison.Ordinal);
			// A missing command fails with the command text as the message, instead of failing
			// later in Substring.
			Assert.True(i >= 0, command);
			// Searching from i+2 skips the match's own "> " and finds the next command line. For
			// "> show A\nX\n> quit", end is 10 and the slice is "> show A\nX".
			int end = output.IndexOf("\n> ", i + 2, StringComparison.Ordinal);
			// The slice keeps the command line itself. When no later command follows, the slice
			// runs to the end of the output.
			return end < 0 ? output.Substring(i) : output.Substring(i, end - i);
		}

		[Fact]
		public void TappingAStageIconOpensItsReadyWindowAndPlayCostsALife()
		{
			// The first "show ReadyWindow" comes after a tap on locked stage 002, and the second
			// after open stage 001. The two "show LifePlusText" calls bracket Play and 25 frames.
			string output = Run("show 060\nclick 002\nshow ReadyWindow\nclick 001\nshow ReadyWindow\nshow LifePlusText\nclick PlayButton\nframes 25\nshow LifePlusText\nwait\n", out _);
			// Normal mode: 60 stages, only stage 1 open; a locked icon does nothing.
			Assert.Contains("ステージトータル60", output);
			Assert.Contains("060 (120,1280) [StageIcon, BoxCollider]", output);
			Assert.Contains("(no active object named ReadyWindow)", output);
			// Read from the last "show ReadyWindow", the one after the open stage 001 was tapped.
			Assert.Contains("  PlayButton (320,280) sprite=button_play", After(output, "show ReadyWindow"));
			Assert.Contains("  NendAdIconTarget (320,160) scale=80,80", After(output, "show ReadyWindow"));
			Assert.Contains("Title (395,370) text=\" \"", output);
			// Six lives (the day's login bonus) show as +1; the heart plays, then a life goes and the stage loads.
			Assert.Contains("LifePlusText (160,900) text=\"+1\"", After(output, "show LifePlusText", true));
			Assert.Contains("LifePlusText (160,900) text=\" \"", After(output, "show LifePlusText"));
			// The last "wait" is the one after Play, so this checks the stage's page view and not
			// the prefix's scene loads.
			Assert.Contains("TrackPageView(\"UA-0000000-0\", \"Stage001\")", After(output, "wait"));
		}

		[Fact]
		public void TheDogWalksToTheCurrentStageIconAndStandsThere()
		{
			// The 4000 frames leave the dog time to finish its walk before its sprite is read.
			string output = Run("click 001\nframes 4000\nshow Dog\n", out _);
			Assert.Contains("Sprite (120,180) sprite=frame_6_9", After(output, "show Dog"));
		}

		[Fact]
		public void FirstClearOfStageFourOpensStageFiveAndUnlocksTheBombForTheReadyWindow()
		{
			string clears = "";
			for (int i = 1; i <= 4; i++)
			{
				// Each pass plays stage i, fakes a clear by sending OpenClear to StageModeManager,
				// and goes back with StageBack. For i from 1 to 4 the names run 001 to 004.
				clears += "click 00" + i + "\nclick PlayButton\nwait\nsend StageModeManager OpenClear\nsend StageModeManager StageBack\nwait\nframes 60\n";
			}
			// The first BombBlock tap is read from DraggablePanel and the second from Panel, so
			// the check mark is seen set and then cleared.
			string output = Run(clears + "frames 60\nshow UnlockWindow\nshow BombBlock\nclick BombBlock\nshow DraggablePanel\nclick BombBlock\nshow Panel\nshow StageStarNum\n", out _);
			string unlock = After(output, "show UnlockWindow");
			Assert.Contains("UnlockItemSprite (320,580) sprite=block_16_1", unlock);
			Assert.Contains("UnlockItemName (320,480) text=\"爆弾ブロック\"", unlock);
			// The granted bomb is listed unlocked; a tap checks it for the next stage, a second tap unchecks it.
			Assert.Contains("Title (395,370) text=\"x1\"", After(output, "show BombBlock"));
			Assert.DoesNotContain("Lock (395,420)", After(output, "show BombBlock"));
			Assert.Contains("Check (425,450) sprite=check", After(output, "show DraggablePanel"));
			Assert.DoesNotContain("Check (425,450)", After(output, "show Panel"));
			Assert.Contains("StageStarNum (420,900) text=\"12\"", output);
		}

		[Fact]
		public void PresentsAreListedClaimedAndMovedToTheHistory()
		{
			// There is no seed data here, so the server's own present list is used. The GetButton
			// taps claim its first two rows.
			string output = Run("click GiftButton\nframes 2\nshow GiftWindow\nclick GetButton\nclick GetButton\nclick RecordTab\nframes 2\nshow GiftDraggablePanel\nshow LifePlusText\n", out var requests);
			string list = After(output, "show GiftWindow");
			Assert.Contains("GiftText (270,750) text=\"Continue ticket\"", list);
			Assert.Contains("GetLabel (540,730) text=\"受け取る\"", list);
			Assert.Contains("text=\"バージョン未対応\"", list);
			// Equal compares in order, so the presents must be claimed in list order, 1 and then
			// 2.
			Assert.Equal(new[] { "1", "2" }, requests.Where(r => r.Endpoint == "user/requestPresentItem").Select(r => r.Form["present_id"]));
			// The history holds the two claimed rows with their claim time and no get button; 2 lives were added.
			string history = After(output, "show GiftDraggablePanel");
			Assert.Contains("GiftText (270,645) text=\"Lives\"", history);
			Assert.DoesNotContain("GetButton", history);
			Assert.DoesNotContain("Hammer", history);
			Assert.Contains("LifePlusText (160,900) text=\"+3\"", After(output, "show LifePlusText"));
		}

		[Fact]
		public void APresentWhoseClaimFailsIsNotGranted()
		{
			// This test uses a Session directly instead of Run, so the server can be stopped in
			// the middle of the session. There is no error check here, since the failed claim may
			// log one.
			using var server = GameServer.Start(0, null, null, TextWriter.Null);
			using var game = new StageTests.Session("http://127.0.0.1:" + server.Port);
			// The list is read, then the server goes away before the lives are claimed.
			game.Run(ToStageSelect + "click GiftButton\nframes 2");
			// The gift list is already shown at this point, so only the claims meet a server that
			// is gone.
			server.Stop();
			// Lives stay at +1, which shows the failed claims added nothing.
			Assert.Contains("LifePlusText (160,900) text=\"+1\"", game.Run("click GetButton\nclick GetButton\nwait\nshow LifePlusText"));
		}

		[Fact]
		public void AnEventOverTheNewYearIsOpenInDecember()
		{
			// The relative dates are replaced by month-day dates that span the new year. From 28
			// December 10:00 to 5 January 23:00, eight whole days remain.
			string data = Data(2).Replace("-7 00:00", "12-20 00:00").Replace("+7 23:00", "01-05 23:00").Replace("+6 23:00", "01-05 23:00");
			string output = Run(Claim50 + "click EventWorldButton\nframes 2\nshow EventWindow\n", out _, data, new DateTime(2026, 12, 28, 10, 0, 0));
			Assert.Contains("Date (470,590) text=\"残り8日\"", After(output, "show EventWindow"));
		}

		[Fact]
		public void ItemShopSpendsDiamondsAndWithTooFewOpensTheDiamondShopWhosePurchaseStaysUnpaid()
		{
			// Only the first GetButton is tapped, claiming just the 3 diamonds. The bomb then
			// costs 2, so the balance drops from 3 to 1 before the life limit is tried.
			string output = Run("click GiftButton\nframes 2\nclick GetButton\nclick GiftCloseButton\nclick ShopButton\nclick ShopBombButton\nshow BuyDiamondWindow\nclick ExchangeButton\nshow ShopBombText\nshow DiamondNum\n"
				+ "click ShopLifeLimitButton\nclick ExchangeButton\nshow DiamondShopWindow\nclick Diamond2Button\nshow BuyWindow\nclick PurchaseButton\nframes 2\nshow BuyWindow\nshow DiamondNum\n", out var requests, Data(2));
			Assert.Contains("PriceText (320,360) text=\"x2\"", After(output, "show BuyDiamondWindow"));
			Assert.Contains("ShopBombText (420,300) text=\"x3\"", output);
			Assert.Contains("DiamondNum (540,900) text=\"1\"", After(output, "show DiamondNum"));
			var items = requests.Single(r => r.Endpoint == "history/insertUserItems");
			// The keys are read in the order category, usage, before, after: 3 minus 2 leaves 1.
			Assert.Equal(new[] { "15", "2", "3", "1" }, new[] { "item_category", "coin_usage", "coin_before", "coin_after" }.Select(k => items.Form[k]));
			// 15 for the life limit is too many: the plus button's diamond shop opens with its prices.
			Assert.Contains("Price2 (420,630) text=\"￥460\"", After(output, "show DiamondShopWindow"));
			Assert.Contains("PackTitle (320,730) text=\"にんじん x6\"", After(output, "show BuyWindow", true));
			Assert.Contains("[Billing] purchaseProduct diamond_02 (unpaid)", output);
			// The unpaid purchase closes BuyWindow without recording a purchase on the server.
			Assert.Contains("(no active object named BuyWindow)", After(output, "show BuyWindow"));
			Assert.DoesNotContain(requests, r => r.Endpoint == "history/insertUserPurchase");
		}

		[Fact]
		public void PlayLockAtStageFiftyHoldsAgainstATapOnPlayShowsItsCountdownAndADiamondLiftsIt()
		{
			// The first play tap at stage 051 hits the lock. The diamond unlock and 40 frames
			// close the window, and the second tap at 051 plays.
			string output = Run(Claim50 + "click 051\nshow PlayLock\nclick PlayButton\nwait\nshow PlayLockWindow\nclick UnlockByCarrotButton\nclick ExchangeButton\nframes 40\nshow PlayLockWindow\nclick ReadyCloseButton\nclick 051\nshow PlayLock\nclick PlayButton\nwait\n", out var requests, Data(2));
			Assert.Contains("PlayLock (320,280) sprite=frame_6_lock", After(output, "show PlayLock", true));
			// The lock lies over Play: the tap opens the lock window and the stage does not start.
			Assert.Contains("> click PlayButton\n[Start] the tap at PlayButton (320,280) lands on PlayLock\n", output);
			// Exactly one Stage scene load in the whole output proves that the locked tap started
			// nothing.
			Assert.Single(System.Text.RegularExpressions.Regex.Matches(output, @"\[Engine\] scene Stage\n"));
			string window = After(output, "show PlayLockWindow", true);
			// Only the prefix of the countdown is matched, since the clock is not fixed here and a
			// few seconds pass while the script runs.
			Assert.Contains("時間でアンロック[FFFFFF]\\n47:59:5", window);
			Assert.Contains("スターでアンロック[FFFFFF]\\n100/120", window);
			Assert.Contains("(no active object named PlayLockWindow)", After(output, "show PlayLockWindow"));
			Assert.Contains("(no active object named PlayLock)", After(output, "show PlayLock"));
			Assert.Contains("[Engine] scene Stage\n", After(output, "wait"));
			// Single also asserts that the diamond unlock was the only item exchange posted.
			Assert.Equal("17", requests.Single(r => r.Endpoint == "history/insertUserItems").Form["item_category"]);
		}

		[Fact]
		public void EnoughStarsLiftThePlayLockWhenTheStageIsChosen()
		{
			// Data(3) gives enough stars, so no exchange is needed and the stage loads at once.
			string output = Run(Claim50 + "click 051\nshow PlayLock\nclick PlayButton\nwait\n", out var requests, Data(3));
			Assert.Contains("(no active object named PlayLock)", After(output, "show PlayLock"));
			Assert.Contains("[Engine] scene Stage\n", After(output, "wait"));
			var action = requests.Single(r => r.Endpoint == "history/insertUserAction");
			Assert.Equal(new[] { "50", "100", "51" }, new[] { "action_state01", "action_state02", "action_state03" }.Select(k => action.Form[k]));
		}

		[Fact]
		public void DifficultWorldListsItsOwnStagesWithTheTreasureChest()
		{
			// The second GetButton session claims the Difficult present, and its wait lets the map
			// reload in Difficult mode before Map is shown.
			string output = Run(Claim50 + "show DifficultWorld\nclick GiftButton\nframes 2\nclick GetButton\nwait\nshow Map\nclick 001\nshow TreasureWindow\nclick ReadyCloseButton\nclick 002\nshow TreasureWindow\n", out _, Data(2));
			// 49 cleared stages switch the Difficult button on; the hard present reloads the map in that mode.
			Assert.Contains("DifficultWorldButton (50,220) sprite=stage_icon_2 [BoxCollider, TouchMessage", After(output, "show DifficultWorld"));
			Assert.DoesNotContain("Unlock (50,220)", After(output, "show DifficultWorld"));
			Assert.Contains("ステージトータル3", output);
			Assert.Contains("極みステージ", output);
			Assert.DoesNotContain("011 (", After(output, "show Map"));
			Assert.Contains("TreasureSprite (320,580) sprite=frame_6_6", After(output, "show TreasureWindow", true));
			// Stage 002's window moves the treasure sprite left to make room for TreasureNum.
			// Stage 001's window centres the sprite.
			Assert.Contains("TreasureSprite (256,580) sprite=frame_6_5", After(output, "show TreasureWindow"));
			Assert.Contains("TreasureNum (416,580)", After(output, "show TreasureWindow"));
		}

		[Fact]
		public void EventWindowUnlocksTodaysWeekdayButtonWhichOpensThatWorld()
		{
			// 14 December 2026 is a Monday. The window is opened once before Claim50, while
			// locked, and once after.
			string output = Run("show EventWorldButton\nclick EventWorldButton\nframes 2\nshow EventWindow\n" + Claim50 + "show EventWorldButton\nclick EventWorldButton\nframes 2\nshow EventWindow\nclick MondayButton\nwait\nshow Header\n", out _, Data(2), new DateTime(2026, 12, 14, 10, 0, 0));
			// Before 14 cleared stages the event world is locked, its collider off: a tap there opens nothing.
			Assert.Contains("EventWorldButton (50,300) sprite=frame_9_2 [BoxCollider(off)", output);
			Assert.Contains("[Start] nothing to tap at EventWorldButton (50,300)", output);
			Assert.Contains("(no active object named EventWindow)", After(output, "show EventWindow", true));
			Assert.Contains("EventWorldButton (50,300) sprite=stage_icon_3", output);
			string window = After(output, "show EventWindow");
			// Monday 10:00 by the server: only Monday's button and the running event stay, the event on top.
			Assert.Contains("MondayButton (320,510)", window);
			// At Monday 10:00, 14 hours of the day remain.
			Assert.Contains("Date (470,510) text=\"残り14時間\"", window);
			Assert.Contains("EventButton (320,590)", window);
			Assert.Contains("Date (470,590) text=\"残り6日\"", window);
			Assert.DoesNotContain("TuesdayButton", window);
			Assert.Contains("ステージトータル2", output);
			Assert.DoesNotContain("BackButton", After(output, "show Header"));
			Assert.Contains("DifficultWorldButton (50,220) sprite=stage_icon_1", After(output, "show Header"));
		}

		[Fact]
		public void SettingsMuteStopsTheMusicAndOpenThePrivacyPage()
		{
			// The first "show MainManager" runs before the Sound tap, so only it reports
			// "playing".
			string output = Run("show MainManager\nclick SettingButton\nclick SoundButton\nclick NotificationButton\nshow SettingWindow\nshow MainManager\nclick PrivacyButton\n", out _);
			Assert.Contains("MainManager (320,480) playing [AudioSource, MainManager]", output);
			Assert.Contains("MainManager (320,480) [AudioSource, MainManager]", After(output, "show MainManager"));
			Assert.DoesNotContain("SoundCheck", After(output, "show SettingWindow"));
			Assert.DoesNotContain("NotificationCheck", After(output, "show SettingWindow"));
			Assert.Contains("[Application] OpenURL http://www.gamestudio.example/policy.html", output);
		}

		[Fact]
		public void SettingsFacebookLinkedAgainWhileTheFriendIconsLoad()
		{
			// Linked, unlinked and linked again: the first login's icon loading must not index the new, emptied lists.
			string output = Run("click SettingButton\nclick FacebookToggleButton\nframes 1\nclick FacebookToggleButton\nclick FacebookToggleButton\nwait\nshow SettingWindow\n", out _);
			// After three toggles the account ends up linked, and Run's error check catches any
			// bad index from the first login's icon loading.
			Assert.Contains("FacebookCheck (470,480) sprite=check", After(output, "show SettingWindow"));
		}

		[Fact]
		public void NameInputIsAskedOnceAndPostsTheName()
		{
			// After OK, the map is reloaded through SceneManager2, and the last show checks that
			// the window is not asked again.
			string output = Run("show NameInputWindow\nclick NameOKButton\nsend SceneManager2 Load StageSelect000\nwait\nshow NameInput\n", out var requests);
			Assert.Contains("Text (320,480) text=\"名前を入力してください\"", output);
			Assert.Contains("NameDisplay (320,480) text=\"Player\" [InputName, UILabel]", output);
			Assert.Contains(requests, r => r.Endpoint == "user/updateUserStatus" && r.Form["user_name"] == "Player");
			Assert.DoesNotContain("NameInputWindow (", After(output, "show NameInput"));
		}

		[Fact]
		public void WithoutLivesPlayOpensTheLifeExchangeInstead()
		{
			string plays = "";
			// Six plays use up the six lives from the day's login bonus, so the seventh tap on
			// Play has none left.
			for (int i = 0; i < 6; i++)
			{
				plays += "click 001\nclick PlayButton\nwait\nsend StageModeManager StageBack\nwait\n";
			}
			string output = Run(plays + "click 001\nclick PlayButton\nframes 30\nshow BuyDiamondWindow\n", out _);
			Assert.Contains("ItemTitle (320,730) text=\"ライフポイントx5\"", After(output, "show BuyDiamondWindow"));
			// The exchange window opens while the map scene stays loaded, instead of the stage
			// starting.
			Assert.Contains("scene StageSelect000", After(output, "show BuyDiamondWindow"));
		}
	}
}
