/*
 * Lets code written against the RALVANO chunk interface read and write an IEntryChunksSet held by
 * reference. Boolean, text, raw, GUID and DWORD reads pass through unchanged, and so do the
 * boolean and text adds, while adding a DWORD chunk is refused with NotSupportedException.
 */
using System;
using System.Collections.Generic;

namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// Adapts IEntryChunksSet to the RALVANO chunk interface by forwarding each call.
    /// </summary>
    internal class RalvanoManagedEntryChunksSet : RALVANO.StrongTypes.BpaApi.IRalvanoEntryChunksSet
    {
        /// <summary>
        /// The wrapped set given at construction; it is never replaced, so all reads and writes
        /// made through this adapter land on that one instance.
        /// </summary>
        private readonly IEntryChunksSet _entryChunksSet;

        public RalvanoManagedEntryChunksSet(IEntryChunksSet entryChunksSet)
        {
            _entryChunksSet = entryChunksSet;
        }

        /// <summary>
        /// Throws on every call: DWORD chunks can be read through this adapter but not added.
        /// </summary>
        public int AddDWORDChunk(int chunkId, int value)
        {
            throw new NotSupportedException();
        }

        public bool GetBOOLChunk(int chunkId)
        {
            return _entryChunksSet.GetBOOLChunk(chunkId);
        }

        public void AddBOOLChunk(int chunkId, bool value)
        {
            _entryChunksSet.AddBOOLChunk(chunkId, value);
        }

        public byte[] GetChunk(int chunkId)
        {
            return _entryChunksSet.GetChunk(chunkId);
        }

        public byte[] GetChunkData()
        {
            return _entryChunksSet.GetChunkData();
        }

        public IEnumerable<string> GetChunkNames()
        {
            return _entryChunksSet.GetChunkNames();
        }

        public int GetDWORDChunk(int chunkId)
        {
            return _entryChunksSet.GetDWORDChunk(chunkId);
        }

        public Guid GetGuidChunk(int chunkId)
        {
            return _entryChunksSet.GetGuidChunk(chunkId);
        }

        public void AddGuidChunk(int chunkId, Guid value)
        {
            ManagedCDataExtension.GetGuidChunk(_entryChunksSet, chunkId, value);
        }

        public string GetTextChunk(int chunkId)
        {
            return _entryChunksSet.GetTextChunk(chunkId);
        }

        public void AddTextChunk(int chunkId, string value)
        {
            _entryChunksSet.AddTextChunk(chunkId, value);
        }

        public bool IsChunkPresent(int chunkId)
        {
            return _entryChunksSet.IsChunkPresent(chunkId);
        }
    }
}
