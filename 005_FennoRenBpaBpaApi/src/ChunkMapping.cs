/*
 * Maps an object of type T to and from named chunks of an IEntryChunksSet through caller-supplied
 * delegates. ChunkMapping pairs one primary chunk name with optional extra names. ChunkMappings
 * runs a list of them in order, so saving writes every mapping's chunks and loading reads only
 * each primary chunk.
 */
using System.Collections.Generic;
using System.Linq;

namespace FennoRen.Bpa.BpaApi
{
    class ChunkMapping<T>
    {
        readonly System.Action<string, T, IEntryChunksSet> _copyToChunksSet;
        readonly System.Action<string, IEntryChunksSet, T> _copyFromChunksSet;
        readonly string[] _extraSaveChunkNames;

        public ChunkMapping(string chunkName, System.Action<string, T, IEntryChunksSet> copyToChunksSet, System.Action<string, IEntryChunksSet, T> copyFromChunksSet, params string[] extraSaveChunkNames)
        {
            ChunkName = chunkName;
            _copyToChunksSet = copyToChunksSet;
            _copyFromChunksSet = copyFromChunksSet;
            _extraSaveChunkNames = extraSaveChunkNames;
        }

        public string ChunkName { get; }

        public void CopyToChunksSet(T src, IEntryChunksSet dst)
        {
            _copyToChunksSet.Invoke(ChunkName, src, dst);
            // The save delegate is also called once per extra name, so one T is written under the
            // primary name and again under each extra name.
            foreach (var extraArg in _extraSaveChunkNames)
            {
                _copyToChunksSet.Invoke(extraArg, src, dst);
            }
        }

        public void CopyFromChunksSet(IEntryChunksSet src, T dst)
        {
            _copyFromChunksSet.Invoke(ChunkName, src, dst);
        }
    }

    class ChunkMappings<T>
    {
        readonly IEnumerable<ChunkMapping<T>> _mappings;

        public ChunkMappings(params ChunkMapping<T>[] mappings)
            : this((IEnumerable<ChunkMapping<T>>)mappings)
        {
        }

        public ChunkMappings(IEnumerable<ChunkMapping<T>> mappings)
        {
            _mappings = mappings;
            // The dictionary is discarded; the call only makes construction throw
            // ArgumentException when two mappings share a ChunkName (extra names are not checked).
            mappings.ToDictionary(m => m.ChunkName, m => m);
        }

        public void CopyToChunksSet(T src, IEntryChunksSet dst)
        {
            foreach (var mapping in _mappings)
            {
                mapping.CopyToChunksSet(src, dst);
            }
        }

        public void CopyFromChunksSet(IEntryChunksSet src, T dst)
        {
            foreach (var mapping in _mappings)
            {
                mapping.CopyFromChunksSet(src, dst);
            }
        }
    }
}
