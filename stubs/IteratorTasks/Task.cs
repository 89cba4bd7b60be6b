// Stand-in for the coroutine task library's Aiming.IteratorTasks.Task: a task made from a function returning an
// IEnumerator, stepped one step per MoveNext call, started on a TaskScheduler, and continued by another task once it ends.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Aiming.IteratorTasks
{
	public class Task
	{
		private IEnumerator _routine;
		private TaskScheduler _scheduler;
		// Continuations made before this task was started; they are queued right after it by Start.
		private List<Task> _waitingContinuations = new List<Task>();

		/// <summary>
		/// Calls routine at once; its enumerator does nothing until the first MoveNext.
		/// </summary>
		public Task (Func<IEnumerator> routine)
		{
			if (routine == null)
			{
				throw new ArgumentNullException ("routine");
			}
			_routine = routine ();
		}

		/// <summary>
		/// True once MoveNext has found the routine at its end.
		/// </summary>
		public bool IsCompleted { get; private set; }

		/// <summary>
		/// Runs the routine up to its next yield. Returns false (and marks the task completed) when the routine has ended;
		/// after that it keeps returning false. An exception thrown by the routine passes through to the caller.
		/// </summary>
		public bool MoveNext ()
		{
			if (IsCompleted)
			{
				return false;
			}
			if (_routine == null || ! _routine.MoveNext ())
			{
				IsCompleted = true;
				return false;
			}
			return true;
		}

		/// <summary>
		/// Hands this task to scheduler.QueueTask, then the continuations made so far (in the order they were made).
		/// A task can be started only once.
		/// </summary>
		public void Start (TaskScheduler scheduler)
		{
			if (scheduler == null)
			{
				throw new ArgumentNullException ("scheduler");
			}
			if (_scheduler != null)
			{
				throw new InvalidOperationException ("The task has already been started.");
			}
			_scheduler = scheduler;
			scheduler.QueueTask (this);

			var continuations = _waitingContinuations;
			_waitingContinuations = new List<Task> ();
			foreach (var continuation in continuations)
			{
				continuation.Start (scheduler);
			}
		}

		/// <summary>
		/// Returns a task that waits until this one is completed, then calls makeNext and steps the task it returns
		/// (one step per MoveNext, in the same MoveNext that sees this task completed) until that one ends.
		/// The returned task is started on this task's scheduler: at once if this task has been started, otherwise
		/// when it is. The task made by makeNext is stepped by the continuation, so it must not be started itself.
		/// </summary>
		public Task ContinueWith (Func<Task> makeNext)
		{
			if (makeNext == null)
			{
				throw new ArgumentNullException ("makeNext");
			}
			var continuation = new Task (() => RunAfterThis (makeNext));
			if (_scheduler != null)
			{
				continuation.Start (_scheduler);
			}
			else
			{
				_waitingContinuations.Add (continuation);
			}
			return continuation;
		}

		private IEnumerator RunAfterThis (Func<Task> makeNext)
		{
			while (! IsCompleted)
			{
				yield return null;
			}
			var next = makeNext ();
			while (next.MoveNext ())
			{
				yield return null;
			}
		}
	}
}
