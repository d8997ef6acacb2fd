/*
 * Serializes asynchronous callbacks with a one-slot semaphore. RunAsync waits for its turn, while
 * TryRunAsync drops the callback if another one holds the slot. Run releases the slot in a finally
 * block, even when the callback throws.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace BPAClientServices
{
    public class AsyncTasks
    {
        private readonly SemaphoreSlim loaderSemaphore = new SemaphoreSlim(1, 1);

        public async Task RunAsync(Func<Task> cb)
        {
            await loaderSemaphore.WaitAsync();
            await Run(cb);
        }

        public async Task TryRunAsync(Func<Task> cb)
        {
            // A zero timeout returns false at once when the slot is taken, instead of waiting.
            var canRun = await loaderSemaphore.WaitAsync(0);
            if (!canRun)
            {
                return;
            }
            await Run(cb);
        }

        private async Task Run(Func<Task> cb)
        {
            try {
                await cb();
            }
            finally {
                loaderSemaphore.Release();
            }
        }
    }
}
