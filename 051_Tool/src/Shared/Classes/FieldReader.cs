using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using RALVANO.StrongTypes;

namespace Tool.Shared.Classes
{
    /// <summary>
    /// Reads a text step field. When the flag field is true the stored value is the GZip
    /// compressed UTF-8 text (a byte array); otherwise it is the text itself. A missing flag field
    /// counts as not compressed; a missing text field reads as empty.
    /// </summary>
    public class FieldReader : TextReader
    {
        private readonly TextReader _reader;

        public FieldReader(IStoreEntry stepEntry, string fieldName, string compressedFlagFieldName)
        {
            var compressed = false;
            try
            {
                compressed = Convert.ToBoolean(stepEntry.GetField(compressedFlagFieldName));
            }
            catch
            {
            }

            object value = null;
            try
            {
                value = stepEntry.GetField(fieldName);
            }
            catch
            {
            }

            string text;
            if (compressed && value is byte[] bytes)
            {
                using (var input = new GZipStream(new MemoryStream(bytes), CompressionMode.Decompress))
                using (var streamReader = new StreamReader(input, Encoding.UTF8))
                {
                    text = streamReader.ReadToEnd();
                }
            }
            else
            {
                text = value as string ?? string.Empty;
            }

            _reader = new StringReader(text);
        }

        /// <summary>
        /// The compressed form written to a field whose flag is set.
        /// </summary>
        public static byte[] Compress(string text)
        {
            using (var output = new MemoryStream())
            {
                using (var gzip = new GZipStream(output, CompressionMode.Compress))
                {
                    var bytes = Encoding.UTF8.GetBytes(text ?? string.Empty);
                    gzip.Write(bytes, 0, bytes.Length);
                }

                return output.ToArray();
            }
        }

        public override int Peek() => _reader.Peek();

        public override int Read() => _reader.Read();

        public override int Read(char[] buffer, int index, int count) => _reader.Read(buffer, index, count);

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _reader.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
