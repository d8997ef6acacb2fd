/*
 * Memory connection repository whose All hands the step data to a lambda built in the constructor,
 * and whose Replace always throws NotImplementedException.
 */
using System;
using System.Collections.Generic;
using FennoRen.Bpa.BpaApi.Scopes.Connections;

namespace FennoRen.Bpa.BpaApi
{
    internal class ItsdkBasedMemoryConnectionRepository : IItsdkBasedMemoryConnectionRepository
    {
        private readonly Func<IEntryChunksSet, IDictionary<string, IToolConnectionHeader>> _all;

        public ItsdkBasedMemoryConnectionRepository(IToolConnectionObjectFactory toolConnectionFactory, EntryFieldsSetFactory entryFieldsSetFactory, string tcTypesDir)
        {
            // Ignores the step data and returns a new empty dictionary on each call, so callers
            // may change it without affecting later calls.
            _all = (stepData) =>
            {
                var xmlConnections = new Dictionary<string, IToolConnectionHeader>();
                return xmlConnections;
            };
        }

        public IDictionary<string, IToolConnectionHeader> All(IEntryChunksSet stepData)
        {
            return _all(stepData);
        }

        public bool Replace(IEntryChunksSet stepData, string targetConnectionName, IToolConnectionHeader newConnectionHeader)
        {
            throw new NotImplementedException();
        }
    }
}
