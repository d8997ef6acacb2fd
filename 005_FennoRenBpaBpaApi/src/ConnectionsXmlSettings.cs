/*
 * Defines the XML names shared by the connection export code: connection elements use one
 * namespace and identity elements another.
 */
using System.Xml.Linq;

namespace FennoRen.Bpa.BpaApi
{
    class ConnectionsXmlSettings
    {
        /// <summary>
        /// This matches the DataContract namespace of Identities and Identifiers, so their
        /// serialized elements carry these names.
        /// </summary>
        public const string XML_IDENTITIES_NAMESPACE = "http://fennoren.example/FennoRen.Bpa.BpaApi/ConnectionsXml/Core/ConnectionIdentities";
        public const string XML_IDENTIFIERS_LOCALNAME = "Identifiers";

        public const string XML_CONNECTIONS_XML_NAMESPACE = "http://fennoren.example/FennoRen.Bpa.BpaApi/ConnectionsXml/Core";

        /// <summary>
        /// Adding a local name to these XNamespace values yields the XName used to find elements.
        /// For example, IdentifiersElement is Identifiers in the identities namespace, which
        /// ConnectionsEncrypter searches for.
        /// </summary>
        public XNamespace ConnectionIdentitiesNamespace { get; }  = XNamespace.Get(XML_IDENTITIES_NAMESPACE);
        public XNamespace DefaultConnectionsXmlNamespace { get; } = XNamespace.Get(XML_CONNECTIONS_XML_NAMESPACE);

        private string InternalGlobalIdentifierLocal { get; } = "InternalGlobalIdentifier";
        private string DisplayNameLocal { get; } = "DisplayName";

        public ConnectionsXmlSettings()
        {
            InternalGlobalIdentifierElement = ConnectionIdentitiesNamespace + InternalGlobalIdentifierLocal;
            DisplayNameElement = ConnectionIdentitiesNamespace + DisplayNameLocal;
            IdentifiersElement = ConnectionIdentitiesNamespace + XML_IDENTIFIERS_LOCALNAME;
        }

        public XName DisplayNameElement { get; }
        public XName InternalGlobalIdentifierElement { get; }
        public XName IdentifiersElement { get; }
    }
}
