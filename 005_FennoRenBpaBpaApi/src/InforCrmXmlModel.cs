/*
 * Defines data-contract types for serializing a CRM connection to XML under a fixed namespace. The
 * root pairs server parameters with a byte-array copy of the source entry.
 */
using System.Runtime.Serialization;

namespace FennoRen.Bpa.BpaApi
{
    internal static class InforCrmXmlModel
    {
        private const string XML_NAMESPACE = "http://fennoren.com/FennoRen.Bpa.BpaApi/ConnectionsXml/Core/InforCrmConnection";

        [DataContract(Namespace = XML_NAMESPACE, Name = nameof(InforCrmConnection))]
        public class InforCrmConnection
        {
            [DataMember]
            public InforCrmConnectionParameters Parameters { get; set; }
            [DataMember]
            public InforCrmConnectionOrigin SourceObjects { get; set; }
        }

        /// <summary>
        /// "Connection" and "Parameters" replace the class names as the serialized contract names.
        /// </summary>
        [DataContract(Namespace = XML_NAMESPACE, Name = "Connection")]
        public class InforCrmConnectionOrigin
        {
            [DataMember]
            public byte[] ConnectionEntry { get; set; }
        }

        [DataContract(Namespace = XML_NAMESPACE, Name = "Parameters")]
        public class InforCrmConnectionParameters
        {
            [DataMember]
            public string ServerName { get; set; }
            /// <summary>
            /// Set on construction only; DataContractSerializer does not run this initializer when
            /// it reads XML.
            /// </summary>
            [DataMember]
            public Identities Identifiers { get; set; } = new Identities();
        }
    }
}
