/*
 * Extends IMemoryConnectionRepository with a name-keyed read of a step's connection headers and a
 * by-name replace that reports its outcome as bool.
 */
using System.Collections.Generic;
using System;
using FennoRen.Bpa.BpaApi.Scopes.Connections;

namespace FennoRen.Bpa.BpaApi
{
    internal interface IMemdChunkBasedConnectionRepository : global::FennoRen.Bpa.BpaApi.IMemoryConnectionRepository
    {
        bool Replace(IEntryChunksSet stepData, string targetConnectionName, IToolConnectionHeader newConnectionHeader);
        IDictionary<string, IToolConnectionHeader> All(IEntryChunksSet stepData);
    }
}
