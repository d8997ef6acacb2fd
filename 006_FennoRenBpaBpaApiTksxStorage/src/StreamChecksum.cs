/*
 * Computes an uppercase hexadecimal SHA-256 of a stream, reading from its current position through
 * a 32 KB buffer.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace FennoRen.Bpa.BpaApi.TksxStorage {
    public class StreamChecksum : IStreamChecksum {
        public StreamChecksum() {}
        public string CalculateChecksum(Stream stream) {
            // on given buffer size it seemes to outperform SHA256.Create operations.
            using (var bufferedStream = new BufferedStream(stream, 1024 * 32))
            {
                SHA256Managed sha = new SHA256Managed();
                byte[] checksum = sha.ComputeHash(bufferedStream);
                // The 32-byte digest becomes 64 hex characters once BitConverter's dashes are
                // removed. Disposing the BufferedStream also closes the caller's stream.
                return BitConverter.ToString(checksum).Replace("-", String.Empty);
            }
        }
    }
}
