using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	public class SampleTests
	{
		[Fact]
		public void ContinuationRunsTheSecondTaskAfterTheFirstThroughTaskRunner()
		{
			TextWriter old = Console.Out;
			var output = new StringWriter();
			Console.SetOut(output);
			try
			{
				Sample.ContinuationSample.Run();
			}
			finally
			{
				Console.SetOut(old);
			}
			Assert.Equal("frame: 0\nframe: 1\nframe: 2\ncontinue\nframe: 0\nframe: 1\ndone\n", output.ToString().Replace("\r", ""));
		}
	}
}
