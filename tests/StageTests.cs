/*
 * Drives the Stage and Endless scenes through the start program, either as one scripted run with
 * StartRunner or as an interactive Session that reads each answer before sending more. Session
 * lets a drag follow the hint the game shows: PlayHint reads HintMark's position and drags across
 * it, and PlayToResult repeats that until a result window appears. Assertions match the text
 * `show` prints, the stage records from StageData, and the requests a stub GameServer recorded.
 * Cell and Repeat build and slice scripts, while ToStage and ToDefaultStage open a stage from the
 * map or directly.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Stubs.Server;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The "Stage" and "Endress" scenes through the start: boards laid out from the stage records, drags over the
	/// blocks `show` lists, missions, clear and game over, items, tutorials and talks, endless mode, dialogs and ads.
	/// </summary>
	public class StageTests
	{
		/// <summary>
		/// Opens stage n from the first map: the camera target icon selects n before Play. The
		/// tests pair ToStage(8) with StageData.Get(7, ...), so record index is n - 1.
		/// </summary>
		private static string ToStage(int n)
		{
			return "wait\nsend SceneManager2 Load StageSelect000\nwait\nclick 001\nwait\nsend StageSelectManager SetCameraTargetIcon " + n + "\nclick PlayButton\nwait\n";
		}

		/// <summary>
		/// Loads the Stage scene directly and gives it 60 frames to settle; later tests show this
		/// stage starts with 20 moves.
		/// </summary>
		private const string ToDefaultStage = "wait\nsend SceneManager2 Load Stage\nwait\nframes 60\n";

		/// <summary>A drag from block (7,0) to (7,1) and back: one move that leaves the board as it was.</summary>
		private const string EmptyMove = "down 64 252\nmove 128 252\nframes 4\nmove 64 252\nframes 4\nup\nframes 30\n";

		private static string Repeat(string s, int n)
		{
			return string.Concat(Enumerable.Repeat(s, n));
		}

		/// <summary>The lines `show` printed for block (r,c).</summary>
		private static string Cell(string output, int r, int c)
		{
			// Takes the header line of block (r,c) plus its children, which are indented by four
			// or more spaces; the space before "(" keeps Block1_1 from matching Block1_10.
			return Regex.Match(output, "Block" + r + "_" + c + @" \(.*\n( {4,}.*\n)*").Value;
		}

		/// <summary>
		/// The start run as a person plays: commands typed one batch at a time, each answer read before the next,
		/// so that a drag can follow the hint the game shows.
		/// </summary>
		internal sealed class Session : IDisposable
		{
			private readonly Process process;

			public Session(string server = "http://127.0.0.1:1")
			{
				// Standard error is redirected and drained by an empty handler so a full pipe
				// cannot stall the child; each session gets a fresh data folder.
				var info = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
				info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Start.dll"));
				info.Environment["GAME_DATA_DIR"] = StartRunner.NewDataDir();
				info.Environment["GAME_SERVER"] = server;
				process = Process.Start(info);
				process.ErrorDataReceived += (s, e) => { };
				process.BeginErrorReadLine();
			}

			public string Run(string commands)
			{
				// A show of an object that never exists marks the end of the batch, so reading
				// stops at its "(no active object" line and the answer holds only this batch's
				// output. It also stops at end of stream.
				process.StandardInput.Write(commands.Replace("\r", "") + "\nshow EndOfAnswer\n");
				process.StandardInput.Flush();
				var sb = new StringBuilder();
				string line;
				while ((line = process.StandardOutput.ReadLine()) != null && line != "(no active object named EndOfAnswer)")
				{
					sb.Append(line).Append('\n');
				}
				return sb.ToString();
			}

			/// <summary>Waits for the hint and drags one block of the pair onto the other; false when none shows.</summary>
			public bool PlayHint()
			{
				// Returns false when no hint shows or the result window is already open.
				string output = Run("frames 100\nshow HintMark\nshow ResultWindow");
				Match m = Regex.Match(output, @"HintMark \((\d+),(\d+)\)( angle=90)?");
				if (!m.Success || output.Contains("ResultWindow ("))
				{
					return false;
				}
				int x = int.Parse(m.Groups[1].Value), y = int.Parse(m.Groups[2].Value);
				// The hint sits between the pair, 32 px to each side: angle=90 gives dx 32, dy 0,
				// otherwise dx 0, dy 32. HintMark (200,300) without angle drags from 200,268
				// through 200,300 to 200,332.
				int dx = m.Groups[3].Success ? 32 : 0, dy = 32 - dx;
				Run($"down {x - dx} {y - dy}\nmove {x} {y}\nmove {x + dx} {y + dy}\nup\nframes 60");
				return true;
			}

			/// <summary>Plays hints until the result window opens.</summary>
			public void PlayToResult()
			{
				// At most 30 hints; the result is checked after 30 frames before each, and the
				// loop ends quietly if it never opens.
				for (int i = 0; i < 30 && !Run("frames 30\nshow ResultWindow").Contains("ResultWindow ("); i++)
				{
					PlayHint();
				}
			}

			public void Dispose()
			{
				// Asks the game to quit and closes input, then kills it if it has not exited
				// within 60 seconds.
				process.StandardInput.Write("quit\n");
				process.StandardInput.Close();
				if (!process.WaitForExit(60000))
				{
					process.Kill();
				}
				process.Dispose();
			}
		}

		[Fact]
		public void StageRecordLaysOutTheBoardAndTheHintedDragSwapsReleasesAndCountsAMove()
		{
			using var game = new Session();
			string output = game.Run(ToStage(8) + "show Board\nshow HUD");
			// The layout is row-major with 9 cells per row, so 72 + c is row 8, the bottom row; a
			// '3' there means no plate sprite on that block.
			string layout = StageData.Get(7, StageData.DataOffset.Layout);
			for (int c = 0; c < 9; c++)
			{
				Assert.Matches("Sprite .* sprite=block_[1-4]_1", Cell(output, 0, c));
				string cell = Cell(output, 8, c);
				Assert.Contains("sprite=block_11_1", cell);
				Assert.Equal(layout[72 + c] != '3', cell.Contains("PlateSprite ("));
			}
			Assert.Contains("RestTouch (320,920) text=\"" + StageData.Get(7, StageData.DataOffset.TouchTotal) + "\"", output);
			// The mission count shown is the number of layout characters found in the set
			// "124578ef".
			Assert.Matches("MissionPlate .*\n.*\n.*text=\"x" + layout.Count(ch => "124578ef".Contains(ch)) + "\"", output);
			Assert.True(game.PlayHint());
			output = game.Run("show RestTouch\nshow Score");
			// One hinted drag is expected to leave 24 moves and a non-zero score.
			Assert.Contains("RestTouch (320,920) text=\"24\"", output);
			Assert.DoesNotContain("Number (520,920) text=\"0\"", output);
		}

		[Fact]
		public void HammerReleasePlacesAPooledEffectAtTheBlockRainbowOpensItsShopAndAFoundDiamondIsKept()
		{
			// The hammer at 320,380 leaves no hammer stock, Rainbow opens its x3 buy window, and
			// CheckItemGet's found item raises the diamond count to 1.
			string output = StartRunner.Run(ToDefaultStage + "click HammerButton\ndown 320 380\nup\nshow BlockEffectManager\nframes 1\nshow RestHammer\n"
				+ "click RainbowButton\nframes 20\nshow ItemBuyWindow\nclick ItemBuyWindowCancelButton\nframes 20\n"
				+ "send StageModeManager CheckItemGet\nframes 20\nshow ItemGetWindow\nclick ItemGetOKButton\nframes 20\nshow DiamondCount\nquit\n");
			Assert.Contains("ReleaseEffect(Clone) (320,380) [ParticleSystem, ReleaseEffect", output);
			Assert.Contains("RestHammer (110,720) text=\"x0\"", output);
			Assert.Contains("Title (320,630) text=\"レインボーブロック x3\"", output);
			Assert.Contains("GetItemName (320,480) text=\"[FF0000]アイテム[000000]発見\"", output);
			Assert.Contains("DiamondCount (320,870) text=\"1\"", output);
		}

		[Fact]
		public void StageOneTalksTeachesClearsWithStarsSavedAndLeadsToStageTwo()
		{
			using var server = GameServer.Start(0, null, null, TextWriter.Null);
			using var game = new Session("http://127.0.0.1:" + server.Port);
			string output = game.Run(ToStage(1) + "show TalkEvent");
			Assert.Contains("Face (160,780) sprite=chara_user", output);
			Assert.Contains("text=\"ここが噂の財宝が隠されている\\nという南国列島か\"", output);
			// The information dialog and three talk pages are dismissed before the tutorial and
			// missions are checked.
			output = game.Run("click InformationOKButton\nclick TalkOKButton\nclick TalkOKButton\nclick TalkOKButton\nframes 2\nshow TalkEvent\nshow Tutorial\nshow Missions");
			Assert.Contains("(no active object named TalkEvent)", output);
			Assert.Contains("text=\"敵が倒れるまで\\n色を3つそろえよう\"", output);
			Assert.Contains("MissionEnemy (120,810)", output);
			game.PlayToResult();
			output = game.Run("frames 120\nshow ResultWindow\nshow Score");
			Assert.Contains("ClearLogo (320,780) sprite=logo_clear [UISprite]", output);
			Assert.Contains("star_3 (200,580)", output);
			Assert.Contains("RetryLogo (220,280) sprite=logo_20", output);
			// The HUD score is read, then expected again in the result window.
			string score = Regex.Match(output, "Number \\(520,920\\) text=\"(\\d+)\"").Groups[1].Value;
			Assert.Contains("ResultScore (360,480) text=\"" + score + "\"", output);
			Assert.Contains(server.Requests, r => r.Endpoint == "history/insertUserAction" && r.Form["action_category"] == "4" && r.Form["action_state02"] == "3");
			// disp_type 2 is requested on the clear result, while the start dialog test expects 1.
			Assert.Contains(server.Requests, r => r.Endpoint == "user/loadIncentiveFlgResource" && r.Form["disp_type"] == "2");
			// From the clear result, the map shows stage 001 with three stars, and Play then opens
			// stage 2.
			output = game.Run("click RetryButton\nwait\nshow 001\nframes 100\nclick PlayButton\nwait\nshow StageNumber\nshow Tutorial");
			Assert.Contains("Star3 (140,450) sprite=star", output);
			Assert.Contains("StageNumber (120,920) text=\"2\"", output);
			Assert.Contains("text=\"後ろのパネルを壊そう\"", output);
		}

		[Fact]
		public void OutOfMovesOffersTheContinueThenTheShopThenGameOverAndRetryCostsALife()
		{
			using var server = GameServer.Start(0, null, null, TextWriter.Null);
			// 20 empty moves use up the default stage's 20 moves, and the continue adds 5. Five
			// more end them again; with no ticket left, Yes opens the ticket shop, then the
			// diamond shop. No then leads to game over, and Retry restarts with 20 moves.
			string output = StartRunner.Run(ToDefaultStage + Repeat(EmptyMove, 20) + "show ContinueWindow\nclick ContinueYesButton\nframes 10\nshow RestTouch\nshow RestContinue\n"
				+ Repeat(EmptyMove, 5) + "click ContinueYesButton\nframes 20\nshow TicketBuyWindow\nclick TicketBuyWindowOKButton\nframes 20\nshow DiamondShopWindow\n"
				+ "click DiamondPack2\nframes 20\nclick DiamondBuyOKButton\nframes 10\nclick DiamondShopCloseButton\nclick TicketBuyWindowCancelButton\nclick ContinueNoButton\nframes 90\nshow ResultWindow\n"
				+ "click FacebookButton\nwait\nshow FriendWindow\nclick FriendWindowCloseButton\nclick RetryButton\nwait\nshow HUD\nquit\n",
				null, "http://127.0.0.1:" + server.Port);
			Assert.Contains("Text (320,480) text=\"コンティニューしますか？\"", output);
			Assert.Contains("RestTouch (320,920) text=\"5\"", output);
			Assert.Contains("RestContinue (120,870) text=\"x0\"", output);
			Assert.Contains("Title (320,630) text=\"コンティニューチケット\"", output);
			Assert.Contains("Price (420,680) text=\"￥99\"", output);
			// The stage's packs read and request what BuyButton grants, as the map's do.
			Assert.Contains("Name (220,610) text=\"x6\"", output);
			Assert.Contains("purchaseProduct diamond_02 (unpaid)", output);
			// The result's Facebook button opens the friend list: one friend plays the app, one can be invited.
			Assert.Matches("FriendName .* text=\"Friend One\" \\[UILabel\\]\n +InviteButton .*\n +InviteButtonText", output);
			Assert.Matches("FriendName .* text=\"Friend Two\" \\[UILabel\\]\n +InviteButton .*\n +InvitedCheckMark", output);
			Assert.Contains("GameOverLogo (320,780) sprite=logo_gameover [UISprite]", output);
			Assert.Contains("RetryLogo (220,280) sprite=logo_19", output);
			// One retry costs one life, so RestLife drops to x4.
			Assert.Contains("RestLife (220,870) text=\"x4\"", output);
			Assert.Contains("RestTouch (320,920) text=\"20\"", output);
			// Both the continue used and the one declined are expected to log category 5.
			Assert.Equal(2, server.Requests.Count(r => r.Endpoint == "history/insertUserAction" && r.Form["action_category"] == "5"));
			Assert.Contains(server.Requests, r => r.Endpoint == "history/insertUserItems" && r.Form["item_category"] == "3");
		}

		[Fact]
		public void ContinueWindowClosedWhileItPopsInStaysClosed()
		{
			// The twentieth move waits only 2 frames, so the continue window is still scaling in
			// when No is clicked.
			string output = StartRunner.Run(ToDefaultStage + Repeat(EmptyMove, 19) + EmptyMove.Replace("frames 30", "frames 2")
				+ "show ContinueWindow\nclick ContinueNoButton\nframes 30\nshow ContinueWindow\nquit\n");
			// The window was still scaling in when No was tapped; the game over shows without it.
			Assert.Contains("ContinueWindow (320,480) scale=", output);
			Assert.Contains("(no active object named ContinueWindow)", output.Substring(output.LastIndexOf("> show ContinueWindow")));
		}

		[Fact]
		public void RetryWithNoLifeLeftOpensTheLifeShopAndTheMenuLeadsBackToTheMap()
		{
			// Five retries use up 5 lives; the sixth opens the life shop instead of a scene load,
			// so Stage loads 6 times in all.
			string output = StartRunner.Run(ToDefaultStage + Repeat("click MenuRetryButton\nwait\n", 5) + "show RestLife\nclick MenuRetryButton\nframes 20\nshow TicketBuyWindow\nclick TicketBuyWindowCancelButton\nclick MenuButton\nframes 20\nclick MenuBackButton\nwait\nquit\n");
			Assert.Contains("RestLife (220,870) text=\"x0\"", output);
			Assert.Contains("Title (320,630) text=\"ライフポイントx5\"", output);
			Assert.Equal(6, Regex.Matches(output, @"\[Engine\] scene Stage\n").Count);
			Assert.Matches(@"click MenuBackButton\n(.*\n)*\[Engine\] scene StageSelect000", output);
		}

		[Fact]
		public void PreStageBombIsPlacedAndAHammeredSlowBlockSlowsTimeWithoutCountingMoves()
		{
			// Two found items are collected first, then the Event1 map is opened, and a bomb is
			// taken and exchanged for before Play.
			string output = StartRunner.Run(ToDefaultStage + Repeat("send StageModeManager CheckItemGet\nclick ItemGetOKButton\nframes 20\n", 2)
				+ "send SceneManager2 Load StageSelect000\nwait\nsend StageSelectManager SetEvent1World\nsend SceneManager2 Load StageSelect000\nwait\n"
				+ "click 001\nwait\nclick BombBlock\nframes 20\nclick ExchangeButton\nframes 20\nclick BombBlock\nclick PlayButton\nwait\nshow Board\n"
				+ "click HammerButton\ndown 320 444\nup\nframes 2\nshow SlowUI\n" + EmptyMove + "show RestTouch\nquit\n");
			Assert.Contains("sprite=block_16_1", output.Substring(output.LastIndexOf("show Board")));
			// After the hammer hits the slow block, time runs at 0.2 and the following empty move
			// leaves 25 moves.
			Assert.Contains("timeScale 0.2\nSlowUI (320,640)", output);
			Assert.Contains("timeScale 0.2\nRestTouch (320,920) text=\"25\"", output);
		}

		[Fact]
		public void StageSevenTeachesTheItemsAndStageTwentyTalksAndShowsTheBossGauge()
		{
			string output = StartRunner.Run(ToStage(7) + "show Tutorial\nshow Board\nquit\n");
			Assert.Contains("text=\"アイテムを一番下に落とそう\"", output);
			Assert.Contains("sprite=block_8_1", output);
			output = StartRunner.Run(ToStage(20) + "show TalkEvent\nclick TalkOKButton\nclick TalkOKButton\nclick TalkOKButton\nframes 2\nshow BossGauge(Clone)\n"
				+ "click HammerButton\ndown 320 380\nup\nframes 30\nquit\n");
			Assert.Contains("Face (80,780) sprite=chara_normal2_1", output);
			// The hammered boss only takes damage: its fall back into place is counted like any other.
			Assert.DoesNotContain("fallTotal = -1", output);
			Assert.Contains("text=\"ピョッ!?お前が最近俺の島を\\n荒らしている\\nキャプテン・ラビットだな！？\"", output);
			Assert.Contains("Face (240,750) sprite=chara_1", output);
		}

		[Fact]
		public void StageTenTeachesToBreakTheBlocksNextToTheEnemy()
		{
			string output = StartRunner.Run(ToStage(10) + "show Tutorial\nquit\n");
			Assert.Contains("text=\"敵の隣のブロックを壊そう\"", output);
		}

		[Fact]
		public void TurningTheRainbowOffWhileTheHammerIsOnKeepsTheBoardStill()
		{
			using var server = GameServer.Start(0, null, null, TextWriter.Null);
			// Four gifts are collected before the stage is loaded; Rainbow is toggled on and off
			// while the hammer stays selected.
			string output = StartRunner.Run("wait\nclick PlayButton\nwait\nclick StageButton\nwait\nclick GiftButton\nframes 2\n" + Repeat("click GetButton\n", 4)
				+ "wait\nsend SceneManager2 Load Stage\nwait\nframes 60\nclick InformationOKButton\nframes 5\nclick HammerButton\nclick RainbowButton\nclick RainbowButton\n"
				+ EmptyMove + "show RestTouch\nshow RestHammer\nquit\n", null, "http://127.0.0.1:" + server.Port);
			// Moves stay at 20, the default total, so the drag spent no move, and the hammer stock
			// keeps the x2 the start dialog gives.
			Assert.Contains("RestTouch (320,920) text=\"20\"", output);
			Assert.Contains("RestHammer (110,720) text=\"x2\"", output);
		}

		[Fact]
		public void EndlessTimeRunsOnAfterTheBackKeyIsPressedTwiceOverTheMenu()
		{
			// Two Escape presses over the menu, then Resume; the remaining time is read twice, 90
			// frames apart.
			string output = StartRunner.Run("wait\nsend SceneManager2 Load Endress\nwait\nclick MenuButton\nframes 20\nclick MenuResumeButton\nframes 30\n"
				+ "key Escape\nkey Escape\nframes 20\nclick MenuResumeButton\nframes 20\nshow RestTime\nframes 90\nshow RestTime\nquit\n");
			MatchCollection times = Regex.Matches(output, "RestTime .* text=\"(\\d+)%\"");
			// A falling percentage shows that time still runs.
			Assert.True(int.Parse(times[1].Groups[1].Value) < int.Parse(times[0].Groups[1].Value));
		}

		[Fact]
		public void EndlessScoreIsKeptAsTheEndlessScoreAndTheResultOpensAndClosesEachTime()
		{
			using var game = new Session();
			// The Session stays open across both endless rounds, so the score and result state
			// carry over between batches.
			game.Run("wait\nsend SceneManager2 Load ModeSelect\nwait\nclick EndlessButton\nwait\nframes 30");
			Assert.True(game.PlayHint());
			string output = game.Run("frames 60\nshow Score\nclick EndButton\nframes 60\nshow ResultWindow\nclick ResultCloseButton\nframes 10\nshow ResultWindow");
			string score = Regex.Match(output, "Number \\(520,920\\) text=\"(\\d+)\"").Groups[1].Value;
			Assert.NotEqual("0", score);
			Assert.Contains("ResultScore (360,480) text=\"" + score + "\"", output);
			Assert.Contains("(no active object named ResultWindow)", output);
			// Play goes on, and a second end opens the result again, in full, with the new score.
			Assert.True(game.PlayHint());
			output = game.Run("frames 60\nclick EndButton\nframes 60\nshow ResultWindow\nshow Score");
			score = Regex.Match(output, "Number \\(520,920\\) text=\"(\\d+)\"").Groups[1].Value;
			Assert.Contains("ResultInner (320,480) [Window]", output);
			Assert.Contains("ResultScore (360,480) text=\"" + score + "\"", output);
			// Leaving through the menu and starting endless again, the HUD opens on the kept
			// score.
			output = game.Run("click ResultCloseButton\nframes 10\nclick MenuButton\nframes 20\nclick MenuBackButton\nwait\nclick EndlessButton\nwait\nframes 30\nshow Score");
			Assert.Contains("Number (520,920) text=\"" + score + "\"", output);
		}

		[Fact]
		public void TheEndlessResultOpensWithAnAdListThatLacksTheLaterResultAdEntries()
		{
			string file = Path.Combine(StartRunner.NewDataDir(), "server.json");
			// The stub serves an ad list with one entry; the result must still open and log no
			// error.
			File.WriteAllText(file, "{ \"adList\": [ { \"id\": 5 } ] }");
			using var server = GameServer.Start(0, file, null, TextWriter.Null);
			string output = StartRunner.Run("wait\nclick PlayButton\nwait\nframes 60\nclick LoginBonusCloseButton\nframes 10\nclick EndlessButton\nwait\nframes 30\nclick EndButton\nframes 60\nshow ResultWindow\nquit\n",
				null, "http://127.0.0.1:" + server.Port);
			Assert.Contains("ResultInner (320,480) [Window]", output);
			Assert.DoesNotContain("[Error]", output);
		}

		[Fact]
		public void StageStartInformationDialogGrantsItsHammer()
		{
			using var server = GameServer.Start(0, null, null, TextWriter.Null);
			string output = StartRunner.Run(ToDefaultStage + "show InformationDialog\nclick InformationOKButton\nframes 5\nshow RestHammer\nquit\n", null, "http://127.0.0.1:" + server.Port);
			Assert.Contains("Title (320,640) text=\"Good luck!\"", output);
			Assert.Contains("RestHammer (110,720) text=\"x2\"", output);
			Assert.Contains(server.Requests, r => r.Endpoint == "user/loadIncentiveFlgResource" && r.Form["disp_type"] == "1");
			// The stage manager initialises once: one dialog request, one ad roll.
			Assert.Single(Regex.Matches(output.Substring(output.IndexOf("[Engine] scene Stage")), "OpenInformationDialog"));
		}
	}
}
