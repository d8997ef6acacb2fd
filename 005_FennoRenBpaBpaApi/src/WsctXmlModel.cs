/*
 * Data contracts that write a WSCT connection as XML under XML_NAMESPACE. WsctConnection pairs
 * Parameters, which holds only identities, with WsctConnectionOrigin, a set of raw byte entries
 * plus a list in which each item pairs a Guid with a byte cache.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace FennoRen.Bpa.BpaApi
{
    internal static class WsctXmlModel
    {
        /// <summary>
        /// namespace usefull for external applications as blueprint creators, in their parsing definition of bpa repos and reordering of data object without breaking the application
        /// </summary>
        private const string XML_NAMESPACE = "http://fennoren.example/FennoRen.Bpa.BpaApi/ConnectionsXml/Core/WsctConnection";



        /// <summary>
        /// No Name is set here, so the contract name comes from the type. The Connection name sits
        /// on WsctConnectionOrigin instead.
        /// </summary>
        [DataContract(Namespace = WsctXmlModel.XML_NAMESPACE)]
        public class WsctConnection
        {
            [DataMember]
            public WsctConnectionParameters Parameters { get; set; }

            [DataMember]
            public WsctConnectionOrigin SourceObjects { get; set; }


        }

        [DataContract(Namespace = WsctXmlModel.XML_NAMESPACE)]
        public class WsctOperationCache
        {
            [DataMember]
            public Guid OperationGuid { get; set; }

            [DataMember]
            public byte[] OperationCache { get; set; }
        }

        /// <summary>
        /// Members serialize alphabetically: CompressedTcwxEntry, ConnectionEntry, then the three
        /// Tcwx members. A missing list element leaves TcwxAvailableOpsCacheSubEntries null, not
        /// empty.
        /// </summary>
        [DataContract(Namespace = WsctXmlModel.XML_NAMESPACE, Name = "Connection")]
        public class WsctConnectionOrigin
        {
            [DataMember]
            public byte[] ConnectionEntry { get; set; }

            [DataMember]
            public byte[] CompressedTcwxEntry { get; set; }

            [DataMember]
            public byte[] TcwxAvailableOpsCacheEntry { get; set; }

            [DataMember]
            public List<WsctOperationCache> TcwxAvailableOpsCacheSubEntries { get; set; }

            [DataMember]
            public byte[] TcwxConstsCacheGuidEntry { get; set; }

        }

        [DataContract(Namespace = WsctXmlModel.XML_NAMESPACE, Name = "Parameters")]
        public class WsctConnectionParameters
        {
            [DataMember]
            public Identities Identifiers { get; set; } = new Identities();
        }
    }
}
