/*
 * Runs every queued task, one at a time, on a single dedicated background STA thread. QueueTask
 * adds tasks to a blocking FIFO queue, and the thread loop takes them and runs each with
 * TryExecuteTask. Inline execution is refused, so a task started on this scheduler never runs on
 * the thread that started it. Dispose cancels the token, and the loop ends on its next check or
 * wait.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure.Threaded
{
	using Task = System.Threading.Tasks.Task;

	//used inside every thread-aware COM objects
	//should not be used inside reference-counted objects - should use ComThreadRunner instead
	public class ComThreadScheduler : TaskScheduler , IDisposable
	{
		private readonly Thread _comProcessingThread;

		private static void TraceInformation(string v)
		{
		}

		private readonly CancellationTokenSource _cts = new CancellationTokenSource();
		/// <summary>
		/// Backed by a ConcurrentQueue, so tasks are taken in the order QueueTask added them.
		/// </summary>
		private readonly BlockingCollection<Task> _jobs = new BlockingCollection<Task>(new ConcurrentQueue<Task>());

		public ComThreadScheduler()
		{
			_comProcessingThread = new Thread(() =>
			{
				//do not use CoInitializeEx here
				Thread.SetData(Thread.GetNamedDataSlot("ToolStubDirectCallRequired"), true);

				TraceInformation("BPA API COM worker thread started");
				try
				{
					while (!_cts.IsCancellationRequested)
					{
						Task job;
						// Waits up to 1000 ms so the loop rechecks cancellation regularly; because
						// the token is passed in, cancelling during the wait throws
						// OperationCanceledException, which ends the loop.
						if (_jobs.TryTake(out job, 1000, _cts.Token))
						{
							TraceInformation($"BPA API COM worker thread-got job, _jobs.Count= {_jobs.Count}");
							try
							{
								// TryExecuteTask stores the job's own exception in the task; the
								// catch only logs anything that escapes it, so one failing job
								// does not stop the thread.
								TryExecuteTask(job);
							}
							catch (Exception e)
							{
								Trace.TraceError(e.ToString());
							}
						}
					}
				}
				catch (OperationCanceledException)
				{
					//ok
					TraceInformation("BPA API COM worker thread cancelled");
				}

				TraceInformation("BPA API COM worker thread existed");

			});
			// As a background thread it does not keep the process alive.
			_comProcessingThread.IsBackground = true;
			_comProcessingThread.Name = "BPA API COM worker thread";
			// The apartment state must be set before Start; afterwards the call would fail.
			_comProcessingThread.SetApartmentState(ApartmentState.STA);
			_comProcessingThread.Start();
		}

		/// <summary>
		/// True only when the calling thread is the one worker thread, compared by managed thread
		/// ID.
		/// </summary>
		public bool IsInsideWorkerThread => _comProcessingThread.ManagedThreadId == Thread.CurrentThread.ManagedThreadId;

		//http://www.codeproject.com/Articles/114525/The-Impossibly-Parallel-TaskScheduler

		//ensure inner worker-thread destroyed on dispose
		public void Dispose()
		{
			_cts.Cancel();
		}

		protected override IEnumerable<Task> GetScheduledTasks()
		{
			// A snapshot of the tasks still waiting in the queue.
			return _jobs.ToArray();
		}

		protected override void QueueTask(Task job)
		{
			TraceInformation($"BPA API COM worker thread-QueueTask called, before: _jobs.Count= {_jobs.Count}");
			_jobs.Add(job);
			TraceInformation($"BPA API COM worker thread-QueueTask called, after: _jobs.Count= {_jobs.Count}");
		}

		protected override bool TryExecuteTaskInline(Task job, bool taskWasPreviouslyQueued)
		{
			// Always refuses, so any task run on this scheduler goes through the queue.
			return false;
		}
	}
}
