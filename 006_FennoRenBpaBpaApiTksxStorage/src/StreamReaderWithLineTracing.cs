using System.IO;

namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    /// <summary>
    /// A stream reader that counts the lines it has read, for error messages about a file.
    /// </summary>
    internal class StreamReaderWithLineTracing : StreamReader
    {
        public StreamReaderWithLineTracing(Stream inner) : base(inner)
        {
        }

        public int LineNumber { get; private set; }

        public override string ReadLine()
        {
            var line = base.ReadLine();
            if (line != null)
            {
                LineNumber++;
            }
            return line;
        }
    }
}
