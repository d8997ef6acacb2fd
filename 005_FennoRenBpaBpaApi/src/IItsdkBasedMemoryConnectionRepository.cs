/*
 * Same contract as IEmptyMemoryConnectionRepository: name-keyed headers read from a step's data,
 * and a by-name replace that returns bool.
 */
using System.Collections.Generic;
using System;
using FennoRen.Bpa.BpaApi.Scopes.Connections;

namespace FennoRen.Bpa.BpaApi
{
    internal interface IItsdkBasedMemoryConnectionRepository
    {
        IDictionary<string, IToolConnectionHeader> All(IEntryChunksSet stepData);
        bool Replace(IEntryChunksSet stepData, string targetConnectionName, IToolConnectionHeader newConnectionHeader);
    }
}
