using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Linq;

namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// Base of the repositories that show a tool's global connections as XML documents. The
    /// connections are entries below the tool's provider root (the APD root entry whose type guid
    /// is the tool's global class id), each one an entry of type ENTRYTYPE_DATA_SOURCE.
    /// </summary>
    internal abstract class ConnectionXmlRepositoryBase : IConnectionXmlRepository
    {
        protected ConnectionXmlRepositoryBase(string globalId, string configId, ConnectionXmlRepositoryBaseArgs args)
        {
            ProviderId = Guid.Parse(globalId);
            ProviderStepConfigId = Guid.Parse(configId);
            BaseArgs = args;
        }

        protected ConnectionXmlRepositoryBaseArgs BaseArgs { get; }

        public Guid ProviderId { get; }

        public Guid ProviderStepConfigId { get; }

        public string DisplayName => GetType().Name.Replace("Repository", "");

        public abstract IEnumerable<XDocument> All();

        /// <summary>
        /// Repositories that only list connections keep this: saving is not supported.
        /// </summary>
        public virtual void Save(XDocument xConnection)
        {
            throw new NotSupportedException($"{DisplayName} connections cannot be saved through this repository");
        }

        /// <summary>
        /// The global settings entry of a tool, found by the tool's global class id; null when
        /// the tool has none.
        /// </summary>
        protected IEntryChunksSetWithId GetGlobalRootByGlobalClassId(Guid globalClassId)
        {
            return BaseArgs.StoreMain.ListItemsByType(globalClassId).FirstOrDefault();
        }

        /// <summary>
        /// The entry of the given type whose first lookup chunk ("LKP1") holds the value; null when
        /// there is none.
        /// </summary>
        protected IEntryChunksSet LookupItemByString1OrDefault(string value, EntryScopeEnum scope, Guid entryType)
        {
            return BaseArgs.StoreMain.ListItemsByType(entryType)
                .Where(e => e.Data.IsChunkPresent("LKP1") && string.Equals(e.Data.GetTextChunk("LKP1"), value, StringComparison.OrdinalIgnoreCase))
                .Select(e => e.Data)
                .FirstOrDefault();
        }

        /// <summary>As LookupItemByString1OrDefault, but a missing entry raises EntryNotFound.</summary>
        protected IEntryChunksSet LookupItemByString1(string value, EntryScopeEnum scope, Guid entryType)
        {
            return LookupItemByString1OrDefault(value, scope, entryType)
                ?? throw new EntryNotFoundExceptionImpl("Lookup of '" + value + "'", null, null);
        }

        /// <summary>
        /// As above; with throwIfMissing a missing entry raises EntryNotFound instead of giving null.
        /// </summary>
        protected IEntryChunksSetWithId GetGlobalRootByGlobalClassId(Guid globalClassId, bool throwIfMissing)
        {
            var root = GetGlobalRootByGlobalClassId(globalClassId);
            if (root == null && throwIfMissing)
                throw new EntryNotFoundExceptionImpl("Global root of " + globalClassId.ToString("B"), null, null);
            return root;
        }

        /// <summary>
        /// The provider root entry; it is created below the store root when the tool has none yet.
        /// </summary>
        protected IEntryId GetProviderRootEntryId()
        {
            var existing = BaseArgs.StoreMain
                .ListItemsByParent(BaseArgs.RootId, (EntryScopeEnum)ENTRYTYPE_DOMAIN.ET_APDROOT, ProviderId)
                .FirstOrDefault();
            if (existing != null)
            {
                return existing.Id;
            }

            var rootId = BaseArgs.StoreMain.CreateEntry(ENTRYTYPE_DOMAIN.ET_APDROOT, ProviderId);
            BaseArgs.StoreMain.SaveEntry(rootId, BaseArgs.RootId, 0, new ManagedCData());
            return rootId;
        }

        protected IEnumerable<IEntryChunksSet> GetAllChildrenOfProviderRoot()
        {
            var rootId = GetProviderRootEntryId();
            return BaseArgs.StoreMain
                .ListItemsByParent(rootId, (EntryScopeEnum)ENTRYTYPE_DOMAIN.ENTRYTYPE_DATA_SOURCE, ProviderId)
                .Select(e => e.Data);
        }

        protected static XDocument ToXml<T>(T connection)
        {
            var serializer = new DataContractSerializer(typeof(T));
            using (var stream = new MemoryStream())
            {
                serializer.WriteObject(stream, connection);
                stream.Position = 0;
                return XDocument.Load(stream);
            }
        }

        protected static T FromXml<T>(XDocument xConnection)
        {
            var serializer = new DataContractSerializer(typeof(T));
            using (var reader = xConnection.CreateReader())
            {
                return (T)serializer.ReadObject(reader);
            }
        }
    }
}
