/*
 * Wraps one value record stored as a chunk set, with the id in the "VUID" guid chunk and the text
 * in the "VVAL" text chunk. GetChunkData serializes the record so the raw value repository can
 * store it as one chunk in its collection.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using FennoRen.Bpa.BpaApi.Resources;

namespace FennoRen.Bpa.BpaApi
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    internal class VariableValueChunksSet : IVariableValueChunksSet
    {
        private readonly IEntryChunksSet _chunksSet;
        public VariableValueChunksSet(byte[] data, EntryChunksSetFactory chunksSetFactrory)
        {
            _chunksSet = chunksSetFactrory(data);
        }

        public Guid Id
        {
            get => _chunksSet.GetGuidChunk("VUID");
            set => _chunksSet.AddGuidChunk("VUID", value);
        }
        public string Value
        {
            get => _chunksSet.GetTextChunk("VVAL");
            set => _chunksSet.AddTextChunk("VVAL", value);
        }
        public byte[] GetChunkData()
        {
            return _chunksSet.GetChunkData();
        }
    }
}
