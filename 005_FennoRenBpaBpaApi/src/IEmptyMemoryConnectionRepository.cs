/*
 * Reads a step's connection headers keyed by name and replaces one header by name, reporting the
 * outcome as bool.
 */
using System.Collections.Generic;
using System;

namespace FennoRen.Bpa.BpaApi
{
    internal interface IEmptyMemoryConnectionRepository
    {
        IDictionary<string, IToolConnectionHeader> All(IEntryChunksSet stepData);
        bool Replace(IEntryChunksSet stepData, string targetConnectionName, IToolConnectionHeader newConnectionHeader);
    }
}
