using System.Collections.Generic;

namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// Entry data split into numbered chunks. The mutators return a set, which allows calls to be
    /// chained.
    /// </summary>
    public interface IEntryChunksSet
    {
        List<string> GetChunkNames();
        /// <summary>
        /// Chunks are addressed by integer id, while GetChunkNames returns strings.
        /// </summary>
        bool IsChunkPresent(int chunkId);

        byte[] GetChunk(int chunkId);
        /// <summary>
        /// Removes a single chunk
        /// </summary>
        IEntryChunksSet RemoveChunk(int chunkId, ref uint removedOffset);
        /// <summary>
        /// Adds a single chunk, data can contain white spaces
        /// </summary>
        IEntryChunksSet AddChunk(int chunkId, byte[] value, bool keepAllignment = false);
        /// <summary>
        /// Get merged data, possibly white spaces from initial split
        /// </summary>
        byte[] GetChunkData();
        /// <summary>
        ///     Gibt an, ob der Eintrag vorhanden ist.
        /// </summary>
        /// <returns> true, wenn der Eintrag verhanden ist, sonst false. </returns>
        bool Any();
        /// <summary>
        /// Gets the number of chunks stored
        /// </summary>
        int Count();
        /// <summary>
        /// Appends more chunks
        /// </summary>
        void AddChunkData(byte[] data);
        /// <summary>
        /// Raised when the chunk data changes
        /// </summary>
        event System.EventHandler OnDataChanged;

        /// <summary>
        /// SHA-1 hash of the data, given as a string.
        /// </summary>
        string Sha1 { get; }
    }
}
