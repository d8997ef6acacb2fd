using FennoRen.Bpa.BpaApi.Data;
using System.Linq;

namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// This static class provides methods to read and write encrypted chunks.
    /// </summary>
    public static class IEntryChunksSetSecurityExtensions
    {
        private const int STRICT_KEY_LEN = 21;

        /// <summary>
        /// Returns an encrypted text chunk as decrypted string.
        /// </summary>
        /// <param name="cdata">The cdata.</param>
        /// <param name="chunkId">The chunk id.</param>
        /// <param name="key">The secret key for encryption.</param>
        /// <returns>A string instance.</returns>
        public static string GetEncryptedTextChunk(
            this IEntryChunksSet cdata, int chunkId, string key)
        {
            var crypt = new BpaDataCrypt();

            if (key.Length != STRICT_KEY_LEN)
                throw new InvalidEncyptionKeyExceptionImpl(key);

            var encryptedValue = cdata.GetTextChunk(chunkId);
            if (encryptedValue.Length == 0)
                return encryptedValue;

            return crypt.DecryptString3DES(encryptedValue, key);
        }

        /// <summary>
        /// Returns an encrypted binary chunk encryped 3DES in ECB mode.
        /// </summary>
        /// <param name="cdata">The cdata.</param>
        /// <param name="chunkId">The chunk id.</param>
        /// <param name="key">The secret key for encryption.</param>
        /// <returns>A binary array.</returns>
        public static byte[] GetEncryptedChunk(this IEntryChunksSet cdata,
            int chunkId, string key)
        {
            var crypt = new BpaDataCrypt();

            if (key.Length != STRICT_KEY_LEN)
                throw new InvalidEncyptionKeyExceptionImpl(key);

            var encryptedValue = cdata.GetChunk(chunkId);
            
            if (encryptedValue == null || encryptedValue.Length == 0)
                return encryptedValue;

            return crypt.DecryptData3DES(encryptedValue, key);
        }

        /// <summary>
        /// Adds an encrypted text chunk to a given IEntryChunkset.
        /// </summary>
        /// <typeparam name="T">A typeparam that implements IEntryChunkSet.</typeparam>
        /// <param name="managedCData">The managed c data.</param>
        /// <param name="chunkId">The chunk id.</param>
        /// <param name="key">The secret key for encryption.</param>
        /// <param name="value">The value.</param>
        /// <returns>A T instance.</returns>
        public static T AddEncryptedTextChunk<T>(this T managedCData,
            int chunkId, string key, string value) where T : IEntryChunksSet
        {
            var crypt = new BpaDataCrypt();

            if (key.Length != STRICT_KEY_LEN)
                throw new InvalidEncyptionKeyExceptionImpl(key);

            if (value.Length == 0)
            {
                managedCData.AddTextChunk(chunkId, value);
            }

            var encryptedValue = crypt.EncryptString3DES(value, key);
            managedCData.AddTextChunk(chunkId, encryptedValue);
            return managedCData;
        }


        /// <summary>
        /// Extracts a AddEncryptedStreamChunk, removing the trailing zero(0) from the response.
        /// </summary>
        /// <typeparam name="T">A typeparam that implements IEntryChunkSet.</typeparam>
        /// <param name="managedCData">The managed c data.</param>
        /// <param name="chunkId">The chunk id.</param>
        /// <param name="key">The secret key for encryption.</param>
        /// <returns>An array of bytes.</returns>
        public static byte[] GetEncryptedStreamChunk<T>(this T managedCData, int chunkId, string key)
            where T : IEntryChunksSet
        {
            var crypt = new BpaDataCrypt();

            byte[] dataWithTrailingZero = managedCData.GetEncryptedChunk(chunkId, key);
            if (dataWithTrailingZero == null || dataWithTrailingZero.Length == 0)
                return dataWithTrailingZero;

            byte[] data = dataWithTrailingZero.Take((int)(dataWithTrailingZero.Length - 1)).ToArray();
            return data;
        }

        /// <summary>
        /// Appends a zero(0) to the end of the chunk and adds this to given IEntryChunkset as an encrypted chunk.
        /// </summary>
        /// <typeparam name="T">A typeparam that implements IEntryChunkSet.</typeparam>
        /// <param name="managedCData">The managed c data.</param>
        /// <param name="chunkId">The chunk id.</param>
        /// <param name="key">The secret key for encryption.</param>
        /// <param name="value">The value.</param>
        /// <returns>A T instance.</returns>
        public static T AddEncryptedStreamChunk<T>(this T managedCData,
            int chunkId, string key, byte[] value) where T : IEntryChunksSet
        {
            var crypt = new BpaDataCrypt();

            if (key.Length != STRICT_KEY_LEN)
                throw new InvalidEncyptionKeyExceptionImpl(key);

            if (value.Length == 0)
            {
                managedCData.AddChunk(chunkId, value, false);
            }

            managedCData.AddEncryptedChunk(chunkId, key, value.Concat(new byte[] { 0 }).ToArray());
            return managedCData;
        }

        /// <summary>
        /// Adds an encrypted binary chunk to a given IEntryChunkset.
        /// </summary>
        /// <typeparam name="T">A typeparam that implements IEntryChunkSet.</typeparam>
        /// <param name="managedCData">The managed c data.</param>
        /// <param name="chunkId">The chunk id.</param>
        /// <param name="key">The secret key for encryption.</param>
        /// <param name="value">The value.</param>
        /// <returns>A T instance.</returns>
        public static T AddEncryptedChunk<T>(this T managedCData,
            int chunkId, string key, byte[] value) where T : IEntryChunksSet
        {
            var crypt = new BpaDataCrypt();

            if (key.Length != STRICT_KEY_LEN)
                throw new InvalidEncyptionKeyExceptionImpl(key);

            if (value.Length == 0)
            {
                managedCData.AddChunk(chunkId, value, false);
            }

            var encryptedValue = crypt.EncryptData3DES(value, key);
            managedCData.AddChunk(chunkId, encryptedValue, false);
            return managedCData;
        }

    }
}
