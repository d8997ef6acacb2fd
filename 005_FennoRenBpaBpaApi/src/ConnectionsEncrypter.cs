/*
 * Turns a plain connections document into an envelope with a readable header and an encrypted
 * body, and back again. Encrypt writes a Headers element beside a Data element. Headers holds the
 * machine name, the UTC and local creation times, and a table of contents listing each
 * connection's type and identifiers. Data holds the whole plain document encrypted with the
 * password. Decrypt reads only Data and ignores the headers.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using FennoRen.Bpa.BpaApi.Interfaces;

namespace FennoRen.Bpa.BpaApi
{
    class ConnectionsEncrypter : IConnectionsEncrypter
    {
        private const string ENCRYPTED_CONNECTION = "EncryptedConnections";
        private const string CONNECTIONS_DATA = "Data";
        private const string HEADERS = "Headers";
       
        public XDocument Encrypt(string password, XDocument plainConnections)
        {
            var allIdentifierElements = plainConnections
                           .Descendants(_connectionsXmlSettings.IdentifiersElement).ToArray();
            // Every Identifiers element must sit inside a BpaConnection element with a type
            // attribute, or building the table of contents throws NullReferenceException.
            var connIds = allIdentifierElements
                .Select(
                i => new
                {
                    BpaConnection = i.Ancestors(_ns + "BpaConnection").FirstOrDefault(),
                    Identities = i
                }).ToArray();

            var toc = new XElement(_ns + "TableOfContents",
                from i in connIds select new XElement(_ns + "ConnectionBasics", new XElement(_ns + "Type", i.BpaConnection.Attribute("type").Value), i.Identities)
                );

            var exportInfo = new XElement(_ns + "ClientExportInfo",
                new XElement(_ns + "MachineName", Environment.MachineName),
                new XElement(_ns + "CreatedAtUtc", DateTime.UtcNow),
                new XElement(_ns + "CreatedAt", DateTime.Now)
            );

            // The document is serialized without formatting before encryption, so Decrypt gets
            // back that unindented text.
            var encryptedData = _textEncrypter.Encrypt(password, plainConnections.ToString(SaveOptions.DisableFormatting));

            var result = new XDocument(
                          new XElement(_ns + ENCRYPTED_CONNECTION,
                          new XElement(_ns + HEADERS, exportInfo, toc),
                          new XElement(_ns + CONNECTIONS_DATA, encryptedData)
                          )
                          );
            return result;
        }

        public XDocument Decrypt(string password, XDocument encryptedConnections)
        {
            // Expects the root to be EncryptedConnections in the connections namespace and takes
            // the first Data element below it.
            var encyptedContent =
                encryptedConnections.Element(_ns + ENCRYPTED_CONNECTION)
                .Descendants(_ns + CONNECTIONS_DATA).First().Value;

            // A password whose decryption raises CryptographicException comes back from
            // SecurityController as ArgumentException.
            var decypteddContent = _textEncrypter.Decrypt(password, encyptedContent);
            var bpaXml = XDocument.Parse(decypteddContent);
            return bpaXml;
        }

        private readonly ConnectionsXmlSettings _connectionsXmlSettings;

        public ConnectionsEncrypter(ConnectionsXmlSettings connectionsXmlSettings)
        {
            _connectionsXmlSettings = connectionsXmlSettings;
        }

        private readonly SecurityController _textEncrypter = new SecurityController();
        private readonly XNamespace _ns = XNamespace.Get(ConnectionsXmlSettings.XML_CONNECTIONS_XML_NAMESPACE);
    }
}
