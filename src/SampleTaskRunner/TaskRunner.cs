using System.Collections.Generic;
using Aiming.IteratorTasks;

namespace SampleTaskRunner
{
	public class TaskRunner : TaskScheduler
	{
		private List<Task> _runningTasks = new List<Aiming.IteratorTasks.Task>();
		private List<Task> _toBeRemoved = new List<Task>();
		
		protected internal override void QueueTask (Task task)
		{
			_runningTasks.Add (task);
		}
		
		public void Update ()
		{
			// A copy, so that a task may queue another while it runs; the new one runs from the next tick.
			foreach (var task in _runningTasks.ToArray())
			{
				if (! task.MoveNext())
				{
					_toBeRemoved.Add (task);
				}
			}
			
			// Removal waits until the loop ends.
			foreach (var task in _toBeRemoved)
			{
				_runningTasks.Remove(task);
			}
			_toBeRemoved.Clear();
		}
		
		/// <summary>
		/// Runs numFrames ticks back to back; zero or a negative count does nothing.
		/// </summary>
		public void Update (int numFrames)
		{
			for (int i = 0; i < numFrames; i++)
			{
				Update ();
			}
		}
	}
}
