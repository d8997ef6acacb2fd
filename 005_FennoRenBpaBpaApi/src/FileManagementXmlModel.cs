/*
 * Defines data-contract types for serializing a file management connection to XML under a fixed
 * namespace. The root holds the connection parameters and a byte-array copy of the source entry.
 */
using System.Runtime.Serialization;

namespace FennoRen.Bpa.BpaApi
{
    internal static class FileManagementXmlModel
    {
        private const string XML_NAMESPACE = "http://fennoren.com/FennoRen.Bpa.BpaApi/ConnectionsXml/Core/FileManagementConnection";

        [DataContract(Namespace = XML_NAMESPACE, Name = nameof(FileManagementConnection))]
        public class FileManagementConnection
        {
            [DataMember]
            public FileManagementConnectionParameters Parameters { get; set; }
            [DataMember]
            public FileManagementConnectionOrigin SourceObjects { get; set; }
        }

        /// <summary>
        /// The contract name "Connection" replaces the class name in the serialized XML.
        /// </summary>
        [DataContract(Namespace = XML_NAMESPACE, Name = "Connection")]
        public class FileManagementConnectionOrigin
        {
            [DataMember]
            public byte[] ConnectionEntry { get; set; }
        }

        [DataContract(Namespace = XML_NAMESPACE, Name = "Parameters")]
        public class FileManagementConnectionParameters
        {
            [DataMember]
            public string ServerName { get; set; }
            [DataMember]
            public int Port { get; set; }
            /// <summary>
            /// Non-null after construction, but DataContractSerializer skips initializers when it
            /// reads XML, so this can be null after deserialization.
            /// </summary>
            [DataMember]
            public Identities Identifiers { get; set; } = new Identities();
        }
    }
}
