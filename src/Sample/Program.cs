/*
 * Runs ContinuationSample and provides a Task wrapper around a frame-printing iterator.
 */
using System;
using System.Collections;

namespace Sample
{
	class Program
	{
		static void Main (string[] args)
		{
			ContinuationSample.Run ();
		}
	}
	
	class Common
	{
		public static Aiming.IteratorTasks.Task ShowFrameTask (int numFrames)
		{
			return new Aiming.IteratorTasks.Task(()=>
			{
				return ShowFrame (numFrames);
			});
		}
		
		public static IEnumerator ShowFrame (int numFrames)
		{
			for (int i = 0; i < numFrames; i++)
			{
				// Blocks the calling thread for 500 ms per step, so numFrames 3 takes about 1.5 s.
				System.Threading.Thread.Sleep (500);
				Console.WriteLine("frame: {0}", i);
				yield return null;
			}
		}
	}
}
