/*
 * Defines data-contract types for serializing a report connection to XML under a fixed namespace.
 * The root pairs type and identity parameters with the raw connection bytes.
 */
using System.Runtime.Serialization;

namespace FennoRen.Bpa.BpaApi
{
    internal static class Sage50200ReportXmlModel
    {
        private const string XML_NAMESPACE = "http://fennoren.com/FennoRen.Bpa.BpaApi/ConnectionsXml/Core/Sage50200ReportConnection";

        [DataContract(Namespace = XML_NAMESPACE, Name = nameof(Sage50200ReportConnection))]
        public class Sage50200ReportConnection
        {
            [DataMember]
            public Sage50200ReportConnectionParameters Parameters { get; set; }

            [DataMember]
            public Sage50200ReportConnectionOrigin SourceObjects { get; set; }
        }

        /// <summary>
        /// "Connection" and "Parameters" replace the class names as the serialized contract names.
        /// </summary>
        [DataContract(Namespace = XML_NAMESPACE, Name = "Connection")]
        public class Sage50200ReportConnectionOrigin
        {
            [DataMember]
            public byte[] ConnectionBinary { get; set; }
        }

        [DataContract(Namespace = XML_NAMESPACE, Name = "Parameters")]
        public class Sage50200ReportConnectionParameters
        {
            [DataMember]
            public int SageType { get; set; }
            /// <summary>
            /// Set on construction only; DataContractSerializer does not run this initializer when
            /// it reads XML, so it can be null.
            /// </summary>
            [DataMember]
            public Identities Identifiers { get; set; } = new Identities();
        }
    }
}
