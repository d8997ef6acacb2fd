using System.IO;

namespace FennoRen.Bpa.BpaApi.TksxStorage {
    internal class BinaryPatternSearch : IBinaryPatternSearch {
        internal const int BUFFER_SIZE = 1024;

        #region IBinaryPatternSearch Members
        /// <summary>
        /// Returns the offset of the first match, counted from the stream position when the call
        /// began, or -1. The pattern must be non-empty, or the modulo by its length throws. A match
        /// that spans two chunk reads is still found, because the ring buffer persists across
        /// reads.
        /// </summary>
        public long FindPattern(Stream stream, byte[] pattern) {
            long offset = 0;
            var buffer = new byte[BUFFER_SIZE];

            int read;

            // the pattern equal to other end of the buffer(s to identify it's pos in the buffer)
            var otherEndOfBuffer = new byte[pattern.Length];
            var otherEndOfTheBufferEquality = 0;


            var equalityEstablished = false;
            // Read the first chunk into memory
            while ((read = stream.Read(buffer, 0, buffer.Length)) > 0) {
                for (var i = 0; i < read; i++) {
                    // Fill the otherEndOfBuffer
                    if (!equalityEstablished) {
                        // Fill phase: no comparison until the ring holds pattern.Length bytes.
                        otherEndOfBuffer[otherEndOfTheBufferEquality] = buffer[i];
                        otherEndOfTheBufferEquality = (otherEndOfTheBufferEquality + 1) % otherEndOfBuffer.Length;
                        equalityEstablished = otherEndOfTheBufferEquality == 0;
                    } else {
                        otherEndOfBuffer[otherEndOfTheBufferEquality] = buffer[i];
                        otherEndOfTheBufferEquality = (otherEndOfTheBufferEquality + 1) % pattern.Length;
                    }
                    offset++;

                    // Search the otherEndOfBuffer for the pattern
                    if (equalityEstablished) {
                        int found = 0;
                        for (found = 0; found < pattern.Length; found++) {
                            // The write index points at the oldest byte, so reading from there
                            // compares the bytes in stream order.
                            if (otherEndOfBuffer[(otherEndOfTheBufferEquality + found) % pattern.Length] !=
                                pattern[found]) {
                                break;
                            }
                        }

                        // Return result
                        if (found == pattern.Length) {
                            // End of buffer cursor contains and we checked it pos(offset) in the stream
                            return offset - pattern.Length;
                        }
                    }
                }
            }

            return -1;
        }
        #endregion
    }
}
