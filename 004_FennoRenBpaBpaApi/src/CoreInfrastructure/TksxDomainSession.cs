/*
 * Adapts a TKSX TCAPI session to the domain session interfaces. Opening task items is forwarded to
 * the wrapped session, while the three event accessors have empty bodies, so handlers added to
 * them are dropped and never raised.
 */
using FennoRen.Bpa.BpaApi.CoreInfrastructure.TcapiSessionProviders;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure
{
    internal class TksxDomainSession
                : ITCAPISessionDomain, ITCAPISessionEventsDomain
    {
        private readonly ITksxTCAPISession _inner;

        public TksxDomainSession(ITksxTCAPISession session)
        {
            _inner = session;
        }

        public event ITCAPISessionEventsDomain_NotifyAsyncCallCompleteEventHandler NotifyAsyncCallComplete
        {
            add
            {
            }
            remove
            {
            }
        }

        public event ITCAPISessionEventsDomain_APINotifyEventHandler APINotify
        {
            add
            {
            }
            remove
            {
            }
        }

        public event ITCAPISessionEventsDomain_NotifyAsyncCallComplete2EventHandler NotifyAsyncCallComplete2
        {
            add
            {
            }
            remove
            {
            }
        }

        public ITCAPITaskItemDomain OpenTaskItem(object TaskPathID)
        {
            // The path or ID is passed through unchanged, and the item returned comes straight
            // from the wrapped session.
            return _inner.OpenTaskItem(TaskPathID);
        }
    }
}
