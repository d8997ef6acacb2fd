/*
 * Keeps a container's child list in memory and refreshes it from the API in the background
 * whenever ChildItems is read. A read creates the collection if needed and, if no fetch is pending
 * or the last one has completed, merges that fetch's result into the collection. It then builds a
 * new unstarted task around GetChildItems through PrepareAPICall and hands it to the task queue
 * with CallAPI. The continuation added by PrepareAPICall compares new results against the previous
 * fetch and raises a ChildItems change only when something differs. Reload drops both the
 * collection contents and the pending task, so the next read starts from scratch.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using BPAClientServices.Extensions;
using BPAClientServices.Interfaces;
using FennoRen.Bpa.BpaApi;
using Task = System.Threading.Tasks.Task;

#nullable enable

namespace BPAClientServices.Model.Containers
{
    public abstract class APIContainerItem : APIContainerItemBase
    {
        #region Fields

        /// <summary>
        /// Latest child fetch; null before the first read and after Reload, and its result is
        /// merged into _childitems on the next read once it has completed.
        /// </summary>
        protected Task<IList<ISystemItem>>? _taskChildEnum;

        #endregion

        #region Properties

        /// <summary>
        /// Returns the current collection at once, possibly stale; the read itself may queue a new
        /// fetch whose completion raises a change for this property.
        /// </summary>
        public override IList<ISystemItem> ChildItems => GetCurrentChildItemsAndRequestRefresh();

        #endregion

        protected APIContainerItem(IBpaSession? session, string? displayName, object? apiItem, ITaskProcessor taskQueue)
            : base(session, displayName, apiItem, taskQueue)
        {
        }

        #region Methods

        #region Abstract Members

        public abstract ISystemItem AddChildItem(IAPIItem itemContainer);

        /// <summary>
        /// Runs as the body of the task built in PrepareAPICall, so it executes only when the task
        /// queue starts that task.
        /// </summary>
        public abstract IList<ISystemItem>? GetChildItems();

        #endregion

        #region Other Members

        public void Reload()
        {
            // Clearing before dropping the task keeps the next read from merging the old fetch
            // into an emptied list.
            _childitems?.Clear();

            _taskChildEnum = null;

            // The raised ChildItems change makes bound views read ChildItems again, which starts a
            // fresh fetch because _taskChildEnum is now null.
            Refresh();
        }

        /// <summary>
        /// Consumes and disposes the previous task, then returns a new unstarted task whose
        /// continuation reports results under memberName.
        /// </summary>
        protected Task<IList<ISystemItem>> PrepareAPICall(
            Task<IList<ISystemItem>>? apiTask,
            Func<IList<ISystemItem>?> getMembers,
            string memberName,
            IList<ISystemItem> lastResults)
        {
            // IsBusy is cleared only by the continuation, and only when memberName is not empty.
            IsBusy = true;

            ObservableCollection<ISystemItem>? lastTaskRes = null;

            if (
                apiTask != null)
            {
                try
                {
                    // Copies the previous result into a new collection that serves as the baseline
                    // for detecting changes; Result waits if that task is still running.
                    lastTaskRes = apiTask.Result == null ? null : new ObservableCollection<ISystemItem>(apiTask.Result);
                }
                catch (AggregateException ae)
                {
                    // A faulted previous task surfaces through Result as an AggregateException, so
                    // the inner exception is the one stored.
                    Error = ae.InnerException;

                    HasErrors = true;
                }
                finally
                {
                    apiTask.Dispose();
                }
            }

            // The task is created but not started; the caller passes it to the task queue, which
            // decides when it runs.
            apiTask = new Task<IList<ISystemItem>>(getMembers as Func<IList<ISystemItem>?>);

            apiTask.ContinueWith(a =>
            {
                if (string.IsNullOrEmpty(memberName) == false)
                {
                    try
                    {
                        if (a.IsFaulted == false)
                        {
                            // With no baseline (first fetch, or the previous fetch returned null)
                            // the change is always announced and HasChanged is reset.
                            if (lastResults == null || lastTaskRes == null)
                            {
                                TaskQueue.Process(
                                    new Task(
                                        () =>
                                        {
                                            OnPropertyChanged(memberName);

                                            HasChanged = false;
                                        }
                                    )
                                );
                            }
                            else if (MergeLists(a.Result.ToList(), lastTaskRes))
                            {
                                // Announces a change only when merging the new result into the
                                // baseline reports that the lists differed.
                                TaskQueue.Process(
                                    new Task(
                                        () => { OnPropertyChanged(memberName); }
                                    )
                                );
                            }
                        }
                        else
                        {
                            // On failure the first inner exception is kept when available;
                            // HasErrors then raises change notifications for both flags.
                            AggregateException ae = a.Exception;

                            if (ae != null)
                            {
                                Error = ae.InnerException;
                            }
                            else
                            {
                                Error = a.Exception;
                            }

                            HasErrors = true;
                        }
                    }
                    finally
                    {
                        IsBusy = false;
                    }
                }
            });

            return apiTask;
        }

        /// <summary>
        /// Each element is cast to IAPIItem to get its key, so items that are not IAPIItem cause an
        /// InvalidCastException.
        /// </summary>
        protected bool MergeLists(IList<ISystemItem> source, IList<ISystemItem> target)
        {
            return target.Merge(source, e => GetMergeKey((IAPIItem)e));
        }

        /// <summary>
        /// Supplies the key by which old and new child items are matched during a merge.
        /// </summary>
        protected abstract object? GetMergeKey(IAPIItem? item);

        private IList<ISystemItem>? GetCurrentChildItemsAndRequestRefresh()
        {
            if (_childitems == null)
            {
                _childitems = new ObservableCollection<ISystemItem>();
            }

            // A new fetch is started only when none exists or the last one has finished; while one
            // is pending, reads just return the current collection.
            if (_taskChildEnum != null && _taskChildEnum.IsCompleted ||
                _taskChildEnum == null)
            {
                if (_taskChildEnum != null && _taskChildEnum.IsFaulted == false)
                {
                    try
                    {
                        // Faulted tasks are skipped here; PrepareAPICall records their exception
                        // when it consumes the task.
                        MergeLists(_taskChildEnum.Result, _childitems);
                    }
                    catch (Exception ae)
                    {
                        Error = ae;

                        HasErrors = true;
                    }
                }

                // The old task is passed in so PrepareAPICall can read its result as the baseline
                // and dispose it.
                _taskChildEnum =
                    PrepareAPICall(
                        _taskChildEnum,
                        GetChildItems,
                        nameof(ChildItems),
                        _childitems);

                CallAPI(_taskChildEnum);
            }

            return _childitems;
        }

        #endregion

        #endregion
    }
}
