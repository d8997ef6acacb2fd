/*
 * Supplies memory connection repositories. Every call returns the single chunk-based repository
 * passed to the constructor, so all callers share that instance and any state it keeps.
 */
using System;
using FennoRen.Bpa.BpaApi.Scopes.Connections;

namespace FennoRen.Bpa.BpaApi
{
    internal class MemoryConnectionRepositoryFactory : IMemoryConnectionRepositoryFactory
    {
        private readonly IMemdChunkBasedConnectionRepository _memdChunkBasedConnectionRepository;
        private readonly IEmptyMemoryConnectionRepository _blankMemoryConnectionRepository;

        public MemoryConnectionRepositoryFactory(
            IWellKnownStepTypesGuids wellKnownGuids,
            IEmptyMemoryConnectionRepository blankMemoryConnectionRepository,
            IMemdChunkBasedConnectionRepository memdChunkBasedConnectionRepository,
            Func<string, IItsdkBasedMemoryConnectionRepository> itsdkBasedConnectionRepositoryFactory,
            IToolObjectFactoryProvider toolObjectActivator
            )
        {
            _blankMemoryConnectionRepository = blankMemoryConnectionRepository;
            _memdChunkBasedConnectionRepository = memdChunkBasedConnectionRepository;
        }

        public IMemoryConnectionRepository NewMemoryConnectionRepository(Guid providerGlobalClassGuid)
        {
            // The provider GUID does not affect the result: two different GUIDs yield the same
            // reference.
            return _memdChunkBasedConnectionRepository;
        }
    }
}
