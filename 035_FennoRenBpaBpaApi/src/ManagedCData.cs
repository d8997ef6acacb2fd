using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// A set of chunks, the data of one store entry. Each chunk has an int id (usually four ASCII
    /// characters, see ManagedCDataExtension.ChunkNameToChunkId) and a byte value; an id occurs
    /// once. In its binary form every chunk is its id, its length (both 32-bit little-endian) and
    /// its bytes, padded with zeros to a multiple of four; the chunks follow each other in the
    /// order they were added, a replaced chunk keeping its place.
    /// </summary>
    public class ManagedCData : IEntryChunksSet
    {
        public delegate ManagedCData Factory(byte[] data);

        private readonly List<KeyValuePair<int, byte[]>> _chunks = new List<KeyValuePair<int, byte[]>>();

        public event EventHandler OnDataChanged;

        public ManagedCData()
        {
        }

        public ManagedCData(byte[] data)
        {
            Parse(data);
        }

        public List<string> GetChunkNames()
        {
            return _chunks.Select(c => ManagedCDataExtension.ChunkIdToChunkName(c.Key)).ToList();
        }

        public bool IsChunkPresent(int chunkId)
        {
            return IndexOf(chunkId) >= 0;
        }

        public byte[] GetChunk(int chunkId)
        {
            var index = IndexOf(chunkId);
            if (index < 0)
            {
                throw new ChunkNotFoundExceptionImpl($"Chunk '{ManagedCDataExtension.ChunkIdToChunkName(chunkId)}' not found");
            }
            return (byte[])_chunks[index].Value.Clone();
        }

        /// <summary>
        /// removedOffset receives the position of the removed chunk in the binary form; a missing
        /// chunk leaves the set and the offset as they are.
        /// </summary>
        public IEntryChunksSet RemoveChunk(int chunkId, ref uint removedOffset)
        {
            var index = IndexOf(chunkId);
            if (index >= 0)
            {
                removedOffset = (uint)_chunks.Take(index).Sum(c => ChunkSize(c.Value));
                _chunks.RemoveAt(index);
                RaiseDataChanged();
            }
            return this;
        }

        /// <summary>
        /// Adds the chunk, or replaces the value of the chunk with that id in its place.
        /// </summary>
        public IEntryChunksSet AddChunk(int chunkId, byte[] value, bool keepAllignment = false)
        {
            var copy = value == null ? new byte[0] : (byte[])value.Clone();
            var index = IndexOf(chunkId);
            if (index >= 0)
            {
                _chunks[index] = new KeyValuePair<int, byte[]>(chunkId, copy);
            }
            else
            {
                _chunks.Add(new KeyValuePair<int, byte[]>(chunkId, copy));
            }
            RaiseDataChanged();
            return this;
        }

        public byte[] GetChunkData()
        {
            using (var stream = new MemoryStream())
            {
                foreach (var chunk in _chunks)
                {
                    stream.Write(BitConverter.GetBytes(chunk.Key), 0, 4);
                    stream.Write(BitConverter.GetBytes(chunk.Value.Length), 0, 4);
                    stream.Write(chunk.Value, 0, chunk.Value.Length);
                    var padding = Padding(chunk.Value.Length);
                    stream.Write(new byte[padding], 0, padding);
                }
                return stream.ToArray();
            }
        }

        public bool Any()
        {
            return _chunks.Count > 0;
        }

        public int Count()
        {
            return _chunks.Count;
        }

        /// <summary>
        /// Adds the chunks of another set's binary form; chunks with an id already present replace
        /// the present value.
        /// </summary>
        public void AddChunkData(byte[] data)
        {
            Parse(data);
            RaiseDataChanged();
        }

        /// <summary>
        /// SHA-1 of the binary form, as upper-case hex.
        /// </summary>
        public string Sha1
        {
            get
            {
                using (var sha1 = SHA1.Create())
                {
                    return BitConverter.ToString(sha1.ComputeHash(GetChunkData())).Replace("-", "");
                }
            }
        }

        private void Parse(byte[] data)
        {
            if (data == null)
            {
                return;
            }

            var offset = 0;
            while (offset + 8 <= data.Length)
            {
                var id = BitConverter.ToInt32(data, offset);
                var length = BitConverter.ToInt32(data, offset + 4);
                if (length < 0 || offset + 8 + length > data.Length)
                {
                    throw new InvalidDataException("The chunk data is cut short or damaged.");
                }

                var value = new byte[length];
                Array.Copy(data, offset + 8, value, 0, length);
                var index = IndexOf(id);
                if (index >= 0)
                {
                    _chunks[index] = new KeyValuePair<int, byte[]>(id, value);
                }
                else
                {
                    _chunks.Add(new KeyValuePair<int, byte[]>(id, value));
                }
                offset += 8 + length + Padding(length);
            }

            if (offset < data.Length && data.Skip(offset).Any(b => b != 0))
            {
                throw new InvalidDataException("The chunk data is cut short or damaged.");
            }
        }

        private int IndexOf(int chunkId)
        {
            return _chunks.FindIndex(c => c.Key == chunkId);
        }

        private static int ChunkSize(byte[] value)
        {
            return 8 + value.Length + Padding(value.Length);
        }

        private static int Padding(int length)
        {
            return (4 - length % 4) % 4;
        }

        private void RaiseDataChanged()
        {
            OnDataChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
