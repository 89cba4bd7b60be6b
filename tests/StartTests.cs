/*
 * Runs the start scene through a fade, a wait and a quit, and checks it reaches Title with the
 * fade panel cleared.
 */
using Xunit;

namespace Tests
{
	public class StartTests
	{
		[Fact]
		public void StartSceneFadesOutLoadsTitleAndFadesBackIn()
		{
			string output = StartRunner.Run("show Fade\nwait\nshow Fade\nquit\n");
			Assert.Contains("scene Start, frame 0", output);
			Assert.Contains("[Engine] scene Title", output);
			Assert.Contains("scene Title", output);
			Assert.Contains("Fade (320,480) alpha=0 [UIPanel]", output);
			Assert.DoesNotContain("[Error]", output);
			// Error text follows the output in the returned string, so any error text after the
			// quit line fails this check.
			Assert.EndsWith("[Start] quit\n", output);
		}
	}
}
