/*
 * Defines data-contract types for serializing a reporting service connection to XML under a fixed
 * namespace. The root pairs server parameters with the raw connection bytes.
 */
using System.Runtime.Serialization;

namespace FennoRen.Bpa.BpaApi
{
    internal static class MsrsXmlModel
    {
        private const string XML_NAMESPACE = "http://fennoren.com/FennoRen.Bpa.BpaApi/ConnectionsXml/Core/MsrsConnection";

        [DataContract(Namespace = XML_NAMESPACE, Name = nameof(MsrsConnection))]
        public class MsrsConnection
        {
            [DataMember]
            public MsrsConnectionParameters Parameters { get; set; }
            [DataMember]
            public MsrsConnectionOrigin SourceObjects { get; set; }
        }

        [DataContract(Namespace = XML_NAMESPACE, Name = "Connection")]
        public class MsrsConnectionOrigin
        {
            /// <summary>
            /// Serialized as ConnectionBinary, so XML written with a ConnectionEntry element will
            /// not bind here.
            /// </summary>
            [DataMember]
            public byte[] ConnectionBinary { get; set; }
        }


        [DataContract(Namespace = XML_NAMESPACE, Name = "Parameters")]
        public class MsrsConnectionParameters
        {
            [DataMember]
            public string ServerUrl { get; set; }
            [DataMember]
            public int Port { get; set; }
            /// <summary>
            /// Set on construction only; DataContractSerializer does not run this initializer when
            /// it reads XML, so it can be null.
            /// </summary>
            [DataMember]
            public Identities Identifiers { get; set; } = new Identities();
        }
    }
}
