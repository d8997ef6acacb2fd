/*
 * Runs calls against a wrapped object on a ComThreadScheduler and blocks the caller until the job
 * ends. A call already on the scheduler's worker thread runs inline instead of being queued and
 * waited on.
 */
using System;
using System.Threading.Tasks;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure.Threaded
{
	using Task = System.Threading.Tasks.Task;
	class ThreadedBase<T> where T : class
	{
		public ThreadedBase(T inner, ComThreadScheduler taskScheduler)
		{
			Inner = inner;
			TaskScheduler = taskScheduler;
		}
		public ThreadedBase(Func<T> innerFactory, ComThreadScheduler taskScheduler)
		{
			TaskScheduler = taskScheduler;
			// The factory runs through the scheduler, so the inner object is created on the worker
			// thread.
			Inner = RunFunction(() => innerFactory());
		}
		public T Inner { get; }
		public ComThreadScheduler TaskScheduler { get; }
		/// <summary>
		/// Outside the worker thread, this returns the wrapper itself cast to T. The cast succeeds
		/// only when the derived class also implements T, as the TCAPI wrappers do.
		/// </summary>
		public T InnerForThread => TaskScheduler.IsInsideWorkerThread ? Inner : (T) (object)this;

		public TRes RunFunction<TRes>(Func<TRes> job)
		{
			if (TaskScheduler.IsInsideWorkerThread) return job();
			var t = new Task<TRes>(job);
			t.Start(TaskScheduler);
			try
			{
				return t.Result;
			}
			catch(AggregateException ex)
			{
				// The AggregateException from Result is unwrapped, so callers see the job's own
				// exception type.
				throw ex.InnerException;
			}
		}
		public void RunVoid(Action job)
		{
			if (TaskScheduler.IsInsideWorkerThread)
			{
				job();
				return;
			}
			var t = new Task(job);
			t.Start(TaskScheduler);
			try
			{
				t.Wait();
			}
			catch (AggregateException ex)
			{
				throw ex.InnerException;
			}
		}
	}
}
