/*
 * Performs byte-level operations on a single tksx file path through the injected file system. Each
 * write method opens its own stream, does one operation and disposes the stream before returning.
 * Insert and Replace hand the shifting of bytes to the stream updater and return its offset. The
 * two Open methods return a read stream that the caller owns and must dispose.
 */
using System.IO;

namespace FennoRen.Bpa.BpaApi.TksxStorage {
    internal class RawTksxFile : IRawTksxFile {
        private readonly string _filePath;
        private readonly IFileSystem _fileSystem;
        private readonly IStreamUpdater _streamUpdater;

        public RawTksxFile(string filePath, IFileSystem fileSystem, IStreamUpdater streamUpdater) {
            _filePath = filePath;
            _fileSystem = fileSystem;
            _streamUpdater = streamUpdater;
        }

        public void OverwriteToEnd(long offsetFromEnd, Stream content) {
            using (var txksxStream = _fileSystem.OpenWrite(_filePath)) {
                // Writes from offsetFromEnd bytes before the end and then truncates at the last
                // written byte. Example: length 100, offsetFromEnd 10 and 4 bytes of content write
                // bytes 90 to 93 and leave a length of 94.
                txksxStream.Position = txksxStream.Length - offsetFromEnd;
                content.CopyTo(txksxStream);
                txksxStream.SetLength(txksxStream.Position);
            }
        }

        public long Insert(long offset, Stream content, SeekOrigin seekOrigin) {
            if (seekOrigin == SeekOrigin.Current) {
                // it is going to mess up the beginning of the targetStream
                // without providing required behavior
                throw new System.ApplicationException("Seek from Current is not currently supported");
            }
            // Only Begin and End reach the updater. Its return value is the start offset of the
            // inserted content, counted from the beginning of the file.
            using (var targetStream = _fileSystem.OpenReadWrite(_filePath)) {
                return _streamUpdater.Insert(targetStream, content, offset, seekOrigin);
            }
        }

        public long Replace(long offset, long length, Stream content, SeekOrigin seekOrigin) {
            if (seekOrigin == SeekOrigin.Current) {
                throw new System.ApplicationException("only seek from end is currently supported");
            }
            // Current is rejected here as in Insert, so the origin handed to the updater is always
            // Begin or End.
            using (var targetStream = _fileSystem.OpenReadWrite(_filePath)) {
                return _streamUpdater.Replace(targetStream, content, offset, seekOrigin, length);
            }
        }

        // opposed to Insert and Overwrite - expects that new content is raw - no need to look for the file header
        // receives naked content of the file that is going to be generated
        public void OverwriteWithRawContent(Stream content) {
            // OpenCreate replaces any existing file, and the content is copied from its current
            // position, so callers rewind it first.
            using (var stream = _fileSystem.OpenCreate(_filePath)) {
                content.CopyTo(stream);
            }
        }

        public bool Exists() {
            return _fileSystem.FileExists(_filePath);
        }

        public Stream OpenAllContent() {
            var stream = _fileSystem.OpenRead(_filePath);
            return stream;
        }

        /// <summary>
        /// The offset is absolute from the start of the file. The returned stream is left open at
        /// that position for the caller to read from and dispose.
        /// </summary>
        public Stream OpenSubContent(long offset) {
            var stream = _fileSystem.OpenRead(_filePath);
            stream.Position = offset;
            return stream;
        }
    }
}
