using Xunit;

namespace Tests
{
	/// <summary>
	/// The three example scenes run through the start: the in-scene switcher, BillingSample and MeshMerger.
	/// </summary>
	public class ExampleTests
	{
		const string Switcher = "ExampleSceneSwitcher";

		static string[] Shows(string output)
		{
			return output.Split("> show");
		}

		[Fact]
		public void TapFadesToBlackSwitchesBodiesAndFadesBackWithTheSpinnerTurning()
		{
			string[] shows = Shows(StartRunner.Run("wait\nclick StartButton\nframes 4\nshow\nframes 4\nshow\nframes 11\nshow\nwait\nshow\nquit\n", scene: Switcher));
			// Fading out: the title body stays, the overlay darkens over real time, the spinner turns.
			Assert.Contains("Background (320,480) scale=640,960 sprite=black alpha=0.27 [UISprite]", shows[1]);
			Assert.Contains("Spinner (580,60) angle=264 sprite=loading [UISprite, ProgressBar]", shows[1]);
			Assert.Contains("TitleBody", shows[1]);
			Assert.Contains("alpha=0.53", shows[2]);
			Assert.Contains("Spinner (580,60) angle=216", shows[2]);
			// At full black the game body replaced the title body and the fade back in has begun.
			Assert.Contains("GameBody (320,480) [CommonBase]", shows[3]);
			Assert.DoesNotContain("TitleBody", shows[3]);
			Assert.Matches("Background \\(320,480\\) scale=640,960 sprite=black alpha=0\\.[0-9]+ \\[UISprite\\]", shows[3]);
			// Done: the loader is gone and only the game body shows.
			Assert.DoesNotContain("Load", shows[4]);
			Assert.Contains("BackButton (320,380) text=\"Back\" [BoxCollider, UILabel, TouchUtility]", shows[4]);
			Assert.DoesNotContain("[Error]", shows[4]);
		}

		[Fact]
		public void ParkedBodyComesBackAtFullScaleAndTheOtherIsParked()
		{
			string[] shows = Shows(StartRunner.Run("wait\nclick StartButton\nwait\nclick BackButton\nwait\nshow\nquit\n", scene: Switcher));
			Assert.Contains("TitleBody (320,480) [CommonBase]", shows[1]);
			Assert.DoesNotContain("GameBody", shows[1]);
			Assert.DoesNotContain("Load", shows[1]);
		}

		[Fact]
		public void TouchUtilityWithNoSceneHandsItsTapOnToItsTargets()
		{
			string output = StartRunner.Run("wait\nclick TitleLogo\nwait\nshow\nquit\n", scene: Switcher);
			Assert.Contains("GameBody (320,480) [CommonBase]", Shows(output)[1]);
		}

		[Fact]
		public void BillingSampleItemsEndUnpaidAndEachTapClearsTheLog()
		{
			string output = StartRunner.Run("wait\nclick Item1Button\nclick Item3Button\nshow BillingSample\nquit\n", scene: "ExampleBilling");
			Assert.Contains("[Billing] purchaseProduct sampleproductid1 (unpaid)", output);
			Assert.Contains("[Billing] purchaseProduct sampleproductid3 (unpaid)", output);
			Assert.DoesNotContain("PurchaseProductSuccess", output);
			Assert.Contains("Text (320,680) text=\"InitializeSuccess 初期化が成功したので購入フェーズに移ります。\\nPurchaseProductFailure 購入が失敗しました。\\n\" [UILabel]", output);
			Assert.EndsWith("[Log] [Billing] unbindService\n[Start] quit\n", output);
		}

		[Fact]
		public void MeshMergerMergesTheChildMeshesIntoOneSkinnedMesh()
		{
			string[] shows = Shows(StartRunner.Run("show Merger\nsend Merger Regist\nshow Merger\nquit\n", scene: "ExampleMeshMerger"));
			Assert.Contains("Merger (320,480) [MeshMerger]", shows[1]);
			Assert.Contains("Merger (320,480) vertices=12 bones=3 [MeshMerger, SkinnedMeshRenderer]", shows[2]);
			Assert.Contains("Part3 (470,480) [MeshFilter, MeshRenderer]", shows[2]);
			// Shifted triangle indices that ran past the merged vertices would be refused with an error.
			Assert.DoesNotContain("[Error]", shows[2]);
		}
	}
}
