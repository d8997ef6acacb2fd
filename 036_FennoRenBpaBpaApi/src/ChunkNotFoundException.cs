/*
 * Abstract exception, built with a message, for a chunk that is not found.
 */
using System;

namespace FennoRen.Bpa.BpaApi
{
    public abstract class ChunkNotFoundException : ApplicationException
    {
        public ChunkNotFoundException(string message) : base(message)
        {
        }
    }
}
