using System.Linq;
using Stubs.Server;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The start scene's jobs run through the start: MainManager's start-up posts and the replies they read, the
	/// information dialog, pause and resume, the Android back and menu keys, and what SaveData keeps between starts.
	/// </summary>
	public class StartupTests
	{
		static ServerRequest[] Posts(GameServer server, string endpoint)
		{
			return server.Requests.Where(r => r.Endpoint == endpoint).ToArray();
		}

		[Fact]
		public void StartUpJobsAreComputedFromTheServerRepliesAndTheBackKeyQuitsAfterPosting()
		{
			using GameServer server = GameServer.Start(0, null, null, System.IO.TextWriter.Null);
			string url = "http://127.0.0.1:" + server.Port;
			string dir = StartRunner.NewDataDir();
			string output = StartRunner.Run("wait\nshow InformationDialog\nclick InformationNGButton\nshow InformationDialog\npause\nwait\nresume\nseed 0\nkey Escape\nsend AndroidManager Positive\nwait\n", dir, url);

			// updateUserStatus carries the device's own id (kept in the data folder) and country; its reply names the user.
			string deviceId = System.IO.File.ReadAllText(System.IO.Path.Combine(dir, "device-id"));
			ServerRequest status = Posts(server, "user/updateUserStatus")[0];
			Assert.Equal(deviceId, status.Form["device_id"]);
			Assert.Equal("JP", status.Form["country_code"]);
			Assert.Contains("\"deviceId\":\"" + deviceId + "\"", status.ReplyBody);
			// The information dialog of the data file (launch, once per user) opens with its texts.
			Assert.Contains("Title (320,640) text=\"Welcome!\"", output);
			Assert.Contains("Text (320,480) text=\"Thank you for playing. Take a continue ticket as a gift.\"", output);
			Assert.Contains("InformationOKButton (470,320) [BoxCollider, TouchMessage]\n    Label (470,320) text=\"Get\"", output);
			Assert.Matches("> click InformationNGButton\n> show InformationDialog\nscene .*\n\\(no active object named InformationDialog\\)", output);
			// Resume re-arms the notifications; the back key's plain dialog has the neutral button of ad 2 (the ad list was read).
			Assert.Contains("[Notification] Init False", output);
			Assert.Contains("\"More games\", \"MainManager\", \"AndroidBackButtonNeutral\"", output);
			// Pause and the dialog's Positive each post status and login (with the seconds played), then the game quits.
			Assert.Equal(3, Posts(server, "user/updateUserStatus").Length);
			ServerRequest[] logins = Posts(server, "history/insertUserLogin");
			Assert.Equal(2, logins.Length);
			Assert.Matches("^[0-9]+$", logins[0].Form["total_playtime"]);
			Assert.Contains("MediationAdManager.Destroy()\n[Application] Quit\n[Start] the game quit", output);
			Assert.Empty(Posts(server, "history/insertUserAction"));
			Assert.DoesNotContain("[Error]", output);

			// The next start on the same data folder posts the kept id, its login count of 1 sends the first-login action,
			// and the dialog declined with NG opens again.
			Assert.Contains("text=\"Welcome!\"", StartRunner.Run("wait\nshow InformationDialog\nquit\n", dir, url));
			Assert.Equal(deviceId, Posts(server, "user/updateUserStatus")[3].Form["device_id"]);
			ServerRequest action = Assert.Single(Posts(server, "history/insertUserAction"));
			Assert.Equal("0", action.Form["action_category"]);
		}

		[Fact]
		public void TwoDataFoldersAreTwoUsersEachWithItsOwnLoginBonus()
		{
			using GameServer server = GameServer.Start(0, null, null, System.IO.TextWriter.Null);
			string url = "http://127.0.0.1:" + server.Port;
			const string toModeSelect = "wait\nclick PlayButton\nwait\nshow LoginBonus\nquit\n";
			Assert.Contains("LoginBonus (", StartRunner.Run(toModeSelect, null, url));
			Assert.Contains("LoginBonus (", StartRunner.Run(toModeSelect, null, url));
			string[] ids = Posts(server, "user/updateUserStatus").Select(r => r.Form["device_id"]).Distinct().ToArray();
			Assert.Equal(2, ids.Length);
			Assert.DoesNotContain("123456789", ids);
		}

		[Fact]
		public void InformationDialogOkOpensItsPageAndTheOncePerUserDialogDoesNotComeBack()
		{
			using GameServer server = GameServer.Start(0, null, null, System.IO.TextWriter.Null);
			string url = "http://127.0.0.1:" + server.Port;
			string dir = StartRunner.NewDataDir();
			string first = StartRunner.Run("wait\nclick InformationOKButton\nshow InformationDialog\nquit\n", dir, url);
			Assert.Contains("> click InformationOKButton\n[Application] OpenURL http://www.gamestudio.example/\n", first);
			Assert.Contains("(no active object named InformationDialog)", first);
			string second = StartRunner.Run("wait\nshow InformationDialog\nquit\n", dir, url);
			Assert.Equal(2, Posts(server, "user/loadIncentiveFlgResource").Length);
			Assert.Contains("(no active object named InformationDialog)", second);
		}

		[Fact]
		public void WithTheServerStoppedTheFailurePathsRunAndTheMenuKeyQuits()
		{
			string output = StartRunner.Run("wait\nshow MainManager\npause\nwait\nresume\nkey Escape\nframes 20\nkey Menu\nsend AndroidMenuButton Positive\n");
			Assert.Contains("[Log] LoadIncentiveFlagFailure", output);
			Assert.Contains("url = http://203.0.113.10:8080/jewels10freeweb/rest/user/loadAdStatus\nfields = device_id=", output);
			Assert.Contains(", country_code=JP\nerror = Connection refused", output);
			Assert.Contains("[Engine] scene Title", output);
			// No dialog opened, the BGM plays; without the ad list the back key does nothing.
			Assert.Contains("MainManager (320,480) playing [AudioSource, MainManager]\n  TouchSound", output);
			Assert.DoesNotContain("InformationDialog (", output);
			Assert.DoesNotContain("終了する", output);
			Assert.Contains("openDialog(\"終了しますか？\", \"\", \"はい\", \"AndroidMenuButton\", \"Positive\"", output);
			Assert.Contains("[Application] Quit\n[Start] the game quit", output);
			Assert.DoesNotContain("[Error]", output);
			Assert.DoesNotContain("Exception", output);
		}
	

		[Fact]
		public void SettingsSavedOnQuitAndStarsOfAClaimedPresentComeBackInTheNextStart()
		{
			string data = System.IO.Path.Combine(StartRunner.NewDataDir(), "server.json");
			System.IO.File.WriteAllText(data, "{ \"presents\": [ { \"id\": 7, \"presentType\": 31, \"elementId\": 2, \"elementVolume\": 3, \"insertDatetime\": \"-1 10:00\" } ] }");
			using GameServer server = GameServer.Start(0, data, null, System.IO.TextWriter.Null);
			string url = "http://127.0.0.1:" + server.Port;
			string dir = StartRunner.NewDataDir();
			const string toMap = "wait\nclick PlayButton\nwait\nclick StageButton\nwait\n";
			// Sound and notifications off in the settings, then the present that unlocks stages 1-3 at two stars.
			StartRunner.Run(toMap + "click SettingButton\nclick SoundButton\nclick NotificationButton\nclick GiftButton\nwait\nclick GetButton\nwait\nquit\n", dir, url);

			string output = StartRunner.Run("wait\nshow MainManager\n" + toMap.Substring(5) + "click SettingButton\nshow SettingWindow\nshow 003\nquit\n", dir, url);
			// Mute (stored 0 for true) is back: no BGM; both switches show unchecked; stage 3 shows its two stars.
			Assert.Contains("MainManager (320,480) [AudioSource, MainManager]", output);
			string settings = output.Substring(output.IndexOf("> show SettingWindow"));
			Assert.Contains("SoundButton (", settings);
			Assert.DoesNotContain("SoundCheck", settings);
			Assert.DoesNotContain("NotificationCheck", settings);
			string stage3 = output.Substring(output.IndexOf("> show 003"));
			Assert.Equal(2, stage3.Substring(0, stage3.IndexOf("> quit")).Split("sprite=star ").Length - 1);
			ServerRequest status = Posts(server, "user/updateUserStatus").Last();
			Assert.Equal("3", status.Form["user_state01"]);
			Assert.Equal("6", status.Form["user_state04"]);
		}

		[Fact]
		public void ALifeSpentComesBackForTheTimeAwayAndPauseSchedulesTheRefillNotification()
		{
			string dir = StartRunner.NewDataDir();
			// A stage costs a life; pause schedules the refill in about 600 s; 17890 frames later it is under two seconds away.
			string first = StartRunner.Run("wait\nclick PlayButton\nwait\nclick StageButton\nwait\nclick 001\nwait\nclick PlayButton\nwait\npause\nresume\nframes 17890\npause\nquit\n", dir);
			Assert.Matches("SetOneTimeNotificationFromApp 0 in 59[0-9]000 ms", first);
			Assert.Matches("SetOneTimeNotificationFromApp 0 in [01]000 ms", first.Substring(first.LastIndexOf("> pause")));
			System.Threading.Thread.Sleep(2500);

			// Over two seconds later the next start has the life back: pause schedules nothing.
			string second = StartRunner.Run("frames 1\npause\nquit\n", dir);
			Assert.DoesNotContain("SetOneTimeNotificationFromApp", second);
			Assert.DoesNotContain("[Error]", second);
		}
	}
}
