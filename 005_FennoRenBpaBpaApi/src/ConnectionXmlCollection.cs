/*
 * Holds a sequence of connection XML documents and moves them to and from a password-encrypted
 * export form. Export merges every document's root under one Connections element and hands it to
 * the IConnectionsEncrypter. Import decrypts, checks the namespace and replaces the held sequence
 * with one document per BpaConnection element. The file variants only add reading or writing of
 * the whole text through IFileSystem, and each mutating call returns this for chaining.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using FennoRen.Bpa.BpaApi.Interfaces;

namespace FennoRen.Bpa.BpaApi
{
    class ConnectionXmlCollection : IConnectionXmlCollection
    {
        public IConnectionXmlCollection ExportToFile(string password, string path)
        {
            var str = Export(password);

            using (var outStream = _fileSystem.OpenCreate(path))
            using (var writer = new StreamWriter(outStream))
            {
                writer.Write(str);
            }
            
            return this;
        }

        public string Export(string password)
        {
            // Passwords must be non-null and at least 8 characters long; both failures throw
            // ArgumentException before any XML is built.
            if (password == null)
            {
                throw new ArgumentException("password is null");
            }
            if (password.Length < MINIMUM_PASSWORD_LENGTH)
            {
                throw new ArgumentException($"password is short, the minumum length is {MINIMUM_PASSWORD_LENGTH}");
            }
            
            var plainXml = ToXml();
            var encrXml = _connectionsEncrypter.Encrypt(password, plainXml);
            var encrXmlStr = encrXml.ToString();

            return encrXmlStr;
        }

        XDocument ToXml()
        {
            var allConnectionsXDoc = new XDocument(new XElement(_ns + "Connections"));

            foreach (var connEnvelope in this)
            {
                // Each envelope root already belongs to its XDocument, so Add copies it and the
                // held documents are left unchanged.
                allConnectionsXDoc.Root.Add(connEnvelope.Root);
            }

            return allConnectionsXDoc;
        }

        private string ToXmlString()
        {
            var allConnectionsXDoc = ToXml();
            var strRes = allConnectionsXDoc.ToString();
            return strRes;
        }

        public override string ToString()
        {
            return ToXmlString();
        }

        public IConnectionXmlCollection Import(string password, string allContent)
        {
            var encrXDoc = XDocument.Parse(allContent);
            var bpaXml = _connectionsEncrypter.Decrypt(password, encrXDoc);

            // Only the root's namespace is compared against the connections namespace, not its
            // local name.
            if (bpaXml.Root.Name.NamespaceName != _ns)
            {
                throw new ApplicationException($"Invalid input file, expected {_ns}" +
                    $" gut got: {bpaXml.Root.Name.NamespaceName}");
            }

            // Elements other than BpaConnection directly under the root are dropped. Each kept
            // element is copied into its own new XDocument, and the previous contents are
            // replaced, not merged.
            _inner = bpaXml.Root.Elements(_ns + "BpaConnection")
                    .Select(xe => new XDocument(xe)).ToList();

            return this;
        }

        public IConnectionXmlCollection ImportFromFile(string password, string path)
        {
            var content = "";
            using (var inStream = _fileSystem.OpenRead(path))
            using (var reader = new StreamReader(inStream))
            {
                content = reader.ReadToEnd();
            }

            return Import(password, content);
        }

        public IEnumerator<XDocument> GetEnumerator()
        {
            return _inner.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public IConnectionXmlCollection Attach(IEnumerable<XDocument> xConnectionEnvelopes)
        {
            // Stores the given sequence by reference without copying, so a lazy sequence is
            // enumerated again on each later export or enumeration.
            _inner = xConnectionEnvelopes;
            return this;
        }

        public ConnectionXmlCollection(IEnumerable<XDocument> inner, IFileSystem fileSystem, IConnectionsEncrypter connectionsEncrypter)
        {
            _inner = inner;
            _fileSystem = fileSystem;
            _connectionsEncrypter = connectionsEncrypter;
        }

        private readonly IFileSystem _fileSystem;

        private IEnumerable<XDocument> _inner;
        private readonly IConnectionsEncrypter _connectionsEncrypter;
        private readonly XNamespace _ns = XNamespace.Get(ConnectionsXmlSettings.XML_CONNECTIONS_XML_NAMESPACE);
        private const int MINIMUM_PASSWORD_LENGTH = 8;
    }
}
