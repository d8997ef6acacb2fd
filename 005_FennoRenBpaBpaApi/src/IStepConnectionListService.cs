/*
 * Interface reading and writing a tool configuration's connection headers: memory connection
 * headers come keyed by name, one can be replaced by name with a bool result, and the full header
 * list can be read or set.
 */
using System.Collections.Generic;

namespace FennoRen.Bpa.BpaApi
{
    internal interface IStepConnectionListService
    {
        IDictionary<string, IToolConnectionHeader> GetMemoryConnectionHeaders(IToolConfigData configData);

        bool ReplaceMemoryConnectionHeader(IToolConfigData configData, string targetConnectionName, IToolConnectionHeader newConnectionHeader);

        IEnumerable<IToolConnectionHeader> GetConnectionHeaders(IToolConfigData configData);

        void SetConnectionHeaders(IToolConfigData configData, IEnumerable<IToolConnectionHeader> connectionHeaders);
    }
}
