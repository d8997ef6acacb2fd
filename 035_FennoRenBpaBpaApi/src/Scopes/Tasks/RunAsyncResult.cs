/*
 * Tracks the completion of one asynchronous task run by listening to a session's async-completion
 * event for a given instance id. The constructor subscribes at once. IsCompleted pumps pending
 * window messages before it reads the status. The handler unsubscribes after the first matching
 * status, and Dispose unsubscribes if that never happened.
 */
using System;
using System.Threading;

namespace FennoRen.Bpa.BpaApi.Scopes.Tasks
{
    internal class RunAsyncResult : IRunAsyncResult
    {
        private readonly Action<int, int> _notifyAsyncCallComplete;
        private readonly IWindowMessagePump _inPlaceMessagePump;
        /// <summary>
        /// -1 means no status has arrived yet; any other value came from a completion event whose
        /// id matched instanceId.
        /// </summary>
        private int _status = -1;
        private Action _unsubscribeNotifyAsync;

        public RunAsyncResult(int instanceId, ITCAPISessionEventsDomain tcapiSession, IWindowMessagePump inPlaceMessagePump)
        {
            tcapiSession.NotifyAsyncCallComplete2 += TcapiSession_NotifyAsyncCallComplete2;
            _unsubscribeNotifyAsync = () => { tcapiSession.NotifyAsyncCallComplete2 -= TcapiSession_NotifyAsyncCallComplete2; };
            _notifyAsyncCallComplete = (id, statusId) =>
            {
                if (id == instanceId)
                {
                    _status = statusId;
                }
            };
            _inPlaceMessagePump = inPlaceMessagePump;
        }

        public int RunStatus => _status;

        public void Dispose()
        {
            SafeUnsubsribeNotifyAsync();
        }

        public bool IsCompleted()
        {
            _inPlaceMessagePump.PumpUntilEmpty();
            return _status != -1;
        }

        private void TcapiSession_NotifyAsyncCallComplete2(int InstanceID, int lTaskRunStatus)
        {
            _notifyAsyncCallComplete(InstanceID, lTaskRunStatus);
            // Events for other instance ids leave _status at -1, so the subscription stays until
            // the matching one arrives.
            if (_status != -1)
            {
                SafeUnsubsribeNotifyAsync();
            }
        }

        private void SafeUnsubsribeNotifyAsync()
        {
            // Exchange takes the unsubscribe action and leaves null in its place, so the handler
            // and Dispose together remove the subscription at most once, even if both run.
            Interlocked.Exchange(ref _unsubscribeNotifyAsync, null)?.Invoke();
        }
    }
}
