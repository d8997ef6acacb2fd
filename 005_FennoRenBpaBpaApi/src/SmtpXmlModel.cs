/*
 * Data contracts that write an SMTP connection as XML under XML_NAMESPACE. The root, named
 * Connection, holds Parameters, with server name, port and identities, and SourceObjects, one raw
 * entry stored as base64.
 */
using System.Runtime.Serialization;
using FennoRen.Bpa;
using FennoRen.Bpa.BpaApi;

namespace FennoRen.Bpa.BpaApi
{
    internal static class SmtpXmlModel
    {
        /// <summary>
        /// namespace usefull for external applications as blueprint creators, in their parsing definition of bpa repos and reordering of data object without breaking the application
        /// </summary>
        private const string XML_NAMESPACE = "http://fennoren.example/FennoRen.Bpa.BpaApi/ConnectionsXml/Core/SmtpConnection";

        [DataContract(Name = "Connection", Namespace = SmtpXmlModel.XML_NAMESPACE)]
        public class SmtpConnection
        {
            [DataMember]
            public SmtpConnectionParameters Parameters { get; set; }

            [DataMember]
            public SmtpConnectionOrigin SourceObjects { get; set; }
        }

        [DataContract(Namespace = SmtpXmlModel.XML_NAMESPACE)]
        public class SmtpConnectionOrigin
        {
            [DataMember]
            public byte[] ConnectionEntry { get; set; }

        }

        /// <summary>
        /// Elements go in alphabetical order: Identifiers, Port, ServerName. On read, a missing
        /// Port stays 0 and a missing Identifiers stays null, since initializers do not run then.
        /// </summary>
        [DataContract(Name = "Parameters", Namespace = SmtpXmlModel.XML_NAMESPACE)]
        public class SmtpConnectionParameters
        {
            [DataMember]
            public string ServerName { get; set; }

            [DataMember]
            public Identities Identifiers { get; set; } = new Identities();

            [DataMember]
            public int Port { get; set; }
        }
    }
}
