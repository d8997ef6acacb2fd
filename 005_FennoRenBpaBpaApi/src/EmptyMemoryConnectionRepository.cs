/*
 * Memory connection repository that holds nothing: All returns a new empty dictionary on every
 * call whatever the step data, and Replace always throws InvalidOperationException.
 */
using System;
using System.Collections.Generic;

namespace FennoRen.Bpa.BpaApi
{
    internal class EmptyMemoryConnectionRepository : IEmptyMemoryConnectionRepository
    {
        public IDictionary<string, IToolConnectionHeader> All(IEntryChunksSet stepData)
        {
            return new Dictionary<string, IToolConnectionHeader>();
        }

        public bool Replace(IEntryChunksSet stepData, string targetConnectionName, IToolConnectionHeader newConnectionHeader)
        {
            throw new InvalidOperationException();
        }
    }
}
