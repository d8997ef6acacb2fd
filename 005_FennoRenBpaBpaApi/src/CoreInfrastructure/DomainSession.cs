/*
 * Wraps an ITCAPISession and re-exposes its events under domain delegate types. Each subscriber is
 * wrapped in an interop-typed lambda, and the lambda is recorded in _wrappers under the
 * subscriber, so removing a handler detaches the exact wrapper that was added. Task items,
 * variables and variable collections are wrapped by nested classes that forward every read, write
 * and call straight to the COM objects.
 */
using IWCLTCPLib;
using System.Collections;
using System.Collections.Generic;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure
{
    internal class DomainSession : IDomainSession, ITCAPISessionDomain, ITCAPISessionEventsDomain, IObjectDirectContainer<ITCAPISession>
    {
        private readonly ITCAPISession _inner;

        /// <summary>
        /// Keyed by delegate equality. A stack is used because the same handler can subscribe
        /// several times, and each subscription needs its own wrapper.
        /// </summary>
        private readonly Dictionary<System.Delegate, Stack<System.Delegate>> _wrappers = new Dictionary<System.Delegate, Stack<System.Delegate>>();

        private void AddWrapper(System.Delegate handler, System.Delegate wrapper)
        {
            if (handler == null) return;
            // The lock keeps concurrent add and remove calls from corrupting the dictionary or its
            // stacks.
            lock (_wrappers)
            {
                if (!_wrappers.TryGetValue(handler, out var stack)) _wrappers[handler] = stack = new Stack<System.Delegate>();
                stack.Push(wrapper);
            }
        }

        private System.Delegate TakeWrapper(System.Delegate handler)
        {
            if (handler == null) return null;
            lock (_wrappers)
            {
                if (!_wrappers.TryGetValue(handler, out var stack)) return null;
                // The most recent wrapper is taken first. For example, if handler h is added
                // twice, wrappers w1 and w2 are pushed; the first remove detaches w2, and the
                // second detaches w1 and deletes h's entry.
                var wrapper = stack.Pop();
                // The empty entry is removed so the dictionary does not keep the handler alive.
                if (stack.Count == 0) _wrappers.Remove(handler);
                return wrapper;
            }
        }

        public DomainSession(ITCAPISession session)
        {
            _inner = session;
        }

        ITCAPISession IObjectDirectContainer<ITCAPISession>.InnerInteropObject => _inner;

        /// <summary>
        /// Each call opens the item again and returns a new wrapper around it.
        /// </summary>
        public ITCAPITaskItemDomain OpenTaskItem(object taskPathID)
            => new TCAPITaskItemDomain(_inner.OpenTaskItem(taskPathID));

        public event ITCAPISessionEventsDomain_NotifyAsyncCallCompleteEventHandler NotifyAsyncCallComplete
        {
            add
            {
                // Each add creates a new lambda wrapper, which is remembered per handler so that
                // remove detaches the same wrapper from the inner event.
                var wrapper = new ITCAPISessionEvents_NotifyAsyncCallCompleteEventHandler(i => value(i));
                AddWrapper(value, wrapper);
                _inner.NotifyAsyncCallComplete += wrapper;
            }

            remove
            {
                // A handler that was never added gives a null wrapper, so removing it changes
                // nothing.
                var wrapper = TakeWrapper(value);
                if (wrapper != null) _inner.NotifyAsyncCallComplete -= (ITCAPISessionEvents_NotifyAsyncCallCompleteEventHandler)wrapper;
            }
        }

        public event ITCAPISessionEventsDomain_APINotifyEventHandler APINotify
        {
            add
            {
                // Same wrapper bookkeeping as NotifyAsyncCallComplete, for the APINotify event.
                var wrapper = new ITCAPISessionEvents_APINotifyEventHandler(i => value(i));
                AddWrapper(value, wrapper);
                _inner.APINotify += wrapper;
            }

            remove
            {
                var wrapper = TakeWrapper(value);
                if (wrapper != null) _inner.APINotify -= (ITCAPISessionEvents_APINotifyEventHandler)wrapper;
            }
        }

        public event ITCAPISessionEventsDomain_NotifyAsyncCallComplete2EventHandler NotifyAsyncCallComplete2
        {
            add
            {
                // The two-argument version of the same pattern: both arguments are forwarded
                // unchanged.
                var wrapper = new ITCAPISessionEvents_NotifyAsyncCallComplete2EventHandler((i, j) => value(i, j));
                AddWrapper(value, wrapper);
                _inner.NotifyAsyncCallComplete2 += wrapper;
            }

            remove
            {
                var wrapper = TakeWrapper(value);
                if (wrapper != null) _inner.NotifyAsyncCallComplete2 -= (ITCAPISessionEvents_NotifyAsyncCallComplete2EventHandler)wrapper;
            }
        }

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

            /// <summary>
            /// Reads and writes go straight to the COM variable, so no value is cached here.
            /// </summary>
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
            /// Each indexer access creates a new wrapper around the looked-up variable.
            /// </summary>
            public ITCAPITaskVariableDomain this[object Lookup]
                => new TCAPITaskVariableDomain(_inner[Lookup]);

            public int Count => _inner.Count;

            /// <summary>
            /// The enumerator comes from the COM collection, so it yields the inner interop
            /// objects, not domain wrappers.
            /// </summary>
            public IEnumerator GetEnumerator()
                => _inner.GetEnumerator();

            public void Reload()
                => _inner.Reload();

            public void UpdateStore()
                => _inner.UpdateStore();
        }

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
