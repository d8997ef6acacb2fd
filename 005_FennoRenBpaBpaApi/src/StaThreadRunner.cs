/*
 * Runs an action synchronously on a single-threaded apartment thread. The action runs inline when
 * the calling thread is already STA; otherwise a new STA thread runs it and the caller blocks
 * until it finishes.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace FennoRen.Bpa.BpaApi
{
    internal class StaThreadRunner : IStaThreadRunner
    {
        public void RunStaThreadSync(System.Action job)
        { 
            TaskCompletionSource<object> tcs = new TaskCompletionSource<object>();

            // Here the job runs directly, and its exceptions propagate unwrapped.
            if (Thread.CurrentThread.GetApartmentState() == ApartmentState.STA)
            {
                job();
                return;
            }
            
            var thread = new Thread(() => {
                try
                {
                    job();
                    tcs.SetResult(new object());
                }
                catch (Exception ex)
                {
                    // The job's exception is captured so the waiting caller can see it.
                    tcs.SetException(ex);
                }
            })
            {
                Name = $"{nameof(StaThreadRunner)}"
            };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            // Blocks the caller until the job completes; a failure surfaces as an
            // AggregateException that wraps the job's exception.
            tcs.Task.Wait();
        }
    }
}
