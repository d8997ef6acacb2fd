using System.Runtime.Serialization;

namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// Data contract shapes for stored FTP connections; changing member or contract names changes
    /// the XML and breaks import of existing exports.
    /// </summary>
    internal static class FtpXmlModel
    {
        /// <summary>
        /// namespace usefull for external applications as blueprint creators, in their parsing definition of bpa repos and reordering of data object without breaking the application
        /// </summary>
        private const string XML_NAMESPACE = "http://fennoren.example/FennoRen.Bpa.BpaApi/ConnectionsXml/Core/FtpConnection";


        /// <summary>
        /// Root named "Connection" in the FTP namespace, so it cannot be read as another kind's
        /// connection.
        /// </summary>
        [DataContract(Name = "Connection", Namespace = FtpXmlModel.XML_NAMESPACE)]
        public class FtpConnection
        {
            [DataMember]
            public FtpConnectionParameters Parameters { get; set; }

            [DataMember]
            public FtpConnectionOrigin SourceObjects { get; set; }
        }

        [DataContract(Namespace = FtpXmlModel.XML_NAMESPACE)]
        public class FtpConnectionOrigin
        {
            [DataMember]
            public byte[] ConnectionEntry { get; set; }

        }

        [DataContract(Name = "Parameters", Namespace = FtpXmlModel.XML_NAMESPACE)]
        public class FtpConnectionParameters
        {
            [DataMember]
            public string ServerName { get; set; }

            /// <summary>
            /// DataContractSerializer does not run property initializers, so a document without
            /// this element yields null here.
            /// </summary>
            [DataMember]
            public Identities Identifiers { get; set; } = new Identities();

            /// <summary>
            /// Zero when the element is absent, since the serializer leaves the int at its default.
            /// </summary>
            [DataMember]
            public int Port { get; set; }
        }
    }
}
