/*
 * Interface returning the global connection repository for a provider class GUID.
 */
using System;

namespace FennoRen.Bpa.BpaApi.Scopes.Connections
{
    internal interface IToolConnectionRepositoryProvider
    {
        IGlobalConnectionRepository GetConnectionRepository(Guid providerGlobalClassGuid);
    }
}
