/*
 * Runs an action synchronously on the ComThreadScheduler's worker thread. The action runs inline
 * when the caller is already on that thread, which avoids waiting on a task that only this thread
 * could run.
 */
using System;
using System.Threading.Tasks;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure.Threaded
{
	using Task = System.Threading.Tasks.Task;
	class ComThreadRunner
	{
		private readonly ComThreadScheduler _comThreadScheduler;

		//has to be the same instance for all context
		public ComThreadRunner(ComThreadScheduler comThreadScheduler)
		{
			_comThreadScheduler = comThreadScheduler;
		}

		public void RunSync(Action job)
		{
			if (_comThreadScheduler.IsInsideWorkerThread)
			{
				job();
			}
			else
			{
				var task = new Task(job);
				task.Start(_comThreadScheduler);
				// Blocks the caller until the worker has run the task; an exception from the job
				// comes back wrapped in an AggregateException.
				task.Wait();
			}
		}
	}
}
