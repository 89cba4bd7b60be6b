// Stand-in for the coroutine task library's Aiming.IteratorTasks.TaskScheduler: the base class a host derives from
// to run tasks. Task.Start hands the task to QueueTask; the host then steps it with Task.MoveNext until that returns false.
namespace Aiming.IteratorTasks
{
	public abstract class TaskScheduler
	{
		/// <summary>
		/// Receives a task that has just been started on this scheduler.
		/// </summary>
		protected internal abstract void QueueTask (Task task);
	}
}
