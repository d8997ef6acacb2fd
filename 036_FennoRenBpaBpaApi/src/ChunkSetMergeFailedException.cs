/*
 * Exception raised with a message when merging a chunk set fails.
 */
using System;

namespace FennoRen.Bpa.BpaApi
{
    public class ChunkSetMergeFailedException : ApplicationException
    {
        public ChunkSetMergeFailedException(string message) : base(message)
        {
        }
    }
}
