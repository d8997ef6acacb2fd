using FennoRen.Bpa.BpaApi.Internal;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace FennoRen.Bpa.BpaApi.Scopes.Steps.InternalRepositoryFactory
{

    /// <summary>
    /// Gets the <see cref="IEntryId">id of agents</see> that are treated as internal repositories.
    /// </summary>
    /// <seealso cref="FennoRen.Bpa.BpaApi.Internal.IInternalRepositoryFactory" />
    internal class InternalRepositoryFactory : IInternalRepositoryFactory
    {
        private const string MEMD = "MEMD";
        private const string MPNM = "MPNM";
        private const string RPIN = "RPIN";
        private const int MM_PROV_DATA_SEED = 8000;
        private const string MM_PROV_CLSID = "MPCL";
        private readonly IEntryIdFactory _entryIdFactory;
        private readonly EntryChunksSetFactory _entryChunksSetFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="InternalRepositoryFactory"/> class.
        /// </summary>
        /// <param name="entryIdFactory">The entry identifier factory.</param>
        /// <param name="entryChunksSetFactory">The entry chunks set factory.</param>
        public InternalRepositoryFactory(IEntryIdFactory entryIdFactory, EntryChunksSetFactory entryChunksSetFactory)
        {
            _entryIdFactory = entryIdFactory;
            _entryChunksSetFactory = entryChunksSetFactory;
        }

        /// <summary>
        /// Returns a lazy sequence, so the step data is only read when the caller enumerates it.
        /// </summary>
        public IEnumerable<IEntryId> GetRepositories(IEntryChunksSet data)
        {
            return GetRepositoriesInternal(data);
        }

        /// <summary>Gets the repositories (when MPL file is specified).</summary>
        /// <param name="stepData">The step data.</param>
        /// <returns>List of provider entry ids.</returns>
        private IEnumerable<IEntryId> GetRepositoriesInternal(IEntryChunksSet stepData)
        {
            // Step data without a MEMD chunk, or with an empty one, has no internal repositories
            // and yields an empty sequence.
            var memory = stepData.GetChunk(MEMD);
            if (memory == null || memory.Length == 0)
                yield break;

            var memoryChunksSet   = _entryChunksSetFactory(memory);
            // MPNM holds the number of provider definitions; each one sits in a numbered chunk
            // that starts at MM_PROV_DATA_SEED, so the third definition is chunk 8002.
            var memoryDefinitions = memoryChunksSet.GetDWORDChunk(MPNM); // Count of provider definitions

            // Get Provider definitions
            for (var i = 0; i < memoryDefinitions; i++)
            {
                var buffer      = memoryChunksSet.GetChunk(MM_PROV_DATA_SEED + i);
                var providerDef = _entryChunksSetFactory(buffer);
                var guid        = providerDef.GetGuidChunk(MM_PROV_CLSID);
                // Only providers that carry an RPIN chunk yield an id; the others are skipped
                // without error.
                if (!providerDef.GetChunkNames().Contains(RPIN))
                    continue;
                var value = providerDef.GetChunk(RPIN);
                // The RPIN bytes are laid out as a native IWENTRYID_DOMAIN structure, so they are
                // marshalled rather than parsed chunk by chunk.
                var config = UnwrapStructure<IWENTRYID_DOMAIN>(value);
                yield return _entryIdFactory.CreateEntryId(config);
            }
        }

        private T UnwrapStructure<T>(byte[] bytes)
        {
            // The buffer must be at least the marshalled size of T; any extra trailing bytes are
            // ignored.
            var size = Marshal.SizeOf(typeof(T));
            if (bytes.Length < size)
                throw new Exception("Invalid parameter");

            // The bytes are copied to unmanaged memory because PtrToStructure reads from a
            // pointer, and the finally block always frees that memory, even when marshalling
            // throws.
            var ptr = Marshal.AllocHGlobal(size);
            try
            {
                Marshal.Copy(bytes, 0, ptr, size);
                return (T)Marshal.PtrToStructure(ptr, typeof(T));
            }
            finally
            {
                Marshal.FreeHGlobal(ptr);
            }

        }
    }
}
