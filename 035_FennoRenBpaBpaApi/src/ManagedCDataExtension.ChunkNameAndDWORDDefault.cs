using System;
using System.Linq;
using System.Web;

namespace FennoRen.Bpa.BpaApi
{
    public static partial class ManagedCDataExtension
    {
        /// <summary>
        /// The reverse of ChunkNameToChunkId: the id's four bytes, most significant first,
        /// URL-encoded ("NAME" stays "NAME", the id 5 gives "%00%00%00%05").
        /// </summary>
        public static string ChunkIdToChunkName(int chunkId)
        {
            return HttpUtility.UrlEncode(Enumerable.Reverse(BitConverter.GetBytes(chunkId)).ToArray());
        }
    }
}

namespace FennoRen.Bpa.BpaApi
{
    public static partial class ManagedCDataExtension
    {
        /// <summary>A DWORD chunk read as a 64-bit value; defaultValue when the chunk is missing.</summary>
        public static long GetDWORDChunk(this IEntryChunksSet managedCData, string chunkName, long defaultValue)
        {
            return managedCData.IsChunkPresent(chunkName) ? managedCData.GetDWORDChunk(chunkName) : defaultValue;
        }
    }
}
