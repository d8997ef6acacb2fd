using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// What the repositories of Integration Tool SDK based tools need besides the store.
    /// </summary>
    class ItsdknBasedRepositoryBaseArgs : ConnectionXmlRepositoryBaseArgs
    {
        public ItsdknBasedRepositoryBaseArgs(
            IConfigStore storeMain, IEntryIdFactory entryIdFactory, IInProcessComConfigStoreProvider nativeStore,
            EntryFieldsSetFactory fieldSetFactory, IProviderTypeDetector providerTypeDetector)
            : base(storeMain, entryIdFactory, nativeStore)
        {
            FieldSetFactory = fieldSetFactory;
            ProviderTypeDetector = providerTypeDetector;
        }

        public EntryFieldsSetFactory FieldSetFactory { get; }
        public IProviderTypeDetector ProviderTypeDetector { get; }
    }

    /// <summary>
    /// Connections of a tool built on the Integration Tool SDK (021): the SDK keeps them as
    /// ToolConnection elements (Id, Name and the tool's own fields) of the XML in the encrypted
    /// "Connections" field of the tool's global settings entry (ConnectorGlobalForm). Each element
    /// becomes one connection document; the element itself travels as OriginXml so saving keeps
    /// the fields the model does not map.
    /// </summary>
    internal abstract class ItsdknBasedRepositoryBase<T> : ConnectionXmlRepositoryBase
        where T : IItsdknConnectionModel, new()
    {
        /// <summary>
        /// The key the SDK tools encrypt their "Connections" field with (040 ToolConfig.EncryptionKey,
        /// 019's step and global editors); the sources hold it as a placeholder.
        /// </summary>
        protected const string XML_KEY = "ENCRYPTION_KEY_PLACEHOLDER";

        private const string CONNECTIONS_FIELD = "Connections";

        private readonly string _xmlKey;
        private readonly Action<XElement, T> _fromToolConnection;
        private readonly Action<T, XElement> _toToolConnection;
        private readonly EntryFieldsSetFactory _fieldSetFactory;
        private readonly string _toolDir;

        /// <param name="fromToolConnection">Copies the tool's own fields of a ToolConnection element into the model.</param>
        /// <param name="toToolConnection">Copies them back into the element on save.</param>
        protected ItsdknBasedRepositoryBase(string globalId, string configId, string xmlKey,
            Action<XElement, T> fromToolConnection, Action<T, XElement> toToolConnection,
            ItsdknBasedRepositoryBaseArgs args)
            : base(globalId, configId, args)
        {
            _xmlKey = xmlKey;
            _fromToolConnection = fromToolConnection;
            _toToolConnection = toToolConnection;
            _fieldSetFactory = args.FieldSetFactory;
            var providerPath = args.ProviderTypeDetector.GetManagedProviderPath(ProviderId);
            if (!string.IsNullOrWhiteSpace(providerPath))
            {
                _toolDir = Path.GetDirectoryName(providerPath);
            }
        }

        public override IEnumerable<XDocument> All()
        {
            // A tool whose global settings were never saved has no connections.
            var globalRoot = GetGlobalRootByGlobalClassId(ProviderId);
            if (globalRoot == null)
            {
                yield break;
            }

            var connectionsXml = GetConnectionsXml(_fieldSetFactory(globalRoot.Data, _toolDir));
            foreach (var xToolConnection in XElement.Parse(connectionsXml).Elements("ToolConnection"))
            {
                var connection = new T { OriginXml = xToolConnection.ToString(SaveOptions.DisableFormatting) };
                connection.Parameters.Identifiers.InternalGlobalIdentifier = Guid.Parse(xToolConnection.Element("Id").Value);
                connection.Parameters.Identifiers.DisplayName = xToolConnection.Element("Name").Value;
                _fromToolConnection(xToolConnection, connection);
                yield return ToXml(connection);
            }
        }

        /// <summary>
        /// Appends the connection to the tool's list; the global settings entry must exist.
        /// </summary>
        public override void Save(XDocument xConnection)
        {
            var connection = FromXml<T>(xConnection);
            var globalRoot = GetGlobalRootByGlobalClassId(ProviderId, true);
            var fieldsSet = _fieldSetFactory(globalRoot.Data, _toolDir);
            var xConnections = XElement.Parse(GetConnectionsXml(fieldsSet));

            var xToolConnection = string.IsNullOrEmpty(connection.OriginXml)
                ? new XElement("ToolConnection")
                : XElement.Parse(connection.OriginXml);
            xToolConnection.SetElementValue("Id", connection.Parameters.Identifiers.InternalGlobalIdentifier.ToString());
            xToolConnection.SetElementValue("Name", connection.Parameters.Identifiers.DisplayName);
            _toToolConnection(connection, xToolConnection);
            xConnections.Add(xToolConnection);

            fieldsSet.SetEncryptedField(CONNECTIONS_FIELD, _xmlKey, xConnections.ToString(SaveOptions.DisableFormatting));
            BaseArgs.StoreMain.SaveEntry(globalRoot.Id, 0, globalRoot.Data);
        }

        /// <summary>
        /// A missing field is an empty list, as the SDK's global form starts it.
        /// </summary>
        private string GetConnectionsXml(IEntryFieldsSet fieldsSet)
        {
            try
            {
                var xml = (string)fieldsSet.GetEncryptedField(CONNECTIONS_FIELD, _xmlKey);
                return string.IsNullOrEmpty(xml) ? new XElement("ToolConnections").ToString() : xml;
            }
            catch (FieldNotFoundException)
            {
                return new XElement("ToolConnections").ToString();
            }
        }
    }
}
