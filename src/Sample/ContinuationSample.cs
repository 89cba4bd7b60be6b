using System;

namespace Sample
{
	/// <summary>
	/// One task continuing another: ShowFrameTask(3) runs first, and once it ends the task made by
	/// ContinueWith runs ShowFrameTask(2). TaskRunner steps both until the continuation ends.
	/// </summary>
	class ContinuationSample
	{
		public static void Run ()
		{
			var runner = new SampleTaskRunner.TaskRunner ();
			
			var first = Common.ShowFrameTask (3);
			var next = first.ContinueWith (() =>
			{
				Console.WriteLine ("continue");
				return Common.ShowFrameTask (2);
			});
			
			// Start queues the first task and then its continuation on the runner.
			first.Start (runner);
			
			while (! next.IsCompleted)
			{
				runner.Update ();
			}
			Console.WriteLine ("done");
		}
	}
}
