/*
 * Declares a factory delegate that wraps an inner stream in a reversed stream.
 */
using System.IO;

namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    internal delegate ReversedStream ReversedStreamFactory(Stream inner);
}
