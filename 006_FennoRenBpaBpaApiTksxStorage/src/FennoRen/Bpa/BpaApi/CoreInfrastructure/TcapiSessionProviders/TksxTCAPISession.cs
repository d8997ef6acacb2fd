/*
 * Provides a minimal session over a .tksx file. It hands out a client connector for one extended
 * object ID, refuses to open task items and reports a fixed user ID.
 */
using System;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure.TcapiSessionProviders
{
    internal class TksxTCAPISession : ITksxTCAPISession
    {
        private readonly TksxClientConnectorFactory _clientConnectorFactory;

        public TksxTCAPISession(TksxClientConnectorFactory clientConnectorFactory)
        {
            _clientConnectorFactory = clientConnectorFactory;
        }

        public IUnknown GetExtendedObject(uint dwObjID)
        {
            if (dwObjID != 0x3D00)
            {
                // Any other ID throws. Each accepted call gets a new connector from the factory.
                throw new ArgumentOutOfRangeException("Only 0x3D00 is supported for GetExtendedObject");
            }

            return _clientConnectorFactory.Invoke();
        }

        /// <summary>
        /// A .tksx file holds no running server, so there are no task items to open for a run.
        /// </summary>
        public ITCAPITaskItemDomain OpenTaskItem(object TaskPathID)
        {
            throw new NotSupportedException("Task items cannot be opened for a run in a .tksx file");
        }

        public void GetUserEntryID(out IWENTRYID_DOMAIN peidUser)
        {
            // This ID is sequence 0 with ETDEFINITION and the user GUID, the same ID that
            // StaticEntries gives its built-in administrator entry.
            peidUser = new IWENTRYID_DOMAIN { dwSeqID = 0, etEntryType = ENTRYTYPE_DOMAIN.ETDEFINITION, guidEntryType = EntryType.ETGUID_USER };
        }
    }
}
