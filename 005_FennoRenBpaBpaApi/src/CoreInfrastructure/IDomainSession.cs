/*
 * Extends the domain session with opening a task item by its path id and with the session's three
 * notification events: API notify and the two async-call-complete events.
 */
using System.Collections;
using FennoRen.Bpa.BpaApi.CoreInfrastructure;
using IWCLTCPLib;

namespace FennoRen.Bpa.BpaApi
{
    internal interface IDomainSession : ITCAPISessionDomain
    {
        ITCAPITaskItemDomain OpenTaskItem(object taskPathID);
        event ITCAPISessionEventsDomain_NotifyAsyncCallCompleteEventHandler NotifyAsyncCallComplete;
        event ITCAPISessionEventsDomain_APINotifyEventHandler APINotify;
        event ITCAPISessionEventsDomain_NotifyAsyncCallComplete2EventHandler NotifyAsyncCallComplete2;
    }
}
