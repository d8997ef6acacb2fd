/*
 * Adapts a .tksx session to the ITCAPISession interface. Extended-object lookup and the user entry
 * id pass through to the wrapped session via its component interfaces. Event subscriptions are
 * accepted and dropped.
 */
using System;
using IWCLTCPLib;
using IWTYPESLib;
using FennoRen.Bpa.BpaApi.CoreInfrastructure.TcapiSessionProviders;

namespace FennoRen.Bpa.BpaApi {
    internal class TcapiSessionAdapter : ITCAPISession {
        private readonly ITksxTCAPISession _inner;

        public TcapiSessionAdapter(ITksxTCAPISession inner) {
            _inner = inner;
        }

        public IUnknown GetExtendedObject(uint dwObjID) {
            // The cast picks the extended-access interface that the wrapped session inherits.
            return ((ITCAPIExtendedAccess)_inner).GetExtendedObject(dwObjID);
        }

        public void GetUserEntryID(out IWENTRYID_DOMAIN peidUser) {
            ((ITCAPIContext)_inner).GetUserEntryID(out peidUser);
        }

        // A .tksx session raises no server notifications.
        public event ITCAPISessionEvents_NotifyAsyncCallCompleteEventHandler NotifyAsyncCallComplete { add { } remove { } }
        /// <summary>
        /// Like the event above, adding or removing a handler has no effect.
        /// </summary>
        public event ITCAPISessionEvents_APINotifyEventHandler APINotify { add { } remove { } }
        public event ITCAPISessionEvents_NotifyAsyncCallComplete2EventHandler NotifyAsyncCallComplete2 { add { } remove { } }

        public int ResolveTaskID(string TaskPath) {
            throw new NotImplementedException();
        }

        public ITCAPITaskItem OpenTaskItem(object TaskPathID) {
            throw new NotImplementedException();
        }

        public void ImportTaskFile(string FileName, object DestinationFolder, object Options) {
            throw new NotImplementedException();
        }

        public ITCAPITaskFolders Folders { get { throw new NotImplementedException(); } }

        public ITCAPICategories Categories { get { throw new NotImplementedException(); } }

        public bool NoAutoReconnectUI { set { throw new NotImplementedException(); } }
    }
}
