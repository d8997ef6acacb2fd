/*
 * Reads the tool connections of one provider class from the config store. The loader built in the
 * constructor finds the provider's root entry and wraps its data as a field set for the tool path.
 * It then decrypts the "Connections" field by trying the listed keys in turn, and turns each
 * ToolConnection XML element into a connection object. Each connection's settings keep a reference
 * to its XElement, so the key and display-name getters and setters read and write the Id and Name
 * child elements of that element in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Xml.Linq;
using FennoRen.Bpa.BpaApi.Scopes.Connections;

namespace FennoRen.Bpa.BpaApi
{
    internal class DefaultGlobalItsdkBasedConnectionRepository : IDefaultGlobalItsdkBasedConnectionRepository
    {
        /// <summary>
        /// Built once in the constructor and captures its arguments. Each GetAll call runs it again
        /// and rereads the store, so nothing is cached between calls.
        /// </summary>
        private readonly Func<IEnumerable<IToolConnection>> _getAll;
        private readonly IConfigStore _configStore;
        private readonly IEntryIdFactory _entryIdFactory;
        /// <summary>
        /// ExtractConnectionsXml tries these keys in list order, and the first key that decrypts
        /// without a SecurityException is the one used.
        /// </summary>
        private readonly List<string> _wellKnownEncryptionKeys = new List<string>()
        {
            "<ENCRYPTION_KEY_1>",
            "<ENCRYPTION_KEY_2>"
        };

        public DefaultGlobalItsdkBasedConnectionRepository(Guid inProviderGlobalClassGuid, string toolPath, EntryFieldsSetFactory fieldSetFactory, IConfigStore configStore, IEntryIdFactory entryIdFactory, IToolConnectionObjectFactory toolConnectionObjectFactory)
        {
            _configStore = configStore;
            _entryIdFactory = entryIdFactory;

            // Construction does not touch the store. The root lookup, decryption and parsing all
            // happen on each GetAll call.
            _getAll = () =>
            {
                IEntryChunksSetWithId globalRootByGlobalClassId = GetGlobalRootByGlobalClassId(inProviderGlobalClassGuid);

                IEntryFieldsSet globalFieldsSet = fieldSetFactory(globalRootByGlobalClassId.Data, toolPath);
                string connectionsXml = ExtractConnectionsXml(globalFieldsSet);

                // An empty or null result covers both a field holding no text and the case where
                // every key failed to decrypt. Either way GetAll returns an empty sequence instead
                // of parsing.
                if (string.IsNullOrEmpty(connectionsXml))
                {
                    return Enumerable.Empty<IToolConnection>();
                }

                return ExtractConnections(inProviderGlobalClassGuid, toolConnectionObjectFactory, connectionsXml);
            };
        }

        /// <summary>
        /// Lists the children of the root entry in BUILTIN_NonGlobal scope, filtered by the
        /// provider GUID. Only the first item is used, and having none throws ApplicationException.
        /// </summary>
        private IEntryChunksSetWithId GetGlobalRootByGlobalClassId(Guid inProviderGlobalClassGuid)
        {
            IEntryId rootId = _entryIdFactory.CreateRootEntryId();
            var items = _configStore.ListItemsByParent(rootId, EntryScopeEnum.BUILTIN_NonGlobal, inProviderGlobalClassGuid);

            var e = items.FirstOrDefault();

            if (e == null)
            {
                throw new ApplicationException(string.Format("Missing root for {0}", inProviderGlobalClassGuid));
            }

            return e;
        }

        private static IEnumerable<IToolConnection> ExtractConnections(Guid inProviderGlobalClassGuid, IToolConnectionObjectFactory toolConnectionObjectFactory, string connectionsXml)
        {
            // XElement.Parse throws XmlException on malformed text. Only direct ToolConnection
            // children of the document element are read.
            XElement doc = XElement.Parse(connectionsXml);
            var xConnections = doc.Elements("ToolConnection");

            var connections = new List<IToolConnection>();

            foreach (XElement xConnection in xConnections)
            {
                // A ToolConnection with no Id or Name child makes Element return null, so reading
                // .Value throws NullReferenceException and stops the whole parse.
                string id = xConnection.Element("Id").Value;
                string name = xConnection.Element("Name").Value;

                // The header getters return the id and name captured at parse time, and its
                // setters discard what they are given. Later edits made through
                // SetKeyInConfiguration change the XElement but not this header.
                IToolConnectionHeader header = toolConnectionObjectFactory.CreateHeader(
                    inProviderGlobalClassGuid,
                    getKeyProvider: () => id,
                    setKeyProvider: xn => { },
                    getDisplayNameProvider: () => name,
                    setDisplayNameProvider: xn => { });

                // The settings object holds the very XElement from the parsed document, not a copy
                // made here.
                IToolConnection connection = toolConnectionObjectFactory.CreateConnection(header, new ItsdkBasedConnectionSettings(inProviderGlobalClassGuid, xConnection), () => { throw new NotImplementedException(); });
                connections.Add(connection);
            }

            return connections;
        }

        private string ExtractConnectionsXml(IEntryFieldsSet globalFieldsSet)
        {
            // Stays empty when every key throws SecurityException. Other exception types are not
            // caught and propagate to GetAll.
            string connectionsXml = string.Empty;
            foreach (string encrKey in _wellKnownEncryptionKeys)
            {
                try
                {
                    // The cast accepts null but throws InvalidCastException for any non-string
                    // value. The break stops the loop so later keys are never tried once one
                    // succeeds.
                    connectionsXml = (string)globalFieldsSet.GetEncryptedField("Connections", encrKey);
                    break;
                }
                catch (SecurityException se)
                {
                }
            }

            return connectionsXml;
        }

        /// <summary>
        /// Null gives ArgumentNullException, and any object that is not
        /// ItsdkBasedConnectionSettings gives ArgumentException naming its runtime type.
        /// </summary>
        private XElement GetAsXConnection(object settings)
        {
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }
            if (!IsConfiguration(settings))
            {
                throw new ArgumentException("settings has unknown type: " + settings.GetType().Name);
            }
            ItsdkBasedConnectionSettings connSettings = (ItsdkBasedConnectionSettings)settings;
            XElement comboTestConf = connSettings.XConnection;
            return comboTestConf;
        }

        public void Add(IToolConnection entity)
        {
            throw new NotImplementedException();
        }

        public void Delete(IToolConnectionId id)
        {
            throw new NotImplementedException();
        }

        public void Dispose()
        {
        }

        public bool Exists(IToolConnectionId id)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<IToolConnection> GetAll()
        {
            return _getAll();
        }

        public string GetDisplayNameFromConfiguration(object settings)
        {
            // Throws NullReferenceException if the element has no Name child. The same holds for
            // Id in GetKeyFromConfiguration.
            return GetAsXConnection(settings).Element("Name").Value;
        }

        public string GetKeyFromConfiguration(object settings)
        {
            return GetAsXConnection(settings).Element("Id").Value;
        }

        public bool IsConfiguration(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            // The is test also accepts subclasses of ItsdkBasedConnectionSettings.
            if (!(obj is ItsdkBasedConnectionSettings))
            {
                return false;
            }

            return true;
        }

        public object NewSettingsInstance()
        {
            throw new NotImplementedException();
        }

        public void SetDisplayNameInConfiguration(object settings, string newDisplayName)
        {
            // Changes only the in-memory XElement held by the settings; nothing in this class
            // writes it back to the store.
            GetAsXConnection(settings).Element("Name").Value = newDisplayName;
        }

        public void SetKeyInConfiguration(object settings, string newKey)
        {
            GetAsXConnection(settings).Element("Id").Value = newKey;
        }

        public void Update(IToolConnection entity)
        {
            throw new NotImplementedException();
        }
    }
    /// <summary>
    /// Pairs a provider class GUID with the XML element of one connection, as read by
    /// ExtractConnections.
    /// </summary>
    internal class ItsdkBasedConnectionSettings
    {
        public ItsdkBasedConnectionSettings(Guid toolId, XElement xConnection)
        {
            ToolId = toolId;
            XConnection = xConnection;
        }

        public Guid ToolId { get; }
        public XElement XConnection { get; }
    }
}
