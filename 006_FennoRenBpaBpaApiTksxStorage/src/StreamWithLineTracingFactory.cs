/*
 * Declares a factory delegate that wraps a stream in a line-tracing stream reader.
 */
using System.IO;

namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    internal delegate StreamReaderWithLineTracing StreamReaderWithLineTracingFactory(Stream inner);
}
