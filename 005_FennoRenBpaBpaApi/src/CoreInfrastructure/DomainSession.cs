using IWCLTCPLib;
using System.Collections;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure
{
    /// <summary>
    /// Wraps the interop session and forwards its events through domain delegate types.
    /// </summary>
    internal class DomainSession : IDomainSession, ITCAPISessionDomain, ITCAPISessionEventsDomain, IObjectDirectContainer<ITCAPISession>
    {
        private readonly ITCAPISession _inner;

        public DomainSession(ITCAPISession session)
        {
            _inner = session;
        }

        ITCAPISession IObjectDirectContainer<ITCAPISession>.InnerInteropObject => _inner;

        public ITCAPITaskItemDomain OpenTaskItem(object taskPathID)
            => new TCAPITaskItemDomain(_inner.OpenTaskItem(taskPathID));

        public event ITCAPISessionEventsDomain_NotifyAsyncCallCompleteEventHandler NotifyAsyncCallComplete
        {
            add
            {
                // Each add and remove creates a new lambda wrapper. Because the remove wrapper is
                // never the one that was added, -= on the inner event does not detach an earlier
                // subscription.
                _inner.NotifyAsyncCallComplete += new ITCAPISessionEvents_NotifyAsyncCallCompleteEventHandler(i => value(i));
            }

            remove
            {
                _inner.NotifyAsyncCallComplete -= new ITCAPISessionEvents_NotifyAsyncCallCompleteEventHandler(i => value(i));
            }
        }

        public event ITCAPISessionEventsDomain_APINotifyEventHandler APINotify
        {
            add
            {
                _inner.APINotify += new ITCAPISessionEvents_APINotifyEventHandler(i => value(i));
            }

            remove
            {
                _inner.APINotify -= new ITCAPISessionEvents_APINotifyEventHandler(i => value(i));
            }
        }

        public event ITCAPISessionEventsDomain_NotifyAsyncCallComplete2EventHandler NotifyAsyncCallComplete2
        {
            add
            {
                _inner.NotifyAsyncCallComplete2 += new ITCAPISessionEvents_NotifyAsyncCallComplete2EventHandler((i, j) => value(i, j));
            }

            remove
            {
                _inner.NotifyAsyncCallComplete2 -= new ITCAPISessionEvents_NotifyAsyncCallComplete2EventHandler((i, j) => value(i, j));
            }
        }

        /// <summary>
        /// Reads and writes go straight to the interop variable, with no caching.
        /// </summary>
        private class TCAPITaskVariableDomain : ITCAPITaskVariableDomain
        {
            private readonly ITCAPITaskVariable _inner;

            public TCAPITaskVariableDomain(ITCAPITaskVariable inner)
            {
                _inner = inner;
            }

            public string Name => _inner.Name;

            public string Description => _inner.Description;

            public bool Parameter => _inner.Parameter;

            public object Value { get => _inner.Value; set => _inner.Value = value; }

            public object ParameterValue { get => _inner.ParameterValue; set => _inner.ParameterValue = value; }
        }

        private class TCAPITaskVariablesDomain : ITCAPITaskVariablesDomain
        {
            private readonly ITCAPITaskVariables _inner;

            public TCAPITaskVariablesDomain(ITCAPITaskVariables inner)
            {
                _inner = inner;
            }

            /// <summary>
            /// Every indexer access creates a new wrapper around the looked-up variable.
            /// </summary>
            public ITCAPITaskVariableDomain this[object Lookup]
                => new TCAPITaskVariableDomain(_inner[Lookup]);

            public int Count => _inner.Count;

            /// <summary>
            /// The enumerator comes from the interop collection, so it yields interop items rather
            /// than domain wrappers.
            /// </summary>
            public IEnumerator GetEnumerator()
                => _inner.GetEnumerator();

            public void Reload()
                => _inner.Reload();

            public void UpdateStore()
                => _inner.UpdateStore();
        }

        /// <summary>
        /// Every call is forwarded to the wrapped interop task item.
        /// </summary>
        private class TCAPITaskItemDomain : ITCAPITaskItemDomain
        {
            private ITCAPITaskItem _inner;

            public TCAPITaskItemDomain(ITCAPITaskItem inner)
            {
                _inner = inner;
            }

            public string Name => _inner.Name;

            public int TaskID => _inner.TaskID;

            public bool Disabled { get => _inner.Disabled; set => _inner.Disabled = value; }

            public string TaskOwner => _inner.TaskOwner;

            public string Description => _inner.Description;

            public ITCAPITaskVariablesDomain Variables => throw new System.NotImplementedException();

            public int LastTaskRunStatus => _inner.LastTaskRunStatus;

            public void QueueTask()
            {
                _inner.QueueTask();
            }

            public void Reload(int lReserved)
            {
                _inner.Reload(lReserved);
            }

            public void RunAsync(int InstanceID)
            {
                _inner.RunAsync(InstanceID);
            }

            public void RunSync()
            {
                _inner.RunSync();
            }
        }
    }
}
