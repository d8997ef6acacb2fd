/*
 * Reads and rewrites the connections recorded inside a step's "MEMD" chunk. The MEMD bytes are
 * parsed into a nested chunk set. Its "MPNM" DWORD gives how many provider entries follow, stored
 * under numeric chunk ids that start at 8000. Each entry is parsed again and kept only when the
 * memory-provider service reports its class guid as connectable and maps it to a connection
 * provider guid. All turns the kept entries into a name-to-header map. Replace rewrites the id and
 * display name of matching entries, stores each one back into the MEMD set, then writes MEMD back
 * into the step only if something changed.
 */
using System;
using System.Collections.Generic;
using FennoRen.Bpa.BpaApi.Scopes.Connections;

namespace FennoRen.Bpa.BpaApi
{
    internal class MemdChunkBasedConnectionRepository : IMemdChunkBasedConnectionRepository
    {
        /// <summary>
        /// Provider entry i sits under chunk id 8000 + i, so with MPNM = 3 the ids read are 8000,
        /// 8001 and 8002.
        /// </summary>
        const int MM_PROV_DATA_SEED = 8000;
        const string MM_PROV_CLSID = "MPCL";

        const string MP_NAME = "NAME";
        const string MP_CONNECTIONID = "CONN";
        const string MP_CONNECTIONNAME = "CONM";
        const string MEMD = "MEMD";
        const string MPNM = "MPNM";

        readonly IToolConnectionObjectFactory _toolConnectionFactory;
        readonly EntryChunksSetFactory _entryChunksSetFactory;
        readonly IMemoryProviders _memoryProviders;

        public MemdChunkBasedConnectionRepository(IToolConnectionObjectFactory toolConnectionFactory, EntryChunksSetFactory entryChunksSetFactory,
            IMemoryProviders memoryProviders)
        {
            _toolConnectionFactory = toolConnectionFactory;
            _entryChunksSetFactory = entryChunksSetFactory;
            _memoryProviders = memoryProviders;
        }

        public bool Replace(IEntryChunksSet stepData, string targetConnectionName, IToolConnectionHeader newConnectionHeader)
        {
            byte[] rawMemd = stepData.GetChunk(MEMD);
            // A step with no MEMD data, or an empty one, has nothing to patch, so the method
            // reports false and leaves stepData untouched.
            if (rawMemd == null || rawMemd.Length == 0)
            {
                return false;
            }

            bool patched = false;
            var memoryDataSet = _entryChunksSetFactory(rawMemd);

            // The stored count drives the loop, so entries beyond it are never read, even if they
            // are present.
            var providersCount = memoryDataSet.GetDWORDChunk(MPNM);
            for (int i = 0; i < providersCount; i++)
            {
                int chunkId = MM_PROV_DATA_SEED + i;
                byte[] providerData = memoryDataSet.GetChunk(chunkId);

                IEntryChunksSet providerDataSet = _entryChunksSetFactory(providerData);

                Guid providerGuid = providerDataSet.GetGuidChunk(MM_PROV_CLSID);
                Guid connectionProviderGuid;
                // Both checks must pass. An entry whose class guid fails either one is skipped
                // unchanged, in Replace and in All alike.
                if (_memoryProviders.IsConntableMemoryProvider(providerGuid) && _memoryProviders.TryGetToConnectionProviderGuid(providerGuid, out connectionProviderGuid))
                {
                    string currentConnectionName = providerDataSet.GetTextChunk(MP_NAME);
                    string currentConnectionId = providerDataSet.GetTextChunk(MP_CONNECTIONID);
                    string currentConnectionDisplayName = providerDataSet.GetTextChunk(MP_CONNECTIONNAME);

                    // Every entry whose name matches is patched, not only the first, and the match
                    // uses ordinal string equality.
                    if (targetConnectionName == currentConnectionName)
                    {
                        // The throw happens before MEMD is written back at the end, so this call
                        // does not rewrite stepData, even for entries already patched earlier in
                        // the loop.
                        if (newConnectionHeader.Id.LocalKeyScope != connectionProviderGuid)
                        {
                            throw new ApplicationException($"Connection type mismatch: New={newConnectionHeader.Id.LocalKeyScope} <> Existing={connectionProviderGuid}");
                        }
                        // Only the id and display name are overwritten and the NAME chunk is kept,
                        // so the entry still matches the same target name on later calls.
                        providerDataSet.AddTextChunk(MP_CONNECTIONID, newConnectionHeader.Id.LocalKey);
                        providerDataSet.AddTextChunk(MP_CONNECTIONNAME, newConnectionHeader.DisplayName);

                        // The patched entry is serialized and stored under its original chunk id,
                        // so the parent set carries the change when it is serialized below.
                        memoryDataSet.AddChunk(chunkId, providerDataSet.GetChunkData(), false);

                        patched = true;
                    }
                }
            }

            if (patched)
            {
                // Step data is written only when at least one entry matched, so a call with no
                // match leaves the step as it was.
                stepData.AddChunk(MEMD, memoryDataSet.GetChunkData(), false);
            }

            return patched;
        }

        public IDictionary<string, IToolConnectionHeader> All(IEntryChunksSet stepData)
        {
            var result = new Dictionary<string, IToolConnectionHeader>();
            byte[] rawMemd = stepData.GetChunk(MEMD);
            if (rawMemd == null || rawMemd.Length == 0)
            {
                // A missing or empty MEMD gives an empty map rather than an error.
                return new Dictionary<string, IToolConnectionHeader>();
            }

            var memoryDataSet = _entryChunksSetFactory(rawMemd);

            var providersCount = memoryDataSet.GetDWORDChunk(MPNM);
            for (var i = 0; i < providersCount; i++)
            {
                int chunkId = MM_PROV_DATA_SEED + i;
                byte[] providerData = memoryDataSet.GetChunk(chunkId);

                IEntryChunksSet providerDataSet = _entryChunksSetFactory(providerData);

                Guid providerGuid = providerDataSet.GetGuidChunk(MM_PROV_CLSID);

                Guid connectionProviderGuid;
                if (_memoryProviders.IsConntableMemoryProvider(providerGuid) && _memoryProviders.TryGetToConnectionProviderGuid(providerGuid, out connectionProviderGuid))
                {
                    var name = providerDataSet.GetTextChunk(MP_NAME);
                    var connectionId = providerDataSet.GetTextChunk(MP_CONNECTIONID);
                    var connectionName = providerDataSet.GetTextChunk(MP_CONNECTIONNAME);

                    // The header is built from the values read above. The second and fourth
                    // delegates throw InvalidOperationException if they are ever called.
                    var connectionHeader =
                        _toolConnectionFactory.CreateHeader(connectionProviderGuid, () => connectionId,
                            _ => throw new InvalidOperationException(), () => connectionName, _ => throw new InvalidOperationException());

                    // Indexer assignment means that when two entries share a name, the later one
                    // (higher chunk id) silently wins instead of throwing.
                    result[name] = connectionHeader;
                }
            }

            return result;
        }
    }
}
