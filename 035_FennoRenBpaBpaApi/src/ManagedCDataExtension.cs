using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Web;

namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// This static class provides fluent interface for handling all chunk based data.
    /// </summary>
    public static partial class ManagedCDataExtension
    {
        /// <summary>
        /// Queries a given chunk name existence.
        /// </summary>
        /// <param name="managedCData">The managed c data.</param>
        /// <param name="chunkName">The chunk name.</param>
        /// <returns>A bool instance.</returns>
        public static bool IsChunkPresent(this IEntryChunksSet managedCData, string chunkName)
        {
            return managedCData.IsChunkPresent(ChunkNameToChunkId(chunkName));
        }

        /// <summary>
        /// Queries a given chunk id existence.
        /// </summary>
        /// <param name="managedCData">The managed c data.</param>
        /// <param name="chunkId">The chunk id.</param>
        /// <param name="defaultValue">The default returned value when the chunk isn't present.</param>
        /// <returns>A bool instance.</returns>
        public static bool IsChunkPresent(this IEntryChunksSet managedCData, int chunkId, bool defaultValue)
        {
            try
            {
                if (!managedCData.IsChunkPresent(chunkId))
                    return defaultValue;

                return true;
            }
            catch (ChunkNotFoundExceptionImpl)
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Queries a given chunk name existence.
        /// </summary>
        /// <param name="managedCData">The managed c data.</param>
        /// <param name="chunkName">The chunk name.</param>
        /// <param name="defaultValue">The default returned value.</param>
        /// <returns>A bool instance.</returns>
        public static bool IsChunkPresent(this IEntryChunksSet managedCData, string chunkName,
            bool defaultValue)
        {
            try
            {
                return managedCData.IsChunkPresent(ChunkNameToChunkId(chunkName), defaultValue);
            }
            catch (ChunkNotFoundExceptionImpl)
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Removes a chunk form the IEntryChunks instance, by a given chunk id.
        /// </summary>
        /// <param name="managedCData">The managed c data.</param>
        /// <param name="chunkId">The chunk id.</param>
        public static void RemoveChunk(this IEntryChunksSet managedCData, int chunkId)
        {
            UInt32 removedOffset = 0;
            managedCData.RemoveChunk(chunkId, ref removedOffset);
        }

        /// <summary>
        /// Removes a chunk form the IEntryChunks instance, by a given chunk name.
        /// </summary>
        /// <param name="managedCData">The managed c data.</param>
        /// <param name="chunkName">The chunk name.</param>
        public static void RemoveChunk(this IEntryChunksSet managedCData, string chunkName)
        {
            UInt32 removedOffset = 0;
            managedCData.RemoveChunk(ChunkNameToChunkId(chunkName), ref removedOffset);
        }

        /// <summary>
        /// Removes a chunk form the IEntryChunks instance, by a given chunk name and bytes will be removed.
        /// </summary>
        /// <param name="managedCData">The managed c data.</param>
        /// <param name="chunkName">The chunk name.</param>
        /// <param name="removedOffset">The offset from which space was freed.</param>
        public static void RemoveChunk(this IEntryChunksSet managedCData, string chunkName,
            ref UInt32 removedOffset)
        {
            managedCData.RemoveChunk(ChunkNameToChunkId(chunkName), ref removedOffset);
        }

        /// <summary>
        /// Returns the local time for a given chunk name, where the chunk should contain a FileTime struct.
        /// </summary>
        /// <param name="managedCData">The managed c data.</param>
        /// <param name="chunkName">The chunk name.</param>
        /// <returns>A DateTime instance.</returns>
        public static DateTime GetLocalFileTimeChunk(this IEntryChunksSet managedCData,
            string chunkName)
        {
            return managedCData.GetLocalFileTimeChunk(ChunkNameToChunkId(chunkName));
        }

        /// <summary>
        /// Returns the utc time for a given chunk name, where the chunk should contain a FileTime struct.
        /// </summary>
        /// <param name="managedCData">The managed c data.</param>
        /// <param name="chunkName">The chunk name.</param>
        /// <returns>A DateTime instance.</returns>
        public static DateTime GetUtcFileTimeChunk(this IEntryChunksSet managedCData,
            string chunkName)
        {
            return managedCData.GetUtcFileTimeChunk(ChunkNameToChunkId(chunkName));
        }

        /// <summary>
        /// Returns the local time for a given chunk name, where the chunk should contain a FileTime struct.
        /// </summary>
        /// <param name="managedCData">The managed c data.</param>
        /// <param name="chunkName">The chunk name.</param>
        /// <param name="defaultValue">The default value that should be returned if some problem.</param>
        /// <returns>A DateTime instance.</returns>
        public static DateTime? GetLocalFileTimeChunk(this IEntryChunksSet managedCData,
            string chunkName, DateTime? defaultValue)
        {
            try
            {
                return managedCData.GetLocalFileTimeChunk(ChunkNameToChunkId(chunkName));
            }
            catch (ChunkNotFoundExceptionImpl)
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Adds a given FileTime chunk that contains time, determined by a given DateTime. Creates a new
        /// chunk or replaces an existing one.
        /// </summary>
        /// <typeparam name="T">A type the implements IEntryChunksSet.</typeparam>
        /// <param name="managedCData">The managed c data.</param>
        /// <param name="chunkName">The chunk name.</param>
        /// <param name="time">The DateTime that represents the time.</param>
        /// <returns>A T instance, usually used as a fluent interface.</returns>
        public static T AddFileTimeChunk<T>(this T managedCData, string chunkName, DateTime time)
            where T : IEntryChunksSet
        {
            managedCData.AddFileTimeChunk(ChunkNameToChunkId(chunkName), time);
            return managedCData;
        }

        /// <summary>
        /// Returns a UTF8 encoded string from a given chunk name.
        /// </summary>
        /// <param name="managedCData">The managed c data.</param>
        /// <param name="chunkName">The chunk name.</param>
        /// <returns>A string instance (empty if the chunk doesn't exsist).</returns>
        public static string GetUtf8Chunk(this IEntryChunksSet managedCData, string chunkName)
        {
            return managedCData.GetUtf8Chunk(ChunkNameToChunkId(chunkName));
        }

        /// <summary>
        /// Returns a UTF8 encoded string from a given chunk name.
        /// </summary>
        /// <param name="managedCData">The managed c data.</param>
        /// <param name="chunkName">The chunk name.</param>
        /// <param name="defaultValue">The default value for case when the chunk does not exist.</param>
        /// <returns>A string instance (empty if the chunk doesn't exsist).</returns>
        public static string GetUtf8Chunk(this IEntryChunksSet managedCData,
            string chunkName, string defaultValue)
        {
            try
            {
                return managedCData.GetUtf8Chunk(ChunkNameToChunkId(chunkName));
            }
            catch (ChunkNotFoundExceptionImpl)
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Returns a string from a given chunk name.
        /// </summary>
        /// <param name="managedCData">The managed c data.</param>
        /// <param name="chunkName">The chunk name.</param>
        /// <returns>A string instance (empty if the chunk doesn't exsist).</returns>
        public static string GetTextChunk(this IEntryChunksSet managedCData, string chunkName)
        {
            return managedCData.GetTextChunk(ChunkNameToChunkId(chunkName));
        }
        /// <summary>
        /// Returns a string from a given chunk id.
        /// </summary>
        /// <param name="managedCData">The managed c data.</param>
        /// <param name="chunkId">The chunk id.</param>
        /// <param name="defaultValue">The default value that should be returned if some problem.</param>
        /// <returns>A string instance.</returns>
        public static string GetTextChunk(this IEntryChunksSet managedCData,
            int chunkId, string defaultValue)
        {
            try
            {
                return managedCData.GetTextChunk(chunkId);
            }
            catch (ChunkNotFoundExceptionImpl)
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Returns a string from a given chunk name.
        /// </summary>
        /// <param name="managedCData">The managed c data.</param>
        /// <param name="chunkName">The chunk name.</param>
        /// <param name="defaultValue">The default value that should be returned if some problem.</param>
        /// <returns>A string instance.</returns>
        public static string GetTextChunk(this IEntryChunksSet managedCData,
            string chunkName, string defaultValue)
        {
            try
            {
                return managedCData.GetTextChunk(ChunkNameToChunkId(chunkName));
            }
            catch (ChunkNotFoundExceptionImpl)
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Returns a signed interger value from a given chunk name, asusming the value was stored as a DWORD.
        /// </summary>
        /// <param name="managedCData">The managed c data.</param>
        /// <param name="chunkName">The chunk name.</param>
        /// <returns>An int instance.</returns>
        public static int GetDWORDChunk(this IEntryChunksSet managedCData, string chunkName)
        {
            return managedCData.GetDWORDChunk(ChunkNameToChunkId(chunkName));
        }

        /// <summary>
        /// Returns a signed interger value from a given chunk name, asusming the value was stored as a DWORD.
        /// </summary>
        /// <param name="managedCData">The managed c data.</param>
        /// <param name="chunkName">The chunk name.</param>
        /// <param name="defaultValue">The default value that should be returned if some problem.</param>
        /// <returns>An int instance.</returns>
        public static int GetDWORDChunk(this IEntryChunksSet managedCData,
            string chunkName, int defaultValue)
        {
            return managedCData.GetDWORDChunk(ChunkNameToChunkId(chunkName), defaultValue);
        }

        /// <summary>
        /// Returns a BOOL value from a given chunk name, where the chunk contains a DWORD value(0 == false).
        /// </summary>
        /// <param name="managedCData">The managed c data.</param>
        /// <param name="chunkName">The chunk name.</param>
        /// <returns>A bool (if the chunk doesn't exsist the default value if false).</returns>
        public static bool GetBOOLChunk(this IEntryChunksSet managedCData, string chunkName)
        {
            return managedCData.GetBOOLChunk(ChunkNameToChunkId(chunkName));
        }

        /// <summary>
        /// Returns a BOOL value from a given chunk id, where the chunk contains a DWORD value(0 == false).
        /// </summary>
        /// <param name="managedCData">The managed c data.</param>
        /// <param name="chunkId">The chunk name.</param>
        /// <param name="defaultValue">The default value that should be returned if some problem.</param>
        /// <returns>A bool (if the chunk doesn't exsist the default value if false).</returns>
        public static bool GetBOOLChunk(this IEntryChunksSet managedCData,
            int chunkId, bool defaultValue)
        {
            try
            {
                return Convert.ToBoolean(managedCData.GetDWORDChunk(chunkId, Convert.ToInt32(defaultValue)));
            }
            catch (ChunkNotFoundExceptionImpl)
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Returns a BOOL value from a given chunk name, where the chunk contains a DWORD value(0 == false).
        /// </summary>
        /// <param name="managedCData">The managed c data.</param>
        /// <param name="chunkName">The chunk name.</param>
        /// <param name="defaultValue">The default value that should be returned if some problem.</param>
        /// <returns>A bool (if the chunk doesn't exsist the default value if false).</returns>
        public static bool GetBOOLChunk(this IEntryChunksSet managedCData,
            string chunkName, bool defaultValue)
        {
            try
            {
                return managedCData.GetBOOLChunk(ChunkNameToChunkId(chunkName), defaultValue);
            }
            catch (ChunkNotFoundExceptionImpl)
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Returns a binary array for a given chunk name.
        /// </summary>
        /// <param name="managedCData">The managed c data.</param>
        /// <param name="chunkName">The chunk name.</param>
        /// <returns>A byte array.</returns>
        public static byte[] GetChunk(this IEntryChunksSet managedCData, string chunkName)
        {
            return managedCData.GetChunk(ChunkNameToChunkId(chunkName));
        }

        /// <summary>
        ///     Returns a structure read from a given chunk name.
        /// </summary>
        /// <typeparam name="T">The type of the structure that is to be returned.</typeparam>
        /// <param name="managedCData">The managed c data.</param>
        /// <param name="chunkName">The chunk name.</param>
        /// <returns>A T instance.</returns>
        public static T GetStructure<T>(this IEntryChunksSet managedCData, string chunkName) where T : struct
        {
            var chunkData = managedCData.GetChunk(ChunkNameToChunkId(chunkName));
            var gch = GCHandle.Alloc(chunkData, GCHandleType.Pinned);
            try
            {
                return Marshal.PtrToStructure<T>(gch.AddrOfPinnedObject());
            }
            finally
            {
                gch.Free();
            }
        }

        /// <summary>
        /// Returns a binary array for a given chunk name.
        /// </summary>
        /// <param name="managedCData">The managed c data.</param>
        /// <param name="chunkId">The chunk name.</param>
        /// <param name="defaultValue">The default value that should be returned if some problem.</param>
        /// <returns>A byte array.</returns>
        public static byte[] GetChunk(this IEntryChunksSet managedCData, int chunkId,
            byte[] defaultValue)
        {
            try
            {
                return managedCData.GetChunk(chunkId);
            }
            catch (ChunkNotFoundExceptionImpl)
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Returns a binary array for a given chunk name.
        /// </summary>
        /// <param name="managedCData">The managed c data.</param>
        /// <param name="chunkName">The chunk name.</param>
        /// <param name="defaultValue">The default value that should be returned if some problem.</param>
        /// <returns>A byte array.</returns>
        public static byte[] GetChunk(this IEntryChunksSet managedCData,
            string chunkName, byte[] defaultValue)
        {
            try
            {
                return managedCData.GetChunk(ChunkNameToChunkId(chunkName));
            }
            catch (ChunkNotFoundExceptionImpl)
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Returns a Guid instance from a given chunk name.
        /// </summary>
        /// <param name="managedCData">The managed c data.</param>
        /// <param name="chunkName">The chunk name.</param>
        /// <returns>A Guid instance (Guid.Empty if the chunk doesn't exsist or the chunk is corrupt).</returns>
        public static Guid GetGuidChunk(this IEntryChunksSet managedCData, string chunkName)
        {
            return managedCData.GetGuidChunk(ChunkNameToChunkId(chunkName));
        }

        /// <summary>
        /// Returns a Guid instance from a given chunk identifier, or the specified guid if the chunk doesn't
        /// exist.
        /// </summary>
        /// <param name="managedCData">The managed c data.</param>
        /// <param name="chunkId">The chunk name.</param>
        /// <param name="defaultValue">The default value that should be returned if some problem.</param>
        /// <returns>A Guid instance.</returns>
        public static Guid GetGuidChunk(this IEntryChunksSet managedCData, int chunkId, Guid defaultValue)
        {
            try
            {
                return managedCData.GetGuidChunk(chunkId);
            }
            catch (ChunkNotFoundExceptionImpl)
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Returns a Guid instance from a given chunk name, or the specified guid if the chunk doesn't exist.
        /// </summary>
        /// <param name="managedCData">The managed c data.</param>
        /// <param name="chunkName">The chunk name.</param>
        /// <param name="defaultValue">The default value that should be returned if some problem.</param>
        /// <returns>A Guid instance. If the specified chunk not exists return defaultValue</returns>
        public static Guid GetGuidChunk(this IEntryChunksSet managedCData, string chunkName, Guid defaultValue)
        {
            try
            {
                return managedCData.GetGuidChunk(ChunkNameToChunkId(chunkName));
            }
            catch (ChunkNotFoundExceptionImpl)
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Returns an encrypted text chunk as decrypted string.
        /// </summary>
        /// <param name="managedCData">The managed c data.</param>
        /// <param name="chunkName">The chunk name.</param>
        /// <param name="key">The secret key for encryption.</param>
        /// <returns>A string instance.</returns>
        public static string GetEncryptedTextChunk(
            this IEntryChunksSet managedCData, string chunkName, string key)
        {

            return managedCData.GetEncryptedTextChunk(ChunkNameToChunkId(chunkName), key);
        }

        /// <summary>
        /// Returns an encrypted text chunk as decrypted string.
        /// </summary>
        /// <param name="managedCData">The managed c data.</param>
        /// <param name="chunkId">The chunk id.</param>
        /// <param name="key">The secret key for encryption.</param>
        /// <param name="defaultValue">The default value that should be returned if some problem.</param>
        /// <returns>A string instance.</returns>
        public static string GetEncryptedTextChunk(this IEntryChunksSet managedCData,
            int chunkId, string key, string defaultValue)
        {
            try
            {
                return managedCData.GetEncryptedTextChunk(chunkId, key);
            }
            catch (ChunkNotFoundExceptionImpl)
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Returns an encrypted text chunk as decrypted string.
        /// </summary>
        /// <param name="managedCData">The managed c data.</param>
        /// <param name="chunkName">The chunk name.</param>
        /// <param name="key">The secret key for encryption.</param>
        /// <param name="defaultValue">The default value that should be returned if some problem.</param>
        /// <returns>A string instance.</returns>
        public static string GetEncryptedTextChunk(this IEntryChunksSet managedCData,
            string chunkName, string key, string defaultValue)
        {
            try
            {
                return managedCData.GetEncryptedTextChunk(ChunkNameToChunkId(chunkName), key);
            }
            catch (ChunkNotFoundExceptionImpl)
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Returns an encrypted binary chunk encryped 3DES in ECB mode.
        /// </summary>
        /// <param name="managedCData">The managed c data.</param>
        /// <param name="chunkName">The chunk name.</param>
        /// <param name="key">The secret key for encryption.</param>
        /// <returns>A binary array.</returns>
        public static byte[] GetEncryptedChunk(this IEntryChunksSet managedCData,
            string chunkName, string key)
        {
            return managedCData.GetEncryptedChunk(ChunkNameToChunkId(chunkName), key);
        }

        /// <summary>
        /// Returns an encrypted binary chunk encryped 3DES in ECB mode.
        /// </summary>
        /// <param name="managedCData">The managed c data.</param>
        /// <param name="chunkId">The chunk id.</param>
        /// <param name="key">The secret key for encryption.</param>
        /// <param name="defaultValue">The default value that should be returned if some problem.</param>
        /// <returns>A binary array.</returns>
        public static byte[] GetEncryptedChunk(this IEntryChunksSet managedCData,
            int chunkId, string key, byte[] defaultValue)
        {
            try
            {
                return managedCData.GetEncryptedChunk(chunkId, key);
            }
            catch (ChunkNotFoundExceptionImpl)
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Returns an encrypted binary chunk encryped 3DES in ECB mode.
        /// </summary>
        /// <param name="managedCData">The managed c data.</param>
        /// <param name="chunkName">The chunk name.</param>
        /// <param name="key">The secret key for encryption.</param>
        /// <param name="defaultValue">The default value that should be returned if some problem.</param>
        /// <returns>A binary array.</returns>
        public static byte[] GetEncryptedChunk(this IEntryChunksSet managedCData,
            string chunkName, string key, byte[] defaultValue)
        {
            try
            {
                return managedCData.GetEncryptedChunk(ChunkNameToChunkId(chunkName), key);
            }
            catch (ChunkNotFoundExceptionImpl)
            {
                return defaultValue;
            }
        }

        
        /// <summary>
        /// Adds an encrypted binary chunk to a given IEntryChunkset.
        /// </summary>
        /// <typeparam name="T">A typeparam that implements IEntryChunkSet.</typeparam>
        /// <param name="managedCData">The managed c data.</param>
        /// <param name="chunkName">The chunk name.</param>
        /// <param name="key">The secret key for encryption.</param>
        /// <param name="value">The value.</param>
        /// <returns>A T instance.</returns>
        public static T AddEncryptedStreamChunk<T>(this T managedCData,
            string chunkName, string key, byte[] value) where T : IEntryChunksSet
        {
            managedCData.AddEncryptedStreamChunk(ChunkNameToChunkId(chunkName), key, value);
            return managedCData;
        }

        /// <summary>
        /// Extracts a AddEncryptedStreamChunk, removing the trailing zero(0) from the response.
        /// </summary>
        /// <typeparam name="T">A typeparam that implements IEntryChunkSet.</typeparam>
        /// <param name="managedCData">The managed c data.</param>
        /// <param name="chunkName">The chunk name.</param>
        /// <param name="key">The secret key for encryption.</param>
        /// <returns>An array of bytes.</returns>
        public static byte[] GetEncryptedStreamChunk<T>(this T managedCData, string chunkName, string key)
            where T : IEntryChunksSet
        {
            byte[] data =
                managedCData.GetEncryptedStreamChunk(ChunkNameToChunkId(chunkName), key);
            return data;
        }

        /// <summary>
        /// Adds a text chunk to a given IEntryChunkset.
        /// </summary>
        /// <typeparam name="T">A typeparam that implements IEntryChunkSet.</typeparam>
        /// <param name="managedCData">The managed c data.</param>
        /// <param name="chunkName">The chunk name.</param>
        /// <param name="value">The value.</param>
        /// <returns>A T instance.</returns>
        public static T AddTextChunk<T>(this T managedCData, string chunkName, string value)
             where T : IEntryChunksSet
        {
            managedCData.AddTextChunk(ChunkNameToChunkId(chunkName), value);
            return managedCData;
        }

        /// <summary>
        /// Adds a DWORD chunk (a signed int) to a given IEntryChunkset.
        /// </summary>
        /// <typeparam name="T">A typeparam that implements IEntryChunkSet.</typeparam>
        /// <param name="managedCData">The managed c data.</param>
        /// <param name="chunkName">The chunk name.</param>
        /// <param name="value">The value.</param>
        /// <param name="keepAllignment">
        /// This parameter is not relevant for versions 2.18.107 and later; Indicates whether to store
        /// chunk in 8 byte aligment (default value is false).</param>
        /// <returns>A T instance.</returns>
        public static T AddDWORDChunk<T>(this T managedCData, string chunkName, int value, bool keepAllignment = false)
            where T : IEntryChunksSet
        {
            managedCData.AddDWORDChunk(ChunkNameToChunkId(chunkName), value, keepAllignment);
            return managedCData;
        }

        /// <summary>
        /// Adds a bool chunk (stored as 0 for false, 1 for true) to a given IEntryChunkset.
        /// </summary>
        /// <typeparam name="T">A typeparam that implements IEntryChunkSet.</typeparam>
        /// <param name="managedCData">The managed c data.</param>
        /// <param name="chunkName">The chunk name.</param>
        /// <param name="value">The value.</param>
        /// <returns>A T instance.</returns>
        public static T AddBOOLChunk<T>(this T managedCData,
            string chunkName, bool value) where T : IEntryChunksSet
        {
            managedCData.AddBOOLChunk(ChunkNameToChunkId(chunkName), value);
            return managedCData;
        }

        /// <summary>
        /// Adds a binary chunk to a given IEntryChunkset.
        /// </summary>
        /// <typeparam name="T">A typeparam that implements IEntryChunkSet.</typeparam>
        /// <param name="managedCData">The managed c data.</param>
        /// <param name="chunkName">The chunk name.</param>
        /// <param name="value">The value.</param>
        /// <param name="keepAllignment">
        /// This parameter is not relevant for versions 2.18.107 and later; Indicates whether to store
        /// chunk in 8 byte aligment (default value is false).</param>
        /// <returns>A T instance.</returns>
        public static T AddChunk<T>(this T managedCData, string chunkName,
            byte[] value, bool keepAllignment = false) where T : IEntryChunksSet
        {
            managedCData.AddChunk(ChunkNameToChunkId(chunkName), value, keepAllignment);
            return managedCData;
        }

        /// <summary>
        /// Appends a zero(0) to the end of the chunk and adds this to given IEntryChunkset.
        /// </summary>
        /// <typeparam name="T">A typeparam that implements IEntryChunkSet.</typeparam>
        /// <param name="managedCData">The managed c data.</param>
        /// <param name="chunkName">The chunk name.</param>
        /// <param name="value">The value.</param>
        /// <param name="keepAllignment">
        /// This parameter is not relevant for versions 2.18.107 and later; Indicates whether to store
        /// chunk in 8 byte aligment (default value is false).</param>
        /// <returns>A T instance.</returns>
        public static T AddStreamChunk<T>(this T managedCData, string chunkName,
            byte[] value, bool keepAllignment = false) where T : IEntryChunksSet
        {
            managedCData.AddStreamChunk(ChunkNameToChunkId(chunkName), value, keepAllignment);
            return managedCData;
        }

        /// <summary>
        /// Extracts a AddStreamChunk, removing the trailing zero(0) from the response.
        /// </summary>
        /// <typeparam name="T">A typeparam that implements IEntryChunkSet.</typeparam>
        /// <param name="managedCData">The managed c data.</param>
        /// <param name="chunkName">The chunk name.</param>
        /// <param name="keepAllignment">
        /// This parameter is not relevant for versions 2.18.107 and later; Indicates whether to store
        /// chunk in 8 byte aligment (default value is false).</param>
        /// <returns>An array of bytes.</returns>
        public static byte[] GetStreamChunk<T>(this T managedCData, string chunkName, bool keepAllignment = false)
            where T : IEntryChunksSet
        {
            byte[] value = managedCData.GetStreamChunk(ChunkNameToChunkId(chunkName), keepAllignment);
            return value;
        }

        /// <summary>
        /// Adds a GUID chunk to the IEntryChunkset.
        /// </summary>
        /// <typeparam name="T">A typeparam that implements IEntryChunkSet.</typeparam>
        /// <param name="managedCData">The managed c data.</param>
        /// <param name="chunkName">The chunk name.</param>
        /// <param name="value">The value.</param>
        /// <returns>A T instance.</returns>
        public static T AddGuidChunk<T>(this T managedCData, string chunkName, Guid value)
            where T : IEntryChunksSet
        {
            managedCData.AddGuidChunk(ChunkNameToChunkId(chunkName), value);
            return managedCData;
        }

        /// <summary>
        /// Adds an encrypted text chunk to a given IEntryChunkset.
        /// </summary>
        /// <typeparam name="T">A typeparam that implements IEntryChunkSet.</typeparam>
        /// <param name="managedCData">The managed c data.</param>
        /// <param name="chunkName">The chunk name.</param>
        /// <param name="key">The secret key for encryption.</param>
        /// <param name="value">The value.</param>
        /// <returns>A T instance.</returns>
        public static T AddEncryptedTextChunk<T>(this T managedCData,
            string chunkName, string key, string value) where T : IEntryChunksSet
        {
            managedCData.AddEncryptedTextChunk(ChunkNameToChunkId(chunkName), key, value);
            return managedCData;
        }

        /// <summary>
        /// Adds an encrypted binary chunk to a given IEntryChunkset.
        /// </summary>
        /// <typeparam name="T">A typeparam that implements IEntryChunkSet.</typeparam>
        /// <param name="managedCData">The managed c data.</param>
        /// <param name="chunkName">The chunk name.</param>
        /// <param name="key">The secret key for encryption.</param>
        /// <param name="value">The value.</param>
        /// <returns>A T instance.</returns>
        public static T AddEncryptedChunk<T>(this T managedCData,
            string chunkName, string key, byte[] value) where T : IEntryChunksSet
        {
            managedCData.AddEncryptedChunk(ChunkNameToChunkId(chunkName), key, value);
            return managedCData;
        }

        /// <summary>
        /// Adds a UTF8 encoded string chunk to a given IEntryChunkset.
        /// </summary>
        /// <typeparam name="T">A typeparam that implements IEntryChunkSet.</typeparam>
        /// <param name="managedCData">The managed c data.</param>
        /// <param name="chunkName">The chunk name.</param>
        /// <param name="value">The value.</param>
        /// <returns>A T instance.</returns>
        public static T AddUtf8Chunk<T>(this T managedCData, string chunkName, string value)
             where T : IEntryChunksSet
        {
            managedCData.AddUtf8Chunk(ChunkNameToChunkId(chunkName), value);
            return managedCData;
        }

        internal static int ChunkNameToChunkId(string urlEncodedchunkName)
        {
            var bytes = HttpUtility.UrlDecodeToBytes(urlEncodedchunkName);
            return BitConverter.ToInt32(Enumerable.Reverse(bytes).ToArray(), 0);
        }
    }
}
