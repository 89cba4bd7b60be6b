/*
 * Checks the sample task code: one test captures the console to compare ContinuationSample's
 * printed frames, and the other drives a TaskRunner by hand; parallel runs are off for the
 * assembly, since Console.SetOut swaps a process-wide writer.
 */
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
				// Restored in finally, so a throwing sample still gives the console back.
				Console.SetOut(old);
			}
			Assert.Equal("frame: 0\nframe: 1\nframe: 2\ncontinue\nframe: 0\nframe: 1\ndone\n", output.ToString().Replace("\r", ""));
		}

		[Fact]
		public void ATaskStartedByARunningTaskRunsFromTheNextTick()
		{
			var runner = new SampleTaskRunner.TaskRunner();
			var second = new Aiming.IteratorTasks.Task(() => Step(null));
			var first = new Aiming.IteratorTasks.Task(() => Step(() => second.Start(runner)));
			first.Start(runner);
			runner.Update(3);
			Assert.True(second.IsCompleted);

			static System.Collections.IEnumerator Step(Action action)
			{
				action?.Invoke();
				yield return null;
			}
		}
	}
}
