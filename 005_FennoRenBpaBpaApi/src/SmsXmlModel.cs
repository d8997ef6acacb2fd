using System.Runtime.Serialization;

namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// SMS connection contracts; only server name and identities are kept as parameters.
    /// </summary>
    internal static class SmsXmlModel
    {
        /// <summary>
        /// namespace usefull for external applications as blueprint creators, in their parsing definition of bpa repos and reordering of data object without breaking the application
        /// </summary>
        private const string XML_NAMESPACE = "http://fennoren.example/FennoRen.Bpa.BpaApi/ConnectionsXml/Core/SmsConnection";

        /// <summary>
        /// Root element "Connection" in the SMS namespace.
        /// </summary>
        [DataContract(Name = "Connection", Namespace = SmsXmlModel.XML_NAMESPACE)]
        public class SmsConnection
        {
            [DataMember]
            public SmsConnectionParameters Parameters { get; set; }

            [DataMember]
            public SmsConnectionOrigin SourceObjects { get; set; }
        }

        [DataContract(Namespace = SmsXmlModel.XML_NAMESPACE)]
        public class SmsConnectionOrigin
        {
            [DataMember]
            public byte[] ConnectionEntry { get; set; }

        }

        [DataContract(Name = "Parameters", Namespace = SmsXmlModel.XML_NAMESPACE)]
        public class SmsConnectionParameters
        {
            [DataMember]
            public string ServerName { get; set; }

            /// <summary>
            /// Null after deserialization when the element is missing, because initializers are
            /// skipped.
            /// </summary>
            [DataMember]
            public Identities Identifiers { get; set; } = new Identities();
        }
    }
}
