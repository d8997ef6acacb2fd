/*
 * Runs work one item at a time through a single-slot semaphore: each Run waits for the slot,
 * executes the delegate on the thread pool and releases the slot in a finally block, even after a
 * failure. It also forwards an optional access check and a required factory for item collections.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BPAClientServices.Interfaces;

#nullable enable

namespace BPAClientServices.Model.Workspace
{
    /// <summary>
    ///     Consolidates task processing, used to ensure that executions
    ///     are serialized so that only one runs at a time
    /// </summary>
    public class WorkspaceViewModel
    {
        #region Fields

        private readonly Action? verify;

        private readonly Func<IStructureItemViewModelItems>? itemsFactory;

        /// <summary>
        /// Initial and maximum count of one, so at most one Run body executes at a time.
        /// </summary>
        private readonly SemaphoreSlim taskSemaphore;

        #endregion

        public WorkspaceViewModel(
            Action? verify,
            Func<IStructureItemViewModelItems>? itemsFactory)
        {
            this.verify = verify;

            // Only the factory is required; verify may be null, which makes VerifyAccess do
            // nothing.
            this.itemsFactory =
                itemsFactory
                ?? throw new ArgumentNullException(
                    nameof(itemsFactory));

            taskSemaphore = new SemaphoreSlim(1, 1);
        }

        internal async Task Run(
            Action cb,
            CancellationToken ct)
        {
            // Cancelling while waiting throws before the slot is acquired, and the try block that
            // releases it is never entered.
            await taskSemaphore.WaitAsync(ct);

            try
            {
                // The token prevents a delegate that has not started from running, but it does not
                // interrupt one that is already running.
                await Task.Run(cb, ct);
            }
            finally
            {
                taskSemaphore.Release();
            }
        }

        internal async Task<T> Run<T>(
            Func<T> func,
            CancellationToken ct)
        {
            await taskSemaphore.WaitAsync(ct);

            try
            {
                return await Task.Run(func, ct);
            }
            finally
            {
                taskSemaphore.Release();
            }
        }

        internal void VerifyAccess()
        {
            verify?.Invoke();
        }

        internal IStructureItemViewModelItems? CreateItems()
        {
            return itemsFactory?.Invoke();
        }
    }
}
