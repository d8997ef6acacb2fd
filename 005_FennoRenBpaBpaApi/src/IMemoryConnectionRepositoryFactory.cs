/*
 * Interface creating a memory connection repository for one provider class GUID.
 */
using System;

namespace FennoRen.Bpa.BpaApi
{
    internal interface IMemoryConnectionRepositoryFactory
    {
        IMemoryConnectionRepository NewMemoryConnectionRepository(Guid providerGlobalClassGuid);
    }
}
