using System;
using System.Runtime.InteropServices;

namespace FennoRen.Bpa.BpaApi
{
    internal static class IEntryChunksSetInternalTypesExtensions
    {
        /// <summary>
        /// Returns the EntryId chunk for a given chunk name (if the chunk does not point to a EntryId object
        /// an execption is thrown).
        /// </summary>
        /// <param name="cdata">The cdata.</param>
        /// <param name="chunkName">The chunk id.</param>
        /// <returns>An EnrtyId struct.</returns>
        public static IWENTRYID_DOMAIN GetEntryIdChunk(this IEntryChunksSet cdata, string chunkName)
        {
            return GetEntryIdChunk(cdata, ManagedCDataExtension.ChunkNameToChunkId(chunkName));
        }

        /// <summary>
        /// Returns the EntryId chunk for a given chunk id (if the chunk does not point to a EntryId object
        /// an execption is thrown).
        /// </summary>
        /// <param name="cdata">The cdata.</param>
        /// <param name="chunkId">The chunk id.</param>
        /// <returns>An EnrtyId struct.</returns>
        public static IWENTRYID_DOMAIN GetEntryIdChunk(this IEntryChunksSet cdata, int chunkId)
        {
            var timeArray = cdata.GetChunk(chunkId);

            //Just making sure that the data is the expected chunk.
            var structSize = Marshal.SizeOf(typeof(IWENTRYID_DOMAIN));
            if (structSize != timeArray.Length)
                throw new ArgumentException(string.Format("The requiested chunk({0:X}) " +
                    "does not point at an EntryId instance - data length: {1}, expected: {2}",
                    chunkId, timeArray.Length, structSize));

            IntPtr ptTime = Marshal.AllocHGlobal(structSize);

            try
            {
                Marshal.Copy(timeArray, 0, ptTime, timeArray.Length);

                var entryId = (IWENTRYID_DOMAIN)Marshal.PtrToStructure(ptTime,
                    typeof(IWENTRYID_DOMAIN));
                
                return entryId;
            }
            finally
            {
                Marshal.FreeHGlobal(ptTime);
            }
        }

        /// <summary>
        /// Returns a given count of EntryId chunks for a given chunk name (if the chunk does not point
        /// to a collection of EntryId objects is thrown).
        /// </summary>
        /// <param name="cdata">The cdata.</param>
        /// <param name="chunkName">The chunk name.</param>
        /// <param name="count">The count.</param>
        /// <returns>An array of EnrtyId structs.</returns>
        public static IWENTRYID_DOMAIN[] GetEntryIdChunks(this IEntryChunksSet cdata,
            string chunkName, int count)
        {
            return GetEntryIdChunks(cdata, ManagedCDataExtension.ChunkNameToChunkId(chunkName), count);
        }

        /// <summary>
        /// Returns a given count of EntryId chunks for a given chunk it (if the chunk does not point
        /// to a collection of EntryId objects is thrown).
        /// </summary>
        /// <param name="cdata">The cdata.</param>
        /// <param name="chunkId">The chunk id.</param>
        /// <param name="count">The count.</param>
        /// <returns>An array of EnrtyId structs.</returns>
        public static IWENTRYID_DOMAIN[] GetEntryIdChunks(this IEntryChunksSet cdata, int chunkId, int count)
        {
            var timeArray = cdata.GetChunk(chunkId);

            //Just making sure that the data is the expected chunk collection.
            var structSize = Marshal.SizeOf(typeof(IWENTRYID_DOMAIN));
            var arraySize = structSize * count;
            if (arraySize != timeArray.Length)
                throw new ArgumentException(string.Format("The requiested chunk({0:X}) " +
                    "does not point at an EntryId[] instance - data length: {1}, expected: {2}",
                    chunkId, timeArray.Length, arraySize));

            IntPtr ptTime = Marshal.AllocHGlobal(arraySize);
            IWENTRYID_DOMAIN[] arrEntryId = new IWENTRYID_DOMAIN[count];

            try
            {
                Marshal.Copy(timeArray, 0, ptTime, timeArray.Length);
                IntPtr ptEntry = ptTime;

                for (int i = 0; i < count; i++)
                {
                    var entryId = (IWENTRYID_DOMAIN)Marshal.PtrToStructure(ptEntry,
                        typeof(IWENTRYID_DOMAIN));
                    arrEntryId[i] = entryId;

                    ptEntry += structSize;
                }
            }
            finally
            {
                Marshal.FreeHGlobal(ptTime);
            }

            return arrEntryId;
        }

        /// <summary>
        /// Adds a EntryId chunk from a given chunk id and EntryId object.
        /// </summary>
        /// <typeparam name="T">A typeparam that implements IEntryChunkSet.</typeparam>
        /// <param name="managedCData">The managed c data.</param>
        /// <param name="chunkId">The chunk id.</param>
        /// <param name="entryId">The entry id.</param>
        /// <returns>A T instance.</returns>
        public static T AddEntryIdChunk<T>(this T managedCData, int chunkId, IEntryId entryId)
            where T : IEntryChunksSet
        {
            IWENTRYID_DOMAIN entryIdInternal = new IWENTRYID_DOMAIN()
            {
                dwSeqID = entryId.Id,
                etEntryType = (ENTRYTYPE_DOMAIN)entryId.Scope,
                guidEntryType = entryId.Type
            };

            managedCData.AddChunk(chunkId, StructureToByteArray(entryIdInternal), false);
            return managedCData;
        }

        /// <summary>
        /// Adds a EntryId chunk from a given chunk name and EntryId object.
        /// </summary>
        /// <typeparam name="T">A typeparam that implements IEntryChunkSet.</typeparam>
        /// <param name="managedCData">The managed c data.</param>
        /// <param name="chunkName">The chunk name.</param>
        /// <param name="entryId">The entry id.</param>
        /// <returns>A T instance.</returns>
        public static T AddEntryIdChunk<T>(this T managedCData,
            string chunkName, IEntryId entryId) where T : IEntryChunksSet
        {
            AddEntryIdChunk(managedCData,
                ManagedCDataExtension.ChunkNameToChunkId(chunkName), entryId);
            return managedCData;
        }

        private static byte[] StructureToByteArray<T>(T structure) where T : struct
        {
            int size = Marshal.SizeOf(structure);
            byte[] arr = new byte[size];

            IntPtr ptr = Marshal.AllocHGlobal(size);
            try
            {
                Marshal.StructureToPtr(structure, ptr, true);
                Marshal.Copy(ptr, arr, 0, size);
            }
            finally
            {
                Marshal.FreeHGlobal(ptr);
            }
            return arr;
        }
    }
}
