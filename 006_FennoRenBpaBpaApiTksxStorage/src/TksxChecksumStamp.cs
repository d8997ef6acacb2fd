using System;
using System.IO;
using System.Text;
using FennoRen.Bpa.BpaApi.Interfaces;

namespace FennoRen.Bpa.BpaApi.TksxStorage
{
  
    /// <summary>
    /// Marks a TKSX file with a special checksum value so that the file is marked as DIRTY.
    /// Markning a file as dirty is useful right before the user starts the modification. If the process is 
    /// broken along that way for some reason, then the file can be checked for validaty and repaired.
    /// 
    /// At the end of modification process (and the file is still not closed), the file is marked
    /// with a correct checksum value so that the file is considered as valid.
    /// </summary>
    internal class TksxChecksumStamp : ITksxChecksumStamp
    {
        /// <summary>
        /// Used to read file header options for a TKSX file.
        /// Also exposes a raw stream access to the underlying file.
        /// </summary>
        private readonly IRawTksxFile _rawTksxFile;

        /// <summary>
        /// Used to lookup and locate important TKSX header attribute within the raw stream data.
        /// </summary>
        private readonly IBinaryPatternSearch _binaryPatternSearch;

        /// <summary>
        /// Used to calculate a checksum of the given stream.
        /// </summary>
        private readonly IStreamChecksum _streamChecksum;

        /// <summary>
        /// Used to hold the information about the content (or part of the content) of TKSX file header.
        /// </summary>
        private readonly ITksxChecksumInfo _tksxChecksumInfo;

        /// <summary>
        /// Cretes new TKSX checksum stamp object.
        /// </summary>
        public TksxChecksumStamp(
            IRawTksxFile rawTksxFile,
            IBinaryPatternSearch binaryPatternSearch,
            IStreamChecksum streamChecksum,
            ITksxChecksumInfo tksxChecksumInfo
            )
        {
            _rawTksxFile = rawTksxFile;
            _binaryPatternSearch = binaryPatternSearch;
            _streamChecksum = streamChecksum;
            _tksxChecksumInfo = tksxChecksumInfo;
        }

        /// <inheritdoc />
        public void StampAsDirtyWithZeroChecksum()
        {
            // Reads the current checksum text and its offset in one header scan. If the file
            // already carries the dirty marker, nothing is written, so repeated calls before one
            // save cost a single read.
            var (checksumOffset, checksum) = LocateFirstCheksumCharacter();
            if (checksum == _tksxChecksumInfo.DirtyMarkerChecksum)
            {
                return;
            }
            WriteCurrentChecksum(checksumOffset, _tksxChecksumInfo.DirtyMarkerChecksum);
        }

        /// <inheritdoc />
        public void StampAsValidWithRealChecksum()
        {
            var (checksumOffset, checksum) = LocateFirstCheksumCharacter();
            if (checksum != _tksxChecksumInfo.DirtyMarkerChecksum)
            {
                // The dirty marker goes in before hashing, so the checksum is always computed over
                // a file whose checksum field holds the marker. Whatever checks the stamp must
                // replace the field with the marker the same way before hashing.
                WriteCurrentChecksum(checksumOffset, _tksxChecksumInfo.DirtyMarkerChecksum);
            }

            using (var fileStream = _rawTksxFile.OpenAllContent())
            {
                checksum = _streamChecksum.CalculateChecksum(fileStream);
            }
            // Overwrites the marker in place; WriteCurrentChecksum requires the new value to have
            // exactly ChecksumLength characters, so the file length does not change.
            WriteCurrentChecksum(checksumOffset, checksum);
        }

        /// <summary>
        /// Reads a current checksum value.
        /// </summary>
        private string ReadCurrentChecksum()
        {
            var (_, checksum) = LocateFirstCheksumCharacter();
            return checksum;
        }

        /// <summary>
        /// Writes a new checksum at a given checksum offset.
        /// </summary>
        private void WriteCurrentChecksum(long checksumOffset, string checksum)
        {
            // A checksum of any other length would shift every byte after the header and break the
            // stored data offsets, so it is rejected before anything is written.
            if (checksum.Length != _tksxChecksumInfo.ChecksumLength)
            {
                throw new ApplicationException(
                    $"Calculated checksum is invalid - got size={checksum.Length} but expected size={_tksxChecksumInfo.ChecksumLength}"
                );
            }
            var bytes = Encoding.ASCII.GetBytes(checksum);
            using (var inMemoryStream = new MemoryStream(bytes))
            {
                // The same number of bytes is replaced at the same offset, so content after the
                // checksum keeps its position.
                _rawTksxFile.Replace(checksumOffset, bytes.Length, inMemoryStream, SeekOrigin.Begin);
            }
        }

        /// <summary>
        /// Locates the first character of the store checksum content within the header.
        /// </summary>
        private (long, string) LocateFirstCheksumCharacter()
        {
            // Only the first 512 bytes are searched. The checksum attribute and both of its quotes
            // must lie inside this window, or indexing headerBuffer throws.
            var headerBuffer = new byte[512];
            using (var stream = _rawTksxFile.OpenAllContent())
            {
                // A single Read can return fewer bytes; any unread tail stays zero and then fails
                // the quote checks.
                stream.Read(headerBuffer, 0, headerBuffer.Length);
            }
            using (var inMemoryStream = new MemoryStream(headerBuffer))
            {
                var fileAttributeOffset = _binaryPatternSearch.FindPattern(inMemoryStream, Encoding
                    .ASCII.GetBytes(_tksxChecksumInfo.TksxFileAttributeName));
                // An offset of zero is also rejected, so the attribute can never be the very first
                // byte of the file.
                if (fileAttributeOffset <= 0)
                {
                    throw new ApplicationException(
                        $"File corrupted - checksum not found in the first {headerBuffer.Length} bytes"
                    );
                }

                // This assumes the layout name="value" with nothing between the name, '=' and the
                // quote. For example, a name of 8 characters found at offset 100 puts the opening
                // quote at 109 and the value start at 110.
                var openningQuote = fileAttributeOffset + _tksxChecksumInfo.TksxFileAttributeName.Length + "=".Length;
                var checksumStart = openningQuote + "\"".Length;
                var checksumEnd = checksumStart + _tksxChecksumInfo.ChecksumLength;

                if (headerBuffer[openningQuote] != (byte) '"')
                {
                    throw new ApplicationException($"File corrupted - checksum quote start not found");
                }
                if (headerBuffer[checksumEnd] != (byte) '"')
                {
                    throw new ApplicationException($"File corrupted - checksum quote end not found");
                }

                var checksum = Encoding.ASCII.GetString(
                    headerBuffer,
                    (int) checksumStart,
                    (int) _tksxChecksumInfo.ChecksumLength
                );
                // The returned offset points at the first checksum character, not at the attribute
                // name.
                return (checksumStart, checksum);
            }
        }
    }
}
