using System;
using System.Collections.Generic;

namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// Entries that come from the session's own configuration store.
    /// </summary>
    internal interface IConfigStoreEntryOrigin : IEntryOrigin
    {
    }

    internal class ConfigStoreEntryOrigin : IConfigStoreEntryOrigin
    {
        private readonly Func<IIncommingEntryDataMapper> _dataMapperFactory;

        public ConfigStoreEntryOrigin(IConfigStore configStore, Func<IIncommingEntryDataMapper> dataMapperFactory)
        {
            ConfigStore = configStore;
            _dataMapperFactory = dataMapperFactory;
        }

        public IConfigStore ConfigStore { get; }

        public IIncommingEntryDataMapper NewDataMapper()
        {
            return _dataMapperFactory();
        }
    }

    /// <summary>
    /// Records, for every entry copied into the target store, which source entry it came from;
    /// the entry data itself is taken over unchanged.
    /// </summary>
    internal class IncommingEntryDataMapper : IIncommingEntryDataMapper
    {
        public Dictionary<IEntryId, IEntryId> EntriesMap { get; }

        public IncommingEntryDataMapper(IEntryIdComparer entryIdComparer)
        {
            EntriesMap = new Dictionary<IEntryId, IEntryId>(entryIdComparer);
        }

        public IEntryChunksSet MapEntryData(IEntryId targetId, IEntryId sourceId, IEntryChunksSet entryChunksSet, IConfigStore globalsConfigStore)
        {
            EntriesMap[sourceId] = targetId;
            return entryChunksSet;
        }
    }
}
