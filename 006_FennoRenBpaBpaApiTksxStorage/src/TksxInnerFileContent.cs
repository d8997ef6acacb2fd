/*
 * Converts inner file bodies to and from the form stored inside a tksx file: Deflate-compressed
 * bytes written as Base64 ASCII text. Encoding compresses into a CryptoStream with a Base64
 * transform and returns a rewound memory stream. Decoding reads a dataOffset and dataLength from a
 * file header element, reads that many bytes at that offset of the raw file, decodes the Base64
 * and returns a decompressing stream. The raw file is fetched through a delegate on each decode
 * call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;

namespace FennoRen.Bpa.BpaApi.TksxStorage {
    using CompressionMode = System.IO.Compression.CompressionMode;

    internal class TksxInnerFileContent : ITksxInnerFileContent {
        private readonly Func<IRawTksxFile> _getRawTksxFile;

        public TksxInnerFileContent(Func<IRawTksxFile> getRawTksxFile) {
            _getRawTksxFile = getRawTksxFile;
        }
        /// <summary>
        /// Wraps the array in a memory stream and returns the encoded result. The temporary stream
        /// is disposed, and the returned stream does not depend on it.
        /// </summary>
        public Stream EncodeFileContent(byte[] newFileContent) {
            using (var newFileContentStream = new MemoryStream(newFileContent))
                return EncodeFileContent(newFileContentStream);
        }

        public Stream EncodeFileContent(Stream newFileContent) {
            var memoryStreamToReturn = new MemoryStream();
            using (var memoryStreamToDeflate = new MemoryStream()) {

                using (var cryptoBase64EncodingStream =
                        new CryptoStream(memoryStreamToDeflate, new ToBase64Transform(), CryptoStreamMode.Write)
                ) {
                    // leaveOpen keeps the CryptoStream alive when the deflate stream is disposed.
                    // Disposing writes the final compressed block, and FlushFinalBlock then emits
                    // the last Base64 characters. Every 3 compressed bytes become 4 characters, so
                    // 30 bytes become 40.
                    using (var deflateStream = new DeflateStream(cryptoBase64EncodingStream, CompressionMode.Compress,
                        leaveOpen: true)) {
                        // when compression operation is finished (WHEN WE'RE OUT OF USING BLOCK) - base64 flushed, buffers and the sort
                        newFileContent.Position = 0;
                        newFileContent.CopyTo(deflateStream);
                    }
                    cryptoBase64EncodingStream.Flush();
                    cryptoBase64EncodingStream.FlushFinalBlock(); // can't really say if required here

                    // copy source file content to target stream
                    memoryStreamToDeflate.Position = 0;
                    // The Base64 text is copied out because disposing the CryptoStream also closes
                    // memoryStreamToDeflate.
                    memoryStreamToDeflate.CopyTo(memoryStreamToReturn);
                }
            }

            memoryStreamToReturn.Position = 0;
            return memoryStreamToReturn;
        }

        public Stream GetDecodedInnerFileContent(XElement fileHeaderElement) {
            // define inclusion length
            long offset = long.Parse(fileHeaderElement.Attribute("dataOffset").Value);
            long length = long.Parse(fileHeaderElement.Attribute("dataLength").Value);

            byte[] innerContent = new byte[length];
            using (var encodedFileContentStream = _getRawTksxFile().OpenSubContent(offset)) {
                // The bytes are read with a single Read call into a buffer sized exactly
                // dataLength.
                encodedFileContentStream.Read(innerContent, 0, innerContent.Length);
            }

            return DecodeInnerFileContent(innerContent);
        }

        public Stream DecodeInnerFileContent(byte[] encodedData) {
            // decode base64 content
            var innerGzippedContent = Convert.FromBase64String(Encoding.ASCII.GetString(encodedData));

            var memoryStream = new MemoryStream(innerGzippedContent);

            // return decompressing (deflate) stream
            var decodedStream = new DeflateStream(memoryStream, CompressionMode.Decompress);
            return decodedStream;
        }
    }
}
